/*
 * Runs one enemy as an integer state machine. SetState applies a state's entry actions: movement
 * and turn inputs, animation, sounds and death rewards. StateLogic runs each frame and picks
 * transitions from the distance to the player. Update then turns the stored moveValue and
 * turnValue into rotation and translation. FixedUpdate puts the enemy to sleep when it is farther
 * than the player's vision_range plus 50; while asleep, only the death countdown keeps running.
 * Damage flows from ReceiveHurt to AddHp, and death ends with a replacement spawn through
 * born_point and the object's destruction.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	
	/// <summary>
	/// Clip names passed to the Animation component, so they must match the clips on it.
	/// </summary>
	public const string ANIME_IDLE = "Idle";
	public const string ANIME_WALK = "Walk";
	public const string ANIME_RUN = "Run";
	public const string ANIME_ATTACK = "Attack";
	public const string ANIME_HURT = "Hurt";
	public const string ANIME_DEATH = "Death";
	
	/// <summary>
	/// When set, asked to spawn a replacement whenever this enemy is destroyed, whether by dying or
	/// by falling.
	/// </summary>
	[HideInInspector]public BornPoint born_point;

	protected const int STATE_IDLE = 0;
	protected const int STATE_FREE = 1;
	protected const int STATE_FOLLOW = 2;
	protected const int STATE_ATTACK = 3;
	protected const int STATE_DEATH = 4;
	protected const int STATE_ESCAPE = 5;
	
	Player player;
	Animation anim;
	UISlider hp_bar;
	
	/// <summary>
	/// index picks this enemy's sound pair: index*2 when agitated, index*2+1 on death, e.g. index 3
	/// plays sounds 6 and 7.
	/// </summary>
	[HideInInspector]public int cur_hp;
	[HideInInspector]public int index;
	
	public float visionRange;
	public float attackRange;
	public float moveSpeed;
	public float turnSpeed;
	public int attackPower;
	public int maxHealthPoint;
	public int meatPoint;
	/// <summary>
	/// In FREE, an aggressive enemy that sees the player chases; otherwise it flees unless passive.
	/// ReceiveHurt makes a passive enemy aggressive.
	/// </summary>
	public bool aggressive;
	public bool passive;
	
	/// <summary>
	/// x is right/yaw and y is forward/pitch, each clamped to [-1,1] by the setters and scaled by
	/// moveSpeed or turnSpeed in Update.
	/// </summary>
	Vector2 moveValue;
	Vector2 turnValue;
	int cur_state;
	/// <summary>
	/// Seconds the corpse stays after death, counted down in StateLogic.
	/// </summary>
	float delay_time = 3.8f;
	/// <summary>
	/// Cleared by SetSleep when far from the player; while false, SetState, SetAnimState and
	/// movement do nothing.
	/// </summary>
	[HideInInspector]public bool is_active = true;
	Rigidbody rigid_body;
	
	string cur_anim_state;
	/// <summary>
	/// While true, StateLogic is skipped so it cannot overwrite the sidestep's move values.
	/// </summary>
	bool is_sidestepping;
	
	// Use this for initialization
	void Start () {
		this.cur_hp = maxHealthPoint;
		
		// Needs a GameObject named "Player" and a child named "HPBar"; without them the lookups
		// throw.
		player = GameObject.Find ("Player").GetComponent<Player>();
		anim = GetComponent<Animation>();
		hp_bar = transform.Find("HPBar").GetComponent<UISlider>();
		rigid_body = GetComponent<Rigidbody>();
		SetState(STATE_FREE);
	}
	
	// Update is called once per frame
	void Update () {
		// A sleeping corpse still counts down, so distant dead enemies are still removed.
		if(is_active==false){
			if(cur_state==STATE_DEATH){
				StateLogic();
			}
			return;
		}
		StateLogic();
		if(Mathf.Abs(turnValue.x)>0.1f){
			// Yaw per frame in degrees, e.g. turnSpeed 90, turnValue 1 and deltaTime 0.02 give
			// 1.8.
			transform.localRotation *= Quaternion.Euler(0, turnSpeed*turnValue.x*Time.deltaTime, 0);
		}
		if(turnValue.y>0.1f){
			transform.localRotation *= Quaternion.Euler(turnSpeed*turnValue.y*Time.deltaTime, 0, 0);
		}
		if(moveValue.y!=0){
			// Moves along the facing direction, e.g. moveSpeed 4 and the FREE forward 0.4 give 1.6
			// units per second.
			transform.localPosition += transform.localRotation*Vector3.forward*moveSpeed*moveValue.y*Time.deltaTime;
		}
		if(moveValue.x!=0){
			transform.localPosition += transform.localRotation*Vector3.right*moveSpeed*moveValue.y*Time.deltaTime;
		}
		MyTools.TurnForwardTo(hp_bar.transform, player.main_cam);
		// After being pointed at the camera, the bar is flipped 180 degrees about Y.
		hp_bar.transform.rotation *= Quaternion.Euler(0, 180, 0);
		
		// Falling below y -10 removes the enemy without death rewards, but still spawns a
		// replacement.
		if(transform.position.y<-10){
			if(born_point!=null){
				born_point.BornOneEnemy();
			}
			Destroy(this.gameObject);
		}
		
	}
	
	void FixedUpdate(){
		SetSleep(IsInCameraRange());
	}
	
	/// <summary>
	/// Dropped entirely while asleep, which leaves cur_state unchanged.
	/// </summary>
	public void SetState(int state){
		if(is_active==false){
			return;
		}
		
		switch(state){
			case STATE_IDLE:
				SetMoveValue(0,0);
				SetTurnValue(0,0);
				anim.Stop();
				SetAnimState(ANIME_IDLE);
				break;
			case STATE_FREE:
				SetMoveValue(0,0.4f);
				// Wanders at 0.4 forward speed with a small random yaw to the left or right.
				SetTurnValue(Random.Range(0.03f, 0.08f)*(Random.value<0.5f?-1:1), 0);
				SetAnimState(ANIME_WALK);
				break;
			case STATE_FOLLOW:
				SetMoveValue(0,1);
				anim[ANIME_RUN].speed = 1;
				SetAnimState(ANIME_RUN);
				PlaySoundAgitated();
				break;
			case STATE_ATTACK:
				SetMoveValue(0,0);
				SetTurnValue(0,0);
				SetAnimState(ANIME_ATTACK);
				break;
			case STATE_DEATH:
				SetMoveValue(0,0);
				SetTurnValue(0,0);
				SetAnimState(ANIME_DEATH);
				// Reached once per life, because AddHp stops at cur_hp <= 0 and ReceiveHurt
				// rejects STATE_DEATH.
				transform.Find("HPBar").gameObject.SetActive(false);
				UI.Instance.AddMeat(meatPoint);
				Enemies.Instance.KillOneEnemy(this.gameObject.name);
				PlaySoundDeath();
				break;
			case STATE_ESCAPE:
				SetMoveValue(0,1);
				anim[ANIME_RUN].speed = 1;
				SetAnimState(ANIME_RUN);
				break;
			default:
				break;
		}
		// Set after the switch, so StopSidestep can re-enter the current state to restore its
		// inputs.
		cur_state = state;
	}
	
	void StateLogic(){
		// Skipped while sidestepping, and while asleep unless dying.
		if(is_sidestepping || (is_active==false && cur_state!=STATE_DEATH)){
			return;
		}
		float dis = Vector3.Distance(transform.position, player.transform.position);
		switch(cur_state){
			case STATE_IDLE:
				break;
			case STATE_FREE:
				if(dis<=visionRange){
					if(aggressive){
						SetState(STATE_FOLLOW);
					}
					else if(passive==false){
						SetState(STATE_ESCAPE);
					}
				}
				break;
			case STATE_FOLLOW:
				// Turns at full rate toward whichever side the player is on.
				if(MyTools.AtMyRight(transform, player.transform)){
					SetTurnValue(1, 0);
				}
				else{
					SetTurnValue(-1, 0);
				}
				if(dis>visionRange){
					SetState(STATE_FREE);
				}
				else if(dis<=attackRange){
					SetState(STATE_ATTACK);
				}
				break;
			case STATE_ATTACK:
				if(MyTools.AtMyRight(transform, player.transform)){
					SetTurnValue(1, 0);
				}
				else{
					SetTurnValue(-1, 0);
				}
				// Each time the attack clip finishes, one hit lands, so the hit rate equals the
				// clip length. The player takes attackPower damage, may be turned toward this
				// enemy, and has its turn cooldown reset.
				if(anim.IsPlaying(ANIME_ATTACK)==false){
					player.AddHp(-attackPower);
					
					if(player.IsTurnReady()){
						player.TurnToEnemy(this.transform);
					}
					player.ResetTurnCD();
					
					anim.Play(ANIME_ATTACK);
					Agent.Instance().PlaySound(29);
				}
				// Stays in attack while strictly inside attackRange; otherwise it follows within
				// visionRange or wanders beyond it.
				if(dis<attackRange){
				}
				else if(dis<=visionRange){
					SetState(STATE_FOLLOW);
				}
				else{
					SetState(STATE_FREE);
				}
				// A dead player overrides the transitions above, leaving the enemy idle.
				if(player.is_death){
					SetState(STATE_IDLE);
				}
				break;
			case STATE_DEATH:
				delay_time -= Time.deltaTime;
				// Destroyed only once the delay has elapsed and the death clip has stopped.
				if(delay_time<=0 && anim.IsPlaying(ANIME_DEATH)==false){
					if(born_point!=null){
						born_point.BornOneEnemy();
					}
					Destroy(this.gameObject);
				}
				break;
			case STATE_ESCAPE:
				// The mirror of follow, so the enemy turns away from the player.
				if(MyTools.AtMyRight(transform, player.transform)){
					SetTurnValue(-1, 0);
				}
				else{
					SetTurnValue(1, 0);
				}
				if(dis>visionRange){
					SetState(STATE_FREE);
				}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Attack and Hurt restart on every call. Walk, Run and Death crossfade only on a change. Idle
	/// plays at once after Walk or Run; otherwise it plays only when nothing is playing, so an
	/// attack or hurt clip can finish first.
	/// </summary>
	public void SetAnimState(string str_state){
		if(str_state==null || is_active==false){
			return;
		}
		switch(str_state){
			case ANIME_WALK:
				if(cur_anim_state!=str_state){
					anim.CrossFade(ANIME_WALK);
				}
				break;
			case ANIME_RUN:
				if(cur_anim_state!=str_state){
					anim.CrossFade(ANIME_RUN);
				}
				break;
			case ANIME_ATTACK:
				anim.Play(ANIME_ATTACK);
				break;
			case ANIME_HURT:
				anim.Play(ANIME_HURT);
				break;
			case ANIME_DEATH:
				if(cur_anim_state!=str_state){
					anim.CrossFade(ANIME_DEATH);
				}
				break;
			case ANIME_IDLE:
				if(cur_anim_state==ANIME_WALK || cur_anim_state==ANIME_RUN){
					anim.Play (ANIME_IDLE);
				}
				else{
					if(anim.isPlaying==false){
						anim.Play (ANIME_IDLE);
					}
				}
				break;
			default:
				break;
		}
		if(cur_anim_state!=str_state){
			cur_anim_state = str_state;
		}
	}
	
	public void ReceiveHurt(int num){
		// Ignored while asleep, dead, or when MyTools.AtMyForward(player.transform, transform) is
		// below 0.5.
		if(is_active==false || cur_state==STATE_DEATH || MyTools.AtMyForward(player.transform, transform)<0.5f){
			return;
		}
		float dis = Vector3.Distance(transform.position, player.transform.position);
		// Only hits within the player's attackDistance count.
		if(dis<=player.attackDistance){
			AddHp(-num);
			if(passive){
				aggressive = true;
			}
		}
	}
	
	public void AddHp(int num){
		// A dead enemy takes no further changes. The bar shows cur_hp/maxHealthPoint, e.g. 30/120
		// = 0.25.
		if(cur_hp<=0){
			return;
		}
		cur_hp += num;
		hp_bar.value = (float)cur_hp/maxHealthPoint;
		if(cur_hp<=0){
			SetState(STATE_DEATH);
		}
	}
	
	protected void SetMoveValue(float right, float forward){
		moveValue.x = Mathf.Clamp(right, -1, 1);
		moveValue.y = Mathf.Clamp(forward, -1, 1);
	}
	protected void SetTurnValue(float right, float up){
		turnValue.x = Mathf.Clamp(right, -1, 1);
		turnValue.y = Mathf.Clamp(up, -1, 1);
	}
	public void SidestepLeft(){
		if(is_sidestepping){
			return;
		}
		is_sidestepping = true;
		SetMoveValue(0,1);
	}
	public void SidestepRight(){
		if(is_sidestepping){
			return;
		}
		is_sidestepping = true;
		SetMoveValue(0,1);
		// Unlike SidestepLeft, this also sets a full left turn.
		SetTurnValue(-1, 0);
	}
	public void StopSidestep(){
		if(is_sidestepping==false){
			return;
		}
		is_sidestepping = false;
		// Re-enters the current state, which re-rolls the FREE wander turn and replays the FOLLOW
		// agitated sound.
		SetState(cur_state);
	}
	
	void PlaySoundAgitated(){
		Agent.Instance().PlaySound(index*2);
	}
	
	void PlaySoundDeath(){
		Agent.Instance().PlaySound(index*2+1);
	}
	
	bool IsInCameraRange(){
		float dis = Vector3.Distance(this.transform.position, player.transform.position);
		// Awake within the player's vision_range plus a 50 unit margin.
		return dis<=player.vision_range+50;
	}
	
	void SetSleep(bool flag){
		// Acts only on a change, pausing or resuming both animation and the rigidbody together.
		if(is_active==flag){
			return;
		}
		is_active = flag;
		anim.enabled = flag;
		if(flag){
			rigid_body.WakeUp();
		}
		else{
			rigid_body.Sleep();
		}
	}
 	
	public float DistanceToPlayer(){
		return Vector3.Distance(this.transform.position, player.transform.position);
	}
}
