/*
 * Runs the main menu. Awake loads saved progress from PlayerPrefs into static fields, Start draws
 * the upgrade bars, kill counts, volume sliders and level locks from them, and ButtonLogic handles
 * every menu button by the pressed object's name. Because those fields are static they keep their
 * values across scene loads: selected_mode and selected_level are set before
 * Agent.LoadingScene(2), and AddKillNum, TargetEnemyIndex and NextLevel work from them without an
 * instance. Spending meat, counting kills and unlocking levels change the statics and then call
 * SaveGame, which writes them under the same keys ReadGame reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainUI : MonoBehaviour {
    /// <summary>
    /// Set by the first MainUI to wake; a later MainUI leaves it pointing at the first one.
    /// </summary>
    public static MainUI Instance;

    /// <summary>
    /// One-shot flag read in Start: when it is 1 the upgrade popup opens at once and the flag is
    /// reset to 0, so it fires only for that one scene start.
    /// </summary>
    public static int do_index = 0;

    public GameObject main_ui;
    
    public GameObject black_bg;
    
    public GameObject add_btn;
    
    public GameObject reduce_btn;

    public GameObject more_btn;

    public GameObject wild_play_btn;
    
    public GameObject adventures_btn;
    
    public GameObject battles_btn;
    
    /// <summary>
    /// Popup panel that opens by tweening its scale to 1 and closes by tweening it to 0;
    /// FourButtonLogic finds the four tab buttons among its children by name.
    /// </summary>
    public GameObject pop_ui;
    
    public GameObject upgrades_btn;
    
    public GameObject kills_btn;
    
    public GameObject setting_btn;
    
    public GameObject more_game_btn;
    
    /// <summary>
    /// The four tab panels. FourButtonLogic hides all of them, and the caller then shows one, so
    /// only one is visible at a time.
    /// </summary>
    public GameObject up_grades;
    
    public GameObject kills;
    
    public GameObject settings;
    
    public GameObject more_games;
    
    public GameObject adventures_ui;
    
    public GameObject battles_ui;

    /// <summary>
    /// Each bar has children Cell0 to Cell9, and ShowLevel turns on as many of them as the level.
    /// </summary>
    public Transform hp_level_bar;
    public Transform power_level_bar;
    public Transform speed_level_bar;
    /// <summary>
    /// Cost labels. The parent of each label is the upgrade button, whose collider ShowLevel
    /// enables only when the meat total covers the cost.
    /// </summary>
    public UILabel hp_up_txt;
    public UILabel power_up_txt;
    public UILabel speed_up_txt;
    /// <summary>
    /// Both labels show the same meat total and are refreshed together in ShowLevel.
    /// </summary>
    public UILabel total_meat_txt;
    public UILabel total_meat_txt1;

    public UILabel total_kill_txt;
    public UILabel bear_kill_txt;
    public UILabel boar_kill_txt;
    public UILabel dog_kill_txt;
    public UILabel elephant_kill_txt;
    public UILabel fox_kill_txt;
    public UILabel hippopotamus_kill_txt;
    public UILabel lion_kill_txt;
    public UILabel rabbit_kill_txt;
    public UILabel rhinoceros_kill_txt;
    public UILabel stag_kill_txt;
    public UILabel wolf_kill_txt;
    public UILabel zebra_kill_txt;

    public UISlider sound_slider;
    public UISlider music_slider;
    [HideInInspector]
    public static float sound_volume;
    [HideInInspector]
    public static float music_volume;

    [HideInInspector]
    public static int total_meat_num = 0;
    [HideInInspector]
    public static int kills_num = 0;
    [HideInInspector]
    public static int hp_level;
    [HideInInspector]
    public static int power_level;
    [HideInInspector]
    public static int speed_level;
    [HideInInspector]
    public static int open_num;
    //bear_kill_num,boar_kill_num,dog_kill_num,elephant_kill_num,fox_kill_num,hippopotamus_kill_num,lion_kill_num,rabbit_kill_num,rhinoceros_kill_num,stag_kill_num,wolf_kill_num,zebra_kill_num
    //熊，野猪，狗，大象，狐狸，河马，狮子，兔子，犀牛，鹿 
    [HideInInspector]
    public static int[] kill_num_array;

    private static Dictionary<string, int> bg;
    /// <summary>
    /// Maps a level number to the enemy index that must be killed to win it, read at selected_level
    /// - 1. For example, level 1 needs enemy 7 and level 12 needs enemy 8.
    /// </summary>
    public static int[] level_data_array = { 7, 11, 9, 4, 1, 2, 10, 3, 6, 5, 0, 8 };
	void Awake () {
	    if(Instance == null)
        {
            Instance = this;
        }

        // Loading happens in Awake so that the statics are filled before Start draws from them.
        ReadGame();
	}

	// Use this for initialization
	void Start () {
        // Entering the menu clears any earlier choice; -1 is the prepare value described beside
        // selected_mode.
        selected_mode = -1;
        selected_level = -1;

        // Each call also refreshes the meat labels and the affordability of its upgrade button.
        ShowLevel(hp_level_bar, hp_up_txt, hp_level);
        ShowLevel(power_level_bar, power_up_txt, power_level);
        ShowLevel(speed_level_bar, speed_up_txt, speed_level);

        total_kill_txt.text = kills_num.ToString();
        // Slots 0 to 11 are shown in the order of the names listed above kill_num_array.
        bear_kill_txt.text = kill_num_array[0].ToString();
        boar_kill_txt.text = kill_num_array[1].ToString();
        dog_kill_txt.text = kill_num_array[2].ToString();
        elephant_kill_txt.text = kill_num_array[3].ToString();
        fox_kill_txt.text = kill_num_array[4].ToString();
        hippopotamus_kill_txt.text = kill_num_array[5].ToString();
        lion_kill_txt.text = kill_num_array[6].ToString();
        rabbit_kill_txt.text = kill_num_array[7].ToString();
        rhinoceros_kill_txt.text = kill_num_array[8].ToString();
        stag_kill_txt.text = kill_num_array[9].ToString();
        wolf_kill_txt.text = kill_num_array[10].ToString();
        zebra_kill_txt.text = kill_num_array[11].ToString();

        // The sliders and the audio player both start from the loaded volumes.
        sound_slider.value = sound_volume;
        music_slider.value = music_volume;

        AudioPlayer.instance.setSoundVolume(sound_volume);
        AudioPlayer.instance.setMusicVolume(music_volume);

        // Level buttons are children Level1 to Level12 of adventures_ui, and each has lock, pass
        // and unpass markers. For example, with open_num 3, levels 1 and 2 show pass, level 3
        // shows unpass, and levels 4 to 12 show lock.
        for (int i = 1; i <= 12; i++)
        {
            GameObject lock_obj = adventures_ui.transform.Find("Level" + i + "/LevelLock").gameObject;
            GameObject pass_obj = adventures_ui.transform.Find("Level" + i + "/LevelPass").gameObject;
            GameObject unpass_obj = adventures_ui.transform.Find("Level" + i + "/LevelUnPass").gameObject;
            if (i < open_num)
            {
                lock_obj.SetActive(false);
                pass_obj.SetActive(true);
                unpass_obj.SetActive(false);
            }
            else if (i == open_num)
            {
                lock_obj.SetActive(false); 
                pass_obj.SetActive(false);
                unpass_obj.SetActive(true);
            }
            else
            {
                lock_obj.SetActive(true);
                pass_obj.SetActive(false);
                unpass_obj.SetActive(false); 
                // Only locked levels lose their collider, so passed levels and the current level
                // can still be pressed to play.
                adventures_ui.transform.Find("Level" + i).GetComponent<Collider>().enabled = false;
            }
        }
        if (do_index == 1)
        {
            do_index = 0;
            ShowUpgrade(); 
        }

        Agent.Instance().PlayMusic(0);
        Agent.Instance().ShowBanner();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    [HideInInspector]
    public static int selected_mode = 0; // 0:wild -1:prepare 1:level 2:animal
    [HideInInspector]
    public static int selected_level = 0;

    /// <summary>
    /// Dispatches on the clicked object's name. Named cases are matched first, and any other name
    /// falls through to the Level/Animal check in default; a null button is ignored with no sound.
    /// </summary>
    public void ButtonLogic(GameObject button)
    { 
        if (button == null)
        {
            return;
        }

        // The click sound plays for every non-null button before any branch runs, even when that
        // branch then does nothing.
        Agent.Instance().PlaySound(30);

        switch (button.name)
        {
            // Opens the popup. It swaps the add button for the reduce button, shows the dark
            // backdrop and disables the colliders of the four main buttons, so clicks behind the
            // popup do nothing until ReduceBtn restores them.
            case "AddBtn":
                {
                    reduce_btn.SetActive(true);
                    add_btn.SetActive(false);
                    black_bg.SetActive(true);
                    wild_play_btn.GetComponent<Collider>().enabled = false;
                    adventures_btn.GetComponent<Collider>().enabled = false;
                    battles_btn.GetComponent<Collider>().enabled = false;
                    more_btn.GetComponent<Collider>().enabled = false;
                    TweenScale.Begin(pop_ui, 0.15f, new Vector3(1, 1, 1)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    Agent.Instance().ShowCustom();
                }
                break;
            // Exact reverse of AddBtn: it restores the four colliders and scales the popup back to
            // 0.
            case "ReduceBtn":
                {
                    reduce_btn.SetActive(false);
                    add_btn.SetActive(true);
                    black_bg.SetActive(false);
                    wild_play_btn.GetComponent<Collider>().enabled = true;
                    adventures_btn.GetComponent<Collider>().enabled = true;
                    battles_btn.GetComponent<Collider>().enabled = true;
                    more_btn.GetComponent<Collider>().enabled = true;
                    TweenScale.Begin(pop_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                }
                break;
            case "MoreInFoBtn":
                {
                    Agent.Instance().ShowMore();
                }
                break;
            // Free play has no level, so selected_level is -1 and TargetEnemyIndex returns -1.
            case "WildPlayBtn":
                {
                    selected_mode = 0;
                    selected_level = -1;
                    Agent.Instance().PauseMusic(0);
                    Agent.Instance().CloseBanner();
                    Agent.Instance().ShowCustom();
                    Agent.LoadingScene(2);
                }
                break;
            case "AdventuresBtn":
                {
                    // Slides the menu 900 units left while the adventures panel moves to the
                    // centre; BackBtn reverses both moves with +900.
                    TweenPosition.Begin(main_ui, 0.15f, new Vector3(-900, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    TweenPosition.Begin(adventures_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    Agent.Instance().ShowCustom();
                }
                break;
            // Same slide as AdventuresBtn, but with the battles panel; BtnBack1 reverses it.
            case "BattlesBtn":
                {
                    TweenPosition.Begin(main_ui, 0.15f, new Vector3(-900, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    TweenPosition.Begin(battles_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    Agent.Instance().ShowCustom();
                }
                break;
            case "UpgradesBtn":
                {
                    // FourButtonLogic has to run first because it hides all four panels; the panel
                    // is switched on only afterwards.
                    FourButtonLogic(button.name);
                    up_grades.SetActive(true);
                    Agent.Instance().ShowCustom();
                }
                break;
            case "KillsBtn":
                {
                    FourButtonLogic(button.name);
                    kills.SetActive(true);
                    Agent.Instance().ShowCustom();
                }
                break;
            case "SettingBtn":
                {
                    FourButtonLogic(button.name);
                    settings.SetActive(true);
                    Agent.Instance().ShowCustom();
                }
                break;
            case "MoreGameBtn":
                {
                    FourButtonLogic(button.name);
                    more_games.SetActive(true);
                    Agent.Instance().ShowCustom();
                }
                break;
            case "HPUpBtn":
                {
                    // Cost doubles each level: 100 at level 1, 200 at level 2, 400 at level 3. The
                    // (int) cast drops the float part of Mathf.Pow.
                    int need_num = (int) (Mathf.Pow(2, hp_level-1) * 100); 
                    if (total_meat_num >= need_num && hp_level <= 10) { 
                        total_meat_num -= need_num;
                        hp_level++;

                        // All three bars are redrawn because spending meat can make the other two
                        // upgrades unaffordable, and ShowLevel is what disables their buttons.
                        ShowLevel(hp_level_bar, hp_up_txt, hp_level);
                        ShowLevel(power_level_bar, power_up_txt, power_level);
                        ShowLevel(speed_level_bar, speed_up_txt, speed_level);
                        // Progress is written right away, so a purchase survives the app closing.
                        SaveGame();
                Agent.Instance().PlaySound(32);
                    }
                }
                break;
            case "PowerUpBtn":
                {
                    // Same cost rule and flow as HPUpBtn, applied to power_level.
                    int need_num = (int)(Mathf.Pow(2, power_level - 1) * 100);
                    if (total_meat_num >= need_num && power_level <= 10)
                    {
                        total_meat_num -= need_num;
                        power_level++;

                        ShowLevel(hp_level_bar, hp_up_txt, hp_level);
                        ShowLevel(power_level_bar, power_up_txt, power_level);
                        ShowLevel(speed_level_bar, speed_up_txt, speed_level);
                        SaveGame();
                Agent.Instance().PlaySound(32);
                    }
                }
                break;
            case "SpeedUpBtn":
                {
                    // Same cost rule and flow as HPUpBtn, applied to speed_level.
                    int need_num = (int)(Mathf.Pow(2, speed_level - 1) * 100);
                    if (total_meat_num >= need_num && speed_level <= 10)
                    {
                        total_meat_num -= need_num;
                        speed_level++;

                        ShowLevel(hp_level_bar, hp_up_txt, hp_level);
                        ShowLevel(power_level_bar, power_up_txt, power_level);
                        ShowLevel(speed_level_bar, speed_up_txt, speed_level);
                        SaveGame();
                Agent.Instance().PlaySound(32);
                    }
                }
                break;
            case "MinSoundBtn":
                {
                    // Only moves the slider. sound_volume changes in OnSoundVolumeChange, which
                    // reads the slider's value.
                    sound_slider.value = 0;
                }
                break;
            case "MaxSoundBtn":
                {
                    sound_slider.value = 1;
                }
                break;
            case "MinMusicBtn":
                {
                    // Only moves the slider. music_volume changes in OnMusicVolumeChange, which
                    // reads the slider's value.
                    music_slider.value = 0;
                }
                break;
            case "MaxMusicBtn":
                {
                    music_slider.value = 1;
                }
                break;
            case "MoreBtn":
                {
                    // Opens the popup exactly as AddBtn does, and then also selects the more-games
                    // tab and shows its panel.
                    reduce_btn.SetActive(true);
                    add_btn.SetActive(false);
                    black_bg.SetActive(true);
                    wild_play_btn.GetComponent<Collider>().enabled = false;
                    adventures_btn.GetComponent<Collider>().enabled = false;
                    battles_btn.GetComponent<Collider>().enabled = false;
                    more_btn.GetComponent<Collider>().enabled = false;
                    TweenScale.Begin(pop_ui, 0.15f, new Vector3(1, 1, 1)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;

                    FourButtonLogic("MoreGameBtn");
                    more_games.SetActive(true);
                    Agent.Instance().ShowCustom();
                }
                break;
            case "BackBtn":
                {
                    TweenPosition.Begin(main_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    TweenPosition.Begin(adventures_ui, 0.15f, new Vector3(900, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                }
                break;
            case "BtnBack1":
                {
                    TweenPosition.Begin(main_ui, 0.15f, new Vector3(0, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                    TweenPosition.Begin(battles_ui, 0.15f, new Vector3(900, 0, 0)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
                }
                break;
            default:
                {
                    // Any other name containing "Level" starts adventure mode with the number
                    // Agent.ParseInt takes from the name. Because this is checked before "Animal",
                    // a name containing both words goes down this branch.
                    if (button.name.Contains("Level"))
                    {
                        int level = Agent.ParseInt(button.name, "Level");
                        selected_mode = 1;
                        selected_level = level;
                        Agent.Instance().PauseMusic(0); 
                        Agent.Instance().CloseBanner();
                        Agent.Instance().ShowCustom();
                        Agent.LoadingScene(2); 
                    }
                    else if(button.name.Contains("Animal"))
                    { 
                        // Animal mode stores the parsed animal index in selected_level, so in this
                        // mode that field does not hold a level number.
                        int animal_index = Agent.ParseInt(button.name, "Animal");
                        selected_mode = 2;
                        selected_level = animal_index;
                        Agent.Instance().PauseMusic(0); 
                        Agent.Instance().CloseBanner();
                        Agent.Instance().ShowCustom();
                        Agent.LoadingScene(2); 
                    } 
                } 
                break;
        } 
    }

    /// <summary>
    /// Every value has a default, so a first run starts with full volume, level 1 upgrades, no meat
    /// or kills, and only level 1 open.
    /// </summary>
    public static void ReadGame()
    {
        sound_volume = PlayerPrefs.GetFloat("Wolfsound_volume", 1);
        music_volume = PlayerPrefs.GetFloat("Wolfmusic_volume", 1);
        total_meat_num = PlayerPrefs.GetInt("Wolftotal_meat_num", 0);
        kills_num = PlayerPrefs.GetInt("Wolfkills_num", 0);
        hp_level = PlayerPrefs.GetInt("Wolfhp_level", 1);
        power_level = PlayerPrefs.GetInt("Wolfpower_level", 1);
        speed_level = PlayerPrefs.GetInt("Wolfspeed_level", 1);
        open_num = PlayerPrefs.GetInt("Wolfopen_num", 1);
        // Counts are read only while the array is null. Later calls, such as the Awake of a
        // reloaded menu, keep the in-memory counts instead of reading them again.
        if (kill_num_array == null)
        {
            // The array length comes from Enemies.KIND_NUM, and the per-slot keys run from index 0
            // up to that length minus 1.
            kill_num_array = new int[Enemies.KIND_NUM];
            for (int i = 0; i < kill_num_array.Length; i++)
            {
                kill_num_array[i] = PlayerPrefs.GetInt("Wolfkill_num_array"+i, 0);
            }
        }
    }

    /// <summary>
    /// Writes the same keys ReadGame reads. Volume changes made with the sliders reach storage only
    /// when this runs.
    /// </summary>
    public static void SaveGame()
    {
        PlayerPrefs.SetFloat("Wolfsound_volume", sound_volume);
        PlayerPrefs.SetFloat("Wolfmusic_volume", music_volume);
        PlayerPrefs.SetInt("Wolftotal_meat_num", total_meat_num);
        PlayerPrefs.SetInt("Wolfkills_num", kills_num);
        PlayerPrefs.SetInt("Wolfhp_level", hp_level);
        PlayerPrefs.SetInt("Wolfpower_level", power_level);
        PlayerPrefs.SetInt("Wolfspeed_level", speed_level);
        PlayerPrefs.SetInt("Wolfopen_num", open_num);
        if (kill_num_array != null)
        {
            for (int i = 0; i < kill_num_array.Length; i++)
            {
                PlayerPrefs.SetInt("Wolfkill_num_array" + i, kill_num_array[i]);
            }
        }
    }

    /// <summary>
    /// Tab switch: resets all four tabs to enabled and Off, then marks the named tab On and hides
    /// every panel. The caller has to show its panel after this call.
    /// </summary>
    private void FourButtonLogic(String name)
    {
        GameObject obj = pop_ui.transform.Find(name).gameObject;
        if (obj != null)
        {
            upgrades_btn.GetComponent<Collider>().enabled = true;
            kills_btn.GetComponent<Collider>().enabled = true;
            setting_btn.GetComponent<Collider>().enabled = true;
            more_game_btn.GetComponent<Collider>().enabled = true;

            upgrades_btn.transform.Find("On").gameObject.SetActive(false);
            kills_btn.transform.Find("On").gameObject.SetActive(false);
            setting_btn.transform.Find("On").gameObject.SetActive(false);
            more_game_btn.transform.Find("On").gameObject.SetActive(false);

            upgrades_btn.transform.Find("Off").gameObject.SetActive(true);
            kills_btn.transform.Find("Off").gameObject.SetActive(true);
            setting_btn.transform.Find("Off").gameObject.SetActive(true);
            more_game_btn.transform.Find("Off").gameObject.SetActive(true);

            // The chosen tab's collider is disabled, so pressing the tab that is already open does
            // nothing.
            obj.GetComponent<Collider>().enabled = false;
            obj.transform.Find("On").gameObject.SetActive(true);
            obj.transform.Find("Off").gameObject.SetActive(false);

            up_grades.SetActive(false);
            kills.SetActive(false);
            settings.SetActive(false);
            more_games.SetActive(false);
        }
    }

    /// <summary>
    /// Draws one upgrade bar and its cost button, and refreshes both meat totals on the way.
    /// </summary>
    private void ShowLevel(Transform level_bar, UILabel level_txt, int num)
    {
        // A level outside 1 to 10, or a missing bar or label, leaves the display untouched.
        if (level_bar == null || level_txt == null || num < 1  || num > 10)
        { 
            return;
        }

        for (int i = 0; i < 10; i++)
        {
            // Cells with index below the level are shown. For example, level 3 shows Cell0, Cell1
            // and Cell2 and hides Cell3 to Cell9.
            GameObject cell = level_bar.Find("Cell" + i).gameObject;
            if (cell != null)
            {
                cell.SetActive(i < num);
            }
        }
        total_meat_txt.text = total_meat_num.ToString();
        total_meat_txt1.text = total_meat_num.ToString();
        // Level 10 is the top, so the whole cost button is hidden instead of showing a price.
        if (num == 10)
        {
            level_txt.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Uses the same cost rule as the upgrade cases in ButtonLogic. For example, level 4
            // shows 800, and the button is enabled only when total_meat_num is at least 800.
            int need_num = (int)(Mathf.Pow(2, num - 1) * 100);
            level_txt.text = need_num.ToString();
            if (total_meat_num >= need_num)
            {
                level_txt.transform.parent.GetComponent<Collider>().enabled = true;
            }
            else
            {
                level_txt.transform.parent.GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Opens the popup the same way AddBtn does, but without the ad call or a tab change. Start
    /// uses it when do_index asks for the upgrade view.
    /// </summary>
    public void ShowUpgrade()
    {
        reduce_btn.SetActive(true);
        add_btn.SetActive(false);
        black_bg.SetActive(true);
        wild_play_btn.GetComponent<Collider>().enabled = false;
        adventures_btn.GetComponent<Collider>().enabled = false;
        battles_btn.GetComponent<Collider>().enabled = false;
        more_btn.GetComponent<Collider>().enabled = false;
        TweenScale.Begin(pop_ui, 0.15f, new Vector3(1, 1, 1)).animationCurve = MyTools.ANIMATIONCURVE_EASE_IN_OUT;
    }

    // 音量变化
    public void OnSoundVolumeChange()
    {
        // Updates the value in memory and the audio player; storage is updated only by a later
        // SaveGame.
        sound_volume = sound_slider.value;
        AudioPlayer.instance.setSoundVolume(sound_slider.value); 
    }

    // 音量变化
    public void OnMusicVolumeChange()
    {
        music_volume = music_slider.value;
        AudioPlayer.instance.setMusicVolume(music_slider.value);
    }




    /// <summary>
    /// Counts a kill in the total and in the per-enemy slot, checks for a win in adventure mode,
    /// and always saves.
    /// </summary>
    public static void AddKillNum(int enemy_index)
    {
        kills_num++;
        kill_num_array[enemy_index] ++;
        if (selected_mode == 0)
        {

        }
        else if (selected_mode == 1)
        {
            // Trace: with selected_level 3 the target is level_data_array[2] = 9, so killing enemy
            // 9 ends the level as a win.
            if (enemy_index == level_data_array[selected_level-1])
            { 
                UI.Instance.ShowGameOver(true, 5f);
                // Winning unlocks the next level only when the level played is the current
                // frontier. Replaying an already passed level leaves open_num unchanged.
                if (open_num == selected_level)
                {
                    open_num++;
                }
            }
        }
        else if (selected_mode == 2)
        {

        }

        SaveGame();
    }

    /// <summary>
    /// Returns the enemy index to hunt for levels 1 to 12, and -1 for any other selected_level,
    /// such as the -1 that free play sets. For example, level 2 returns 11.
    /// </summary>
    public static int TargetEnemyIndex()
    {
       if (selected_level >=1 && selected_level <= 12)
        { 
            return level_data_array[selected_level-1];
        }
       return -1;
    }

    /// <summary>
    /// Moves to the next adventure level and reloads scene 2. At level 12 the clamp makes it replay
    /// level 12.
    /// </summary>
    public static void NextLevel()
    {
        selected_level ++;
        if (selected_level > 12)
        {
            selected_level = 12;
        }

        Agent.Instance().PauseMusic(0);
        Agent.LoadingScene(2); 
    }
}
