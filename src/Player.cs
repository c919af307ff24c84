/*
 * Drives the player character. While alive, each frame drains health by elapsed time, reads the
 * left joystick through Input_AnimationLogic into turn and move values, and applies them to the
 * local rotation and position. Update also counts down three timers: the death delay, the
 * attack-turn cooldown and the turn-back cooldown. SetAnimState is where animation changes happen;
 * it also starts and stops sounds and tracks cur_state, so looping clips are not restarted. AddHp
 * refreshes the UI health bar and, when health reaches zero, triggers death and arms a delay after
 * which Update calls ui.ShowGameOver(false). Start expects scene objects named "Enemies",
 * "EasyTouch" and "UI Root".
 */
using UnityEngine;

public class Player : MonoBehaviour {
    
    /// <summary>
    /// Seconds between reaching zero health and the game-over screen; AddHp copies it into
    /// delay_time.
    /// </summary>
    private const float DELAY_TIME = 2f; 
    /// <summary>
    /// Cooldown in seconds after an attack turns the player toward an enemy. IsTurnReady becomes
    /// true once turn_cd falls below zero.
    /// </summary>
    private const float TURN_CD = 3f;    // 衝鋒偵測 (轉頭)

	// 動畫種類
	public const string ANIME_WALK = "Walk";
	public const string ANIME_RUN = "Run";
	public const string ANIME_ATTACK = "Attack";
	public const string ANIME_HURT = "Hurt";
	public const string ANIME_DEATH = "Death";
	public const string ANIME_CIRCLE = "Circle";
    public const string ANIME_IDLE = "Idle";

    /// <summary>
    /// Minimum seconds between two joystick-triggered 180-degree turn-backs.
    /// </summary>
    private const float TURN_BACK_CD = 1f; // 轉身偵測
    private Animation anim;
    [HideInInspector]
    public Transform main_cam;
	private Transform enemies;
	private GameObject easy_touch;
	private UI ui;
	private string cur_state;
    private int meat_point;
    private float delay_time;
	/// <summary>
	/// InitData runs first in Start and zeroes both vectors, so these 0.5 starting values never
	/// reach Update.
	/// </summary>
	private Vector2 moveValue = new Vector2(0.5f, 0.5f);
	private Vector2 turnValue = new Vector2(0.5f, 0.5f);
	private float camera_view_state = 1;
	/// <summary>
	/// -1 marks the low camera height and 1 the high one. TurnCameraView flips between them.
	/// </summary>
	private float turn_camera_view_timer = -1f;
	[HideInInspector]
	public float vision_range;
	[HideInInspector]
	public float turn_cd  = -1f;		 // 衝鋒偵測 (轉頭)
	[HideInInspector]
    public int attack_power;
    [HideInInspector]
    public float cur_health_point;
    public int turnSpeed = 50;
	public int moveSpeed = 12;
	public float attackDistance = 9f;
	public float attackAngle = 0.5f;
	public Vector2 walkAnimationSpeed;
	public Vector2 runAnimationSpeed;
    private float full_hp;
    [HideInInspector]
    public bool is_death;
    private float turn_back_cd;
    
	// Use this for initialization
	void Start () {
        // Health, attack and joystick speed come from the MainUI upgrade levels. Clearing
        // delay_time afterwards means no game-over countdown is pending.
        InitData();
        delay_time = -1f;
		anim = GetComponent<Animation>();
		main_cam = Camera.main.transform;
		enemies = GameObject.Find("Enemies").transform;
		easy_touch = GameObject.Find("EasyTouch");
        ui = GameObject.Find("UI Root").GetComponent<UI>();
		vision_range = main_cam.GetComponent<Camera>().farClipPlane;
        // Facing is random except in mode 2. In that mode UI.Start places enemies at fixed offsets
        // around the player.
        if (MainUI.selected_mode != 2) {
            transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        }
        SetAnimState(ANIME_IDLE);
	}
	
