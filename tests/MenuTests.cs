/*
 * Checks the start menu, driven by the host's commands. It covers what a saved game shows, the
 * pop-up and its tabs, upgrade prices and limits, volume settings and their saving, kills counted
 * from a game, mode and level choice, and the loading bar. Saved data goes into PlayerPrefs under
 * "Wolf"-prefixed keys inside Restart's setup, so the program reads it as it starts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Writes the meat, HP level and opened-level count that the menu reads at start.
    /// </summary>
    static void Saved(int meat, int hpLevel, int openNum)
    {
        PlayerPrefs.SetInt("Wolftotal_meat_num", meat);
        PlayerPrefs.SetInt("Wolfhp_level", hpLevel);
        PlayerPrefs.SetInt("Wolfopen_num", openNum);
    }

    [Fact]
    public void StartUpShowsTheSavedGame()
    {
        Restart(() =>
        {
            // HP level 2 shows one filled cell. An open count of 3 shows level 2 passed, level 3
            // unpassed, and level 4 locked with its collider off. Kill slot 6 shows as lion kills.
            Saved(300, 2, 3);
            PlayerPrefs.SetInt("Wolfkills_num", 5);
            PlayerPrefs.SetInt("Wolfkill_num_array6", 4);
            PlayerPrefs.SetFloat("Wolfsound_volume", 0.5f);
        });
        Assert.Equal("300", Text("MeatTxt"));
        Assert.Equal("200", Obj("HPUpBtn").transform.Find("Price").GetComponent<UILabel>().text);
        Assert.True(Shown("HPLevelBar/Cell1"));
        Assert.False(Shown("HPLevelBar/Cell2"));
        Assert.Equal("5", Text("TotalKills"));
        Assert.Equal("4", Text("lionKills"));
        Assert.Equal(0.5f, Slider("SoundSlider"));
        Assert.True(Shown("Level2/LevelPass"));
        Assert.True(Shown("Level3/LevelUnPass"));
        Assert.True(Shown("Level4/LevelLock"));
        Assert.False(Obj("Level4").GetComponent<Collider>().enabled);
        // The menu music plays at 1.00 although the saved sound volume is 0.5.
        Assert.Contains("sound menu_music 1.00", Output);
        Assert.Contains("ad: init", Output);
        Assert.Contains("ad: BANNER_AD at BOTTOM_CENTER", Output);
    }

    [Fact]
    public void PopUpOpensSwitchesTabsAndCloses()
    {
        // The pop-up scales to 1 within 0.3 s, the black backdrop blocks the menu buttons, and
        // ReduceBtn takes AddBtn's place.
        Run("click AddBtn", "wait 0.3");
        Assert.Equal(Vector3.one, Obj("pop_ui").transform.localScale);
        Assert.True(Shown("black_bg") && Shown("ReduceBtn") && !Shown("AddBtn"));
        Assert.Contains("click WildPlayBtn: not clickable", Run1("click WildPlayBtn"));
        Run("click KillsBtn");
        Assert.True(Shown("kills") && !Shown("upgrades") && Shown("KillsBtn/On") && !Shown("UpgradesBtn/On"));
        Run("click ReduceBtn", "wait 0.3");
        Assert.Equal(Vector3.zero, Obj("pop_ui").transform.localScale);
        Run("click MoreBtn", "wait 0.3");
        Assert.True(Shown("more_games") && !Shown("kills"));
        Run("click MoreInFoBtn");
        Assert.Contains("ad: more games", Output);
        Assert.Contains("ad: INTERSTITIAL_AD at CUSTOM", Output);
    }


    [Fact]
    public void UpgradeSpendsMeatRaisesTheLevelAndIsKeptWhenTheRunEnds()
    {
        // Host.Main reads commands from standard input until "quit". Buying from level 1 costs
        // 2^(1-1) * 100 = 100 of the 150 meat, leaving 50. The restart then shows whether that was
        // saved.
        Restart(() => Saved(150, 1, 1));
        Engine.Reset();
        Console.SetIn(new StringReader("click AddBtn\nclick HPUpBtn\nquit\n"));
        Host.Main();
        Assert.Contains("sound upgrade", Output);
        Restart(() => { });
        Run("click AddBtn");
        Assert.Equal(2, MainUI.hp_level);
        Assert.Equal("50", Text("MeatTxt"));
        Assert.True(Shown("HPLevelBar/Cell1"));
        Assert.Equal("200", Obj("HPUpBtn").transform.Find("Price").GetComponent<UILabel>().text);
        // 50 meat do not cover the next price of 200 (2^(2-1)*100), nor 100 for power
        Assert.Contains("not clickable", Run1("click HPUpBtn"));
        Assert.Contains("not clickable", Run1("click PowerUpBtn"));
        Assert.Equal(2, MainUI.hp_level);
    }

    [Fact]
    public void UpgradeStopsAtLevelTen()
    {
        // From level 9 the price is 2^(9-1) * 100 = 25600. Level 10 is the top, so the button
        // hides and further clicks are refused.
        Restart(() => Saved(100000, 9, 1));
        Run("click AddBtn", "click HPUpBtn");
        Assert.Equal(10, MainUI.hp_level);
        Assert.Equal(100000 - 25600, MainUI.total_meat_num);
        Assert.False(Shown("HPUpBtn"));
        Assert.Contains("not clickable", Run1("click HPUpBtn"));
        Assert.Equal(10, MainUI.hp_level);
    }

    [Fact]
    public void SettingsSetTheVolumes()
    {
        // The click sound plays at the slid 0.30. MinMusicBtn sets the music slider and the menu
        // music to 0, and MaxSoundBtn sets the sound slider and the click sound to 1.
        Run("click AddBtn", "click SettingBtn", "slide SoundSlider 0.3");
        Assert.Contains("sound click 0.30", Run1("click MinMusicBtn"));
        Assert.Equal(0, Slider("MusicSlider"));
        Assert.Equal(0, Obj("menu_music").GetComponent<AudioSource>().volume);
        Run("click MaxSoundBtn");
        Assert.Equal(1, Slider("SoundSlider"));
        Assert.Equal(1, Obj("click").GetComponent<AudioSource>().volume);
    }

    // The sliders' values were passed to the audio only, so the saved game kept the old ones.
    [Fact]
    public void VolumesAreKeptForTheNextStart()
    {
        Run("click AddBtn", "click SettingBtn", "slide SoundSlider 0.3", "click MinMusicBtn", "key Escape");
        Restart(() => { });
        Assert.Equal(0.3f, Slider("SoundSlider"), 3);
        Assert.Equal(0, Slider("MusicSlider"));
        Assert.Contains("sound click 0.30", Run1("click AddBtn"));
    }

    // The play-on-awake music read a switch that nothing writes.
    [Fact]
    public void AwakeMusicFollowsTheSavedSoundSwitch()
    {
        // With sound off the menu music stays silent. With sound on it plays even though the music
        // switch is 0.
        Restart(() => { PlayerPrefs.SetInt("Wolfis_sound_on", 0); PlayerPrefs.SetInt("Wolfis_music_on", 0); });
        Assert.DoesNotContain("sound menu_music", Output);
        Restart(() => { PlayerPrefs.SetInt("Wolfis_sound_on", 1); PlayerPrefs.SetInt("Wolfis_music_on", 0); });
        Assert.Contains("sound menu_music", Output);
    }

    [Fact]
    public void KillsPanelCountsAKillMadeInTheGame()
    {
        Play("WildPlayBtn");
        // A bear at 1 hp dies to one attack, and back in the menu it counts in both the total and
        // the bear kills.
        Spawn(0, 0, 3).cur_hp = 1;
        Run("click AttackBtn", "click MainBtn");
        Assert.Equal(0, Engine.sceneIndex);
        Assert.Equal("1", Text("TotalKills"));
        Assert.Equal("1", Text("bearKills"));
        Assert.Equal("0", Text("boarKills"));
    }

    [Fact]
    public void ModeChoiceStartsEachModeThroughLoading()
    {
        // Within 0.3 s the adventures panel slides from x 900 to 0 and main_ui moves to -900. On a
        // fresh start Level2 is locked.
        Run("click AdventuresBtn", "wait 0.3");
        Assert.Equal(0, Pos("adventures_ui").x);
        Assert.Equal(-900, Pos("main_ui").x);
        Assert.Contains("not clickable", Run1("click Level2"));
        Run("click BackBtn", "wait 0.3");
        Assert.Equal(900, Pos("adventures_ui").x);
        Assert.Equal(0, Pos("main_ui").x);
        // Choosing a level opens the loading scene (1), and the game scene (2) follows 2.5 s
        // later.
        Run("click Level1");
        Assert.Equal((1, 1), (MainUI.selected_mode, MainUI.selected_level));
        Assert.Equal(1, Engine.sceneIndex);
        Run("wait 2.5");
        Assert.Equal(2, Engine.sceneIndex);
        // Battles mode with Animal3 gives mode 2, level 3 and three elephants.
        Run("click MainBtn", "click BattlesBtn", "wait 0.3", "click Animal3", "wait 2.5");
        Assert.Equal((2, 3), (MainUI.selected_mode, MainUI.selected_level));
        Assert.Equal(3, Obj("Enemies").transform.Cast<Transform>().Count(t => t.name == "elephant"));
        // Wild play sets the mode back to 0 and loads scene 1.
        Run("click MainBtn", "click WildPlayBtn");
        Assert.Equal(0, MainUI.selected_mode);
        Assert.Contains("scene 1 Load", Output);
    }

    [Fact]
    public void LoadingBarRunsToTheEndThenTheGameOpens()
    {
        // After 1 s the loading bar is 0.3-0.7 full. At 2.2 s it is nearly full and the scene has
        // not yet switched; by 2.3 s the game scene is open.
        Run("click WildPlayBtn", "wait 1");
        Assert.Equal(1, Engine.sceneIndex);
        float part = Slider("LoadingSlider");
        Assert.InRange(part, 0.3f, 0.7f);
        Run("wait 1.2");
        Assert.Equal(1, Engine.sceneIndex);
        Assert.InRange(Slider("LoadingSlider"), 0.95f, 1f);
        Run("wait 0.1");
        Assert.Equal(2, Engine.sceneIndex);
    }
}
