/*
 * Persistent game controller on the object named "Agent". It restores the music and sound switches
 * from PlayerPrefs in Awake and writes them back when saving. It plays audio through AudioPlayer
 * only while those switches are on, and forwards ad, share and store requests to Facade. It also
 * records the requested scene index before loading a scene. Start sets the frame rate and
 * initialises Facade, and pressing Escape or Home saves everything before asking Facade to quit.
 * Static helpers parse prefixed numbers, test bit flags, show one child and store a transform.
 */
using UnityEngine;

public class Agent : MonoBehaviour {
     public const string PROJECT_NAME = "Wolf";
     private const int AD_TIMES = 1;
     public GameObject agent;
     /// <summary>
     /// These switches are shared across scenes; PlaySound and PlayMusic check them, and
     /// SaveMusicAndSound writes them out.
     /// </summary>
     public static bool is_music_on = true;
     public static bool is_sound_on = true;
     public static int scene_id = 1;
     private static Agent instance;
     private static int cur_ad_times = 0;

    /// <summary>
    /// 存储游戏
    /// </summary>
     public void SaveGame()
     {
        // Writes the audio switches and MainUI's data to PlayerPrefs first, then flushes to disk
        // with PlayerPrefs.Save.
        Agent.SaveMusicAndSound();
        MainUI.SaveGame();       
        PlayerPrefs.Save();
     }

    /// <summary>
    /// 本脚本单例
    /// </summary>
    /// <returns></returns>
     public static Agent Instance()
    {
        if (instance == null)
        {
            // Lazy lookup for callers that run before this Awake; it needs a scene object named
            // exactly "Agent" that carries this component.
            instance = GameObject.Find("Agent").GetComponent<Agent>();
        }
        return instance;
    }

     void Awake()
     {        
         instance = this;

         // Keys are PROJECT_NAME followed by the flag name, the same keys SaveMusicAndSound
         // writes; a missing key defaults to 1, so both switches start on.
         is_music_on = (PlayerPrefs.GetInt("Wolfis_music_on", 1) == 1);
         is_sound_on = (PlayerPrefs.GetInt("Wolfis_sound_on", 1) == 1);
     }

     void Start()
     {
        Application.targetFrameRate = 45;
        Facade.Instance.Init();
     }

     void Update()
     {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
         {
             // The state is written before OnQuit is called.
             SaveGame();
             Facade.Instance.OnQuit();
         }
     }

     public static void LoadScene(int id)
     {
         scene_id = id;
         Application.LoadLevel(id);
     }

     public static void LoadingScene(int id)
     {
         scene_id = id;
         // Only the id is stored and the scene named "Load" is opened; scene_id keeps the
         // requested id while that scene runs.
         Application.LoadLevel("Load");
     }
     public static void SaveMusicAndSound()
     {        

         PlayerPrefs.SetInt("Wolfis_sound_on", is_sound_on ? 1 : 0);
         PlayerPrefs.SetInt("Wolfis_music_on", is_music_on ? 1 : 0);
     }

     public void PlaySound(int index)
     {
         // Only starting playback is gated; StopSound and PauseMusic run whatever the switches
         // say.
         if (Agent.is_sound_on)
         {
             AudioPlayer.instance.playSound(index);
         }
     }

     public void StopSound(int index)
     {
         AudioPlayer.instance.stopSound(index);
     }

     public void PlayMusic(int index)
     {
         if (Agent.is_music_on)
         {
             AudioPlayer.instance.playMusic(index);
         }
     }

     public void PauseMusic(int index)
     {
         AudioPlayer.instance.pauseMusic(index);
     }

     public void ShowBanner()
     {
         Facade.Instance.ShowAd(AD_MODE.BANNER_AD, AD_POS.BOTTOM_CENTER);
     }
     public void CloseBanner()
     {
         Facade.Instance.CloseBanner();
     }
     public void ShowMore()
     {
         Facade.Instance.ShowMoreGame(true);
     }

     public void ShowPauseAD()
     {
        Facade.Instance.ShowAd(AD_MODE.INTERSTITIAL_AD, AD_POS.PAUSE);
     }

     public void ShowPassLevelAD()
     {
         // The counter is incremented before the test, so with AD_TIMES of 1 every call shows an
         // ad: 0 becomes 1, and 1 % 1 is 0; with a value of 3 the ad would show on the 3rd, 6th
         // and later multiples.
         if ((++cur_ad_times) % AD_TIMES == 0)
         {
             Facade.Instance.ShowAd(AD_MODE.INTERSTITIAL_AD, AD_POS.PASS_LEVEL);
         }
     }

     public void ShowCustom()
     {
         Facade.Instance.ShowAd(AD_MODE.INTERSTITIAL_AD, AD_POS.CUSTOM);
     }

     public void ShowGift()
     {
         Facade.Instance.GotoGooglePlay();
     }

     public void Share()
     {
         Facade.Instance.Share(false);        
     }

     public static int ParseInt(string str, string str_pre)
     {        
        // Returns -1 for null input or when the prefix is absent; otherwise every occurrence of
        // the prefix is removed, e.g. "lv12" with prefix "lv" gives 12, and int.Parse throws if
        // what remains is not a number.
        if (str == null || str.IndexOf(str_pre)==-1)
            return -1;
        string str_num = str.Replace(str_pre, string.Empty);
        return int.Parse(str_num);
     }

     public static bool CheckIntNum(int check_num, int index_num)
     {
         // Bit indexes above 31 fall outside an int and count as unset; e.g. check_num 5 (binary
         // 101) with index 2 tests mask 4 and returns true, while index 1 returns false.
         if (index_num > 31)
             return false;
         return (check_num & (1 << (index_num))) != 0;
     }

    public static void ShowGameObject(Transform trans_parent, string str_child)
    {
        if (trans_parent == null || str_child == null)
            return;
        // Only direct children are visited: the one whose name matches is activated and every
        // other child is deactivated, so a name with no match hides them all.
        foreach (Transform t in trans_parent)
        {
            t.gameObject.SetActive(t.name == str_child);
        }
    }

    public static bool SaveTransform(Transform transf, string str_key) 
    {
        if (transf == null || str_key==null)
            return false;
        // Each value gets its own key, built as PROJECT_NAME + str_key + suffix; e.g. key "A"
        // stores local x under "WolfApx". Rotation is saved as local Euler angles, and
        // PlayerPrefs.Save is not called here.
        PlayerPrefs.SetString(PROJECT_NAME + str_key + "n", transf.name);

        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "px", transf.localPosition.x);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "py", transf.localPosition.y);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "pz", transf.localPosition.z);
        
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "rx", transf.localEulerAngles.x);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "ry", transf.localEulerAngles.y);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "rz", transf.localEulerAngles.z);

        return true;
    }
}