	// Update is called once per frame
	void Update () {
        
		if (!is_death) {
            // Health drains one point per second of play. At full_hp 110 with no other changes,
            // the player dies after 110 seconds.
            AddHp(- Time.deltaTime);
            Input_AnimationLogic();
		    // Rotation is applied before movement, so this frame's movement uses this frame's
		    // heading.
		    if (turnValue.x != 0) {
			    transform.localRotation *= Quaternion.Euler(0, turnSpeed * turnValue.x * Time.deltaTime, 0);
		    }
		    if (turnValue.y != 0) {
			    transform.localRotation *= Quaternion.Euler(turnSpeed * turnValue.y * Time.deltaTime, 0, 0);
		    }
		
		    if (moveValue.y != 0) {
			    transform.localPosition += transform.localRotation * Vector3.forward * moveSpeed * moveValue.y * Time.deltaTime;
		    }
		    if (moveValue.x != 0) {
			    transform.localPosition += transform.localRotation * Vector3.right* moveSpeed * moveValue.y * Time.deltaTime;
		    }
            // Below y -10, health also drops by 120 per second on top of the normal drain.
            if (transform.position.y < -10) {
                AddHp(-120f * Time.deltaTime);
            }
        }
        // 玩家死亡並延遲2秒 -> 無盡 
        if (delay_time > 0) {
            // delay_time is positive only after death. It is pinned to -1 on crossing zero, so
            // ShowGameOver(false) runs once.
            delay_time -= Time.deltaTime;
            if (delay_time < 0) {
                delay_time = -1;
                ui.ShowGameOver(false);
            }
        }
        // 衝鋒计时
        if (turn_cd > 0) {
            // Pinning to -1 stops further decrements and keeps IsTurnReady's below-zero test true.
            turn_cd -= Time.deltaTime;
            if (turn_cd < 0) {
                turn_cd = -1;
            }
        }
        // 轉身計時
        if (turn_back_cd > 0) {
            // turn_back_cd starts at its default of 0. IsTurnBackReady accepts zero, so the first
            // turn-back is available at once.
            turn_back_cd -= Time.deltaTime;
            if (turn_back_cd < 0) {
                turn_back_cd = -1;
            }
        }
	}

    // 操作邏輯
    public void Input_AnimationLogic() {
        // 攻击中鏡頭固定
        if (anim.IsPlaying(ANIME_ATTACK)) {
            // While the attack clip plays, movement and turning stop and no other animation is
            // requested, so the attack plays out.
            turnValue = Vector2.zero;
            moveValue = Vector2.zero;
            return;
        }
        // 轉身偵測
	    if(!IsTurnBackReady() && Joystick.joystickValue_L.y < 0) {
		    moveValue.y = 0;
		    return;
	    }
	    // Pulling below -0.7 tweens a half-turn, to the right when x >= 0. For example, stick
	    // (-0.2, -0.9) turns left by 180 degrees over 0.5 seconds.
	    if (IsTurnBackReady() && Joystick.joystickValue_L.y < -0.7f) {		
		    ResetTurnBackCD();
		    TurnBack(Joystick.joystickValue_L.x >= 0, 180);                 
            turnValue = Vector2.zero;
            moveValue = Vector2.zero;
            return;
	    }
	    turnValue.x = Joystick.joystickValue_L.x;
	    moveValue.y = Joystick.joystickValue_L.y;

	    // The animation is chosen by |y|: 0 gives idle, up to 0.5 gives walk, up to 1 gives run.
	    // For example, y 0.4 sets the walk speed to walkAnimationSpeed.x + 0.4 *
	    // walkAnimationSpeed.y.
	    if (moveValue.y == 0f) {
		    SetAnimState(ANIME_IDLE);
	    }
	    else
		    if (Mathf.Abs(moveValue.y) <= 0.5f) {
			    anim[ANIME_WALK].speed = walkAnimationSpeed.x + Mathf.Abs(moveValue.y) * walkAnimationSpeed.y;
		    SetAnimState(ANIME_WALK);
	    }
	    else
		    if (Mathf.Abs(moveValue.y) <= 1f) {
			    anim[ANIME_RUN].speed = runAnimationSpeed.x + Mathf.Abs(moveValue.y * runAnimationSpeed.y);
			    SetAnimState(ANIME_RUN);
	    }
    }

