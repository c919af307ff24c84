/*
 * Runs the in-game HUD and the end-of-level panels. Start reads MainUI.selected_mode: mode 1 shows
 * the level tip panel and pauses, mode 2 spawns three enemies around the player, and then weather,
 * sky and music are rolled at random. Buttons are routed by GameObject name through ButtonLogic.
 * GameUIEnable pauses through timeScale and toggles the HUD colliders and joystick. The end panel
 * comes either at once from ShowGameOver(bool), which Player calls after its own delay, or from
 * ShowGameOver(bool, float), which stores the result for Update to count down.
 */
using UnityEngine;

public class UI : MonoBehaviour {

    public GameObject game_ui;

    /// <summary>
    /// Set only by the first UI to run Awake. The static Debug method uses it.
    /// </summary>
    public static UI Instance;

    public Player player;
    public GameObject black_bg;
    public GameObject attack_btn;
    public GameObject camera_btn;
    public GameObject pause_btn;
    public GameObject pause_ui;
    public GameObject tips_ui;
    public GameObject game_over_ui;
    public GameObject game_over;
    public GameObject adventrue_complete;
    public GameObject adventrue_failed;
    public GameObject you_win;
    public GameObject you_lost;
    public GameObject easy_joystick_l;
    public UISlider hp_bar;
    public UILabel meat_txt;
    public UILabel debug_txt;
    public GameObject rain;
    public Light sunlight;
    public Skybox sky;
    public Material[] sky_boxes;

    /// <summary>
    /// Positive only while a countdown started by ShowGameOver(bool, float) is running.
    /// </summary>
    private float delay_time;
    private bool is_success;
    private int meat_num;

    public static Color color0 = new Color(0.8f, 0.8f, 0.8f, 1);
    public static Color color1 = new Color(1, 1, 1, 1);
    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

	void Start () {
		meat_num = 0;
        // Adding 0 only writes 0 to the label.
        AddMeat(0);
        if (MainUI.selected_mode == 0) {
        } else if (MainUI.selected_mode == 1) {
            tips_ui.SetActive(true);
            
            // Of Level1 to Level12, only the child matching selected_level stays active. The game
            // stays paused until ContinueBtn.
            for (int i = 1; i <= 12; i++) {
                tips_ui.transform.Find("Level" + i).gameObject.SetActive(i == MainUI.selected_level);
            }
            GameUIEnable(false);
            TweenPosition.Begin(tips_ui, 0.15f, new Vector3(0, 0, 0));
        } else if (MainUI.selected_mode == 2) {
            // 挑战模式
            Enemies enemies = GameObject.Find("Enemies").GetComponent<Enemies>();
            int level = MainUI.selected_level;
            // Three enemies of the selected level, 38 units toward +x, -x and -z of the player and
            // 2 units higher.
            Vector3 position = new Vector3(player.transform.position.x + 38, player.transform.position.y + 2, player.transform.position.z);
            enemies.CreatOneEnemy(null, position, level);
            position = new Vector3(player.transform.position.x - 38, player.transform.position.y + 2, player.transform.position.z);
            enemies.CreatOneEnemy(null, position, level);
            position = new Vector3(player.transform.position.x, player.transform.position.y + 2, player.transform.position.z - 38);
            enemies.CreatOneEnemy(null, position, level);
        }
        // 随机天气
        if (Random.Range(0, 100) < 30) {
            rain.SetActive(true);
            // 播放雨声
            Agent.Instance().PlayMusic(3);
        }
        // 随机背景
        if (Random.Range(0, 100) < 50) {
            // Integer Random.Range excludes its maximum, so dark skies use sky_boxes 0 or 1 and
            // bright skies use 2 or 3. The array needs at least four entries.
            sky.material = sky_boxes[Random.Range(0, 2)];
            sunlight.intensity = 0.2f;
            // 播放背景音乐
            Agent.Instance().PlayMusic(2);
        }
        else {
            sky.material = sky_boxes[Random.Range(2, 4)];
            sunlight.intensity = 1;
            // 播放背景音乐
            Agent.Instance().PlayMusic(1);
        }
	}

    void Update() {
        // 按空格攻击
        if (Input.GetKey(KeyCode.Space)) {
            player.Attack();
        }
        // 玩家死亡并延迟2秒 -> 冒险 
        if (delay_time > 0) {
            delay_time -= Time.deltaTime;
            // Pinned to -1 so ShowGameOver(is_success) fires once.
            if (delay_time < 0) {
                delay_time = -1;
                ShowGameOver(is_success);
            }
        }
    }