    // 动画切换
	public void SetAnimState(string str_state) {
        // Once dead, every request is ignored, so nothing can replace the death animation.
        if (str_state == null || is_death) {
            return;
        }
		switch (str_state) {
			case ANIME_WALK: {
				// Looping states crossfade and start their sound only when the state changes, so
				// calling this every frame does not restart them.
				if (cur_state != str_state) {
					anim.CrossFade(ANIME_WALK);
					cur_state = str_state;
                    Agent.Instance().PlaySound(27);
                }
				break;
			}
			case ANIME_RUN: {
				if (cur_state != str_state) {
					anim.CrossFade(ANIME_RUN);
					cur_state = str_state;
                    Agent.Instance().PlaySound(28);
                }
				break;
			}
			case ANIME_ATTACK: {
				// Attack and Hurt restart their clip on every call, even if it is already playing.
				anim.Play(ANIME_ATTACK);
				cur_state = str_state;
                Agent.Instance().PlaySound(24);
                break;
			}
			case ANIME_HURT: {
				anim.Play(ANIME_HURT);
				cur_state = str_state;
				break;
			}
			case ANIME_DEATH: {
                // is_death is set here, before the crossfade. AddHp and SetAnimState return early
                // from then on, so death runs only once.
                if (!is_death) {
                    is_death = true;
				    anim.CrossFade(ANIME_DEATH);
				    cur_state = str_state;
                    Agent.Instance().StopSound(27);
                    Agent.Instance().StopSound(28);
                    Agent.Instance().PlaySound(26);
                }
				break;
			}
			case ANIME_CIRCLE: {
				if (cur_state != str_state) {
					anim.CrossFade(ANIME_CIRCLE);
					cur_state = str_state;
				}
				break;
			}
			case ANIME_IDLE: {
				// From walk or run, idle starts at once and sounds 27 and 28 stop. From other
				// states, idle waits until no clip is playing, so attack and hurt can finish.
				if (cur_state == ANIME_WALK || cur_state == ANIME_RUN) {
					anim.Play(ANIME_IDLE);
					cur_state = str_state;
                    Agent.Instance().StopSound(27);
                    Agent.Instance().StopSound(28);
                } else if (!anim.isPlaying && !is_death) {
                    anim.Play(ANIME_IDLE);
					cur_state = str_state;
                    Agent.Instance().StopSound(27);
                    Agent.Instance().StopSound(28);
                }
				break;
			}
			default: break;
		}
	}

    // 攝影機模式
	public void TurnCameraView() {
		// Toggles SmoothFollow.height between 11 and 2. The timer field only records which height
		// was set last.
		if (turn_camera_view_timer == -1f) {
			turn_camera_view_timer = 1f;
			main_cam.GetComponent<SmoothFollow>().height = 11f;
		}
		else  {
			turn_camera_view_timer = -1f;
			main_cam.GetComponent<SmoothFollow>().height = 2f;
		}
	}

    // 攻击
    public void Attack() {
        // Calls are ignored while the attack clip plays, which limits attacks to one per clip
        // length.
        if (anim.IsPlaying(ANIME_ATTACK) || is_death) {
            return;
        }    
        // 找血量最少敌人
        Enemy target = null;
        // Every active enemy within attackDistance takes damage. A target is tracked only when the
        // turn is ready; it is the lowest cur_hp, and on a tie the first found is kept.
        foreach (Transform enemy_obj in enemies) {
            Enemy enemy = enemy_obj.GetComponent<Enemy>();           
            if (enemy != null && enemy.is_active &&  enemy.DistanceToPlayer() < attackDistance) {
                if (IsTurnReady()) {
                    if (target == null || enemy.cur_hp < target.cur_hp) {
                        target = enemy;
                    }
                }
                if (enemy.gameObject.activeSelf) enemy.ReceiveHurt(attack_power);
            }
        }
        SetAnimState(ANIME_ATTACK);
        //衝撞偵測
        if (IsTurnReady()) {
            // The cooldown resets even when no target was found, so an attack with no enemy in
            // range still uses it.
            TurnToEnemy(target == null ? null : target.transform);
            ResetTurnCD();
        }
    }

    // 初始化参数
    public void InitData() {
        // For example, hp_level 2 gives 130 health, power_level 3 gives 30 attack and speed_level
        // 4 gives StabSpeedY 14.
        full_hp = 110 + MainUI.hp_level * 10;
        cur_health_point = full_hp;
        attack_power = 15 + MainUI.power_level * 5;
        GameObject.Find("EasyTouch/EasyJoystick_L").GetComponent<EasyJoystick>().StabSpeedY = 12 + MainUI.speed_level * 0.5f;
        // Clears the static joystick value so stale input does not carry into this session.
        Joystick.joystickValue_L = Vector2.zero;
        turnValue = Vector2.zero;
        moveValue = Vector2.zero;
    }

    // 改变HP
    public void AddHp(float num) {
        if (is_death) {
            return;
        }
        // For example, 55 of 110 health puts the bar at 0.5.
        cur_health_point += num;
        // 更新血量UI
        ui.hp_bar.value = cur_health_point / full_hp;
        if (cur_health_point <= 0) {
            // 死亡动图 
            delay_time = DELAY_TIME;
            easy_touch.SetActive(false);
            SetAnimState(ANIME_DEATH);
        }
    }

    // 衝撞(向正前方转)
    // 重置轉頭 CD
    public void ResetTurnCD () {
        turn_cd = TURN_CD;
    }
    // 衝撞偵測
    public bool IsTurnReady() {
        // Requires strictly below zero.
        return turn_cd < 0;
    }

    // 自动转头
    public void TurnToEnemy(Transform enemy) {
        if (enemy == null) {
            return;
        }
        // 计算两向量角度
        float angle =  Mathf.Acos(MyTools.AtMyForward(transform, enemy))
                        *Mathf.Rad2Deg;
        // 判断方向
        if (MyTools.AtMyRight(transform, enemy)) {
            // The tween lasts angle/360 seconds, so a 90-degree turn takes 0.25 s. AtMyRight
            // decides whether the yaw is added or subtracted.
            TweenRotation.Begin(gameObject, angle/360, Quaternion.Euler(0, (transform.eulerAngles.y + angle) % 360, 0));
        } else {
            TweenRotation.Begin(gameObject, angle/360, Quaternion.Euler(0, (transform.eulerAngles.y - angle) % 360, 0));
        }
    }

    // 转身
    private void TurnBack(bool turn_right, float angle) {
        // Abs makes turn_right the only thing that sets the direction. 180 degrees tweens over 0.5
        // s.
        angle = Mathf.Abs(angle);
        if (turn_right) {
            TweenRotation.Begin(gameObject, angle/360, Quaternion.Euler(0, (transform.eulerAngles.y + angle) % 360, 0));
        } else {
            TweenRotation.Begin(gameObject, angle/360, Quaternion.Euler(0, (transform.eulerAngles.y - angle) % 360, 0));
        }
    }

    // 重置转身
    public void ResetTurnBackCD() {
        turn_back_cd = TURN_BACK_CD;
    }

    // 轉身偵測
    public bool IsTurnBackReady() {
        return turn_back_cd <= 0;
    }

    // 擊飛後退
    public void Resile() {
        // Steps back 0.5 along world z, whatever the player is facing.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f);
    }
}