    // 切换面板
    public void ShowForm(string form_name) {
        if (form_name == null) {
            return;
        }
        // Only the child whose name matches stays active. Children holding a Camera keep their
        // state.
        foreach (Transform child in transform) {
            if (!child.GetComponent<Camera>()) {
                child.gameObject.SetActive(child.name == form_name);
            }
        }
        // GameUI sets timeScale to 1, PauseUI and GameOverUI set it to 0, and other names leave it
        // unchanged.
        switch (form_name) {
            case "Cover": {
                break;
            }
            case "GameUI": {
                UnityEngine.Time.timeScale = 1;
                break;
            }
            case "PauseUI": {
                UnityEngine.Time.timeScale = 0;
                break;
            }
            case "GameOverUI": {
                UnityEngine.Time.timeScale = 0;
                break;
            }
            default: break;
        }
    }

    // 按钮逻辑
    public void ButtonLogic(GameObject button) {
        if (button == null) {
            return;
        }
        if (button.name != "AttackBtn") {
            // 播放音效
            Agent.Instance().PlaySound(30);
        }
        // Cases that leave a paused screen set timeScale back to 1 first, since the panels may
        // have frozen it.
        switch (button.name) {
            case "AttackBtn": {
                if (!player.is_death) {
                    player.Attack();
                }
                break;
            }
            case "CameraBtn": {
                player.TurnCameraView();
				break;
            }
            case "PauseBtn": {
                GameUIEnable(false);
                // The pause panel slides to the origin. ResumeBtn slides it back to y 430.
                TweenPosition.Begin(pause_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                Agent.Instance().ShowPauseAD();
                break;
            }
            case "MainBtn": {
                UnityEngine.Time.timeScale = 1;
                MainUI.SaveGame();
                Agent.LoadScene(0);
                break;
            }
            case "ReplayBtn":  {
                UnityEngine.Time.timeScale = 1;
                Agent.LoadScene(2);
                break;
            }
            case "NextLevelBtn": {
                UnityEngine.Time.timeScale = 1;
                MainUI.NextLevel();
                break;
            }
            case "UpgradesBtn": {
                UnityEngine.Time.timeScale = 1;
                MainUI.do_index = 1;
                MainUI.SaveGame();
                Agent.LoadScene(0);
                break;
            }
            case "ResumeBtn": {
                GameUIEnable(true);
                TweenPosition.Begin(pause_ui, 0.15f, new Vector3(0, 430, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                break;
            }
            case "ContinueBtn": {
                GameUIEnable(true);
                TweenPosition.Begin(tips_ui, 0.15f, new Vector3(0, 430, 0));
                break;
            }
            default: break;
        }
    }

    // 关卡结束 失败:false  成功:true
    public void ShowGameOver(bool success) {
        // Freezes time and HUD input. The pause panel is hidden in case the game ended while
        // paused.
        GameUIEnable(false);
        if (pause_ui.activeSelf) {
            pause_ui.SetActive(false);
        }
        // Mode 0 shows the same panel whatever the result.
        switch(MainUI.selected_mode) {
            // 无尽模式
            case 0: {
                game_over.SetActive(true);
                break;
            }
            // 冒险模式
            case 1: {
                if (success) {
                    adventrue_complete.SetActive(true);
                } else {
                    adventrue_failed.SetActive(true);
                }
                break;
            }
            // 挑战模式
            case 2: {
                if (success) {
                    you_win.SetActive(true);
                } else {
                    you_lost.SetActive(true);
                }
                break;
            }
            default: break;
        }
        // Disabling the pause button's collider and the Player component stops further input.
        // Sound 33 plays on success, 31 on failure.
        pause_btn.GetComponent<BoxCollider>().enabled = false;
        player.enabled = false;
        TweenPosition.Begin(game_over_ui, 0.15f, new Vector3(0, 0, 0));
        Agent.Instance().PlaySound(success ? 33 : 31);
        Agent.Instance().ShowPassLevelAD();
    }
    /// <summary>
    /// Only stores the values; Update shows the panel when the countdown passes zero. A delay of
    /// zero or less never starts it.
    /// </summary>
    public void ShowGameOver(bool success, float delay_time) {
        this.is_success = success;
        this.delay_time = delay_time;      
    }

    public void AddMeat(int num) {
        // Adds to the saved total and to this session's count.
        MainUI.total_meat_num += num;
        meat_num += num;
        meat_txt.text = "" + meat_num;
    }

    // UI开关
    private void GameUIEnable(bool flag) {
        UnityEngine.Time.timeScale = flag ? 1 : 0;
        black_bg.SetActive(!flag);
        attack_btn.GetComponent<Collider>().enabled = flag;
        camera_btn.GetComponent<Collider>().enabled = flag;
        pause_btn.GetComponent<Collider>().enabled = flag;
        easy_joystick_l.SetActive(flag);
    }

    // 调试窗口 (用某变量值测试)
    public static void Debug(string str) {
        // Does nothing until some UI has run Awake.
        if (Instance != null) {
            Instance.debug_txt.text = str;
        }
    }
}
