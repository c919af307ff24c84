/*
 * Plays whole rounds through the GameTest harness and checks how each one ends: adventure levels
 * passed or replayed, battle wins, lost panels, the upgrades route back to the menu, weather and
 * sky against their sounds, and saving on quit. Each test starts a mode, drives it with Run
 * commands and waits, then reads panels, MainUI statics, Output lines and PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ResultTests : GameTest
{
    /// <summary>
    /// Spawns an enemy of the given kind with 1 hp, clicks AttackBtn and waits one second, so one
    /// attack is enough to kill it.
    /// </summary>
    void Kill(int kind)
    {
        Spawn(kind, 0, 3).cur_hp = 1;
        Run("click AttackBtn", "wait 1");
    }

    [Fact]
    public void AdventureTargetKillCompletesTheLevelAndOpensTheNext()
    {
        Play("AdventuresBtn", "Level1");
        // Entering a level shows only that level's tips panel and pauses time until ContinueBtn is
        // clicked; 0.3 s later the panel sits at y 430.
        Assert.True(Shown("tips_ui/Level1") && !Shown("tips_ui/Level2"));
        Assert.Equal(0, Time.timeScale);
        Run("click ContinueBtn", "wait 0.3");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(430, Pos("tips_ui").y);
        // Killing kind 1 completes nothing; after killing kind 7 the complete panel appears
        // between 3.8 and 4.3 seconds past Kill's own one-second wait.
        Kill(1);
        Run("wait 5");
        Assert.False(Shown("adventrue_complete"));
        Kill(7);
        Run("wait 3.8");
        Assert.False(Shown("adventrue_complete"));
        Run("wait 0.5");
        Assert.True(Shown("adventrue_complete"));
        Assert.Equal(2, MainUI.open_num);
        Assert.Contains("sound win", Output);
        Assert.Contains("ad: INTERSTITIAL_AD at PASS_LEVEL", Output);
        Run("click NextLevelBtn", "wait 2.5");
        Assert.Equal(2, MainUI.selected_level);
        Assert.True(Shown("tips_ui/Level2"));
    }

    [Fact]
    public void OlderLevelPassedAgainOpensNothingNew()
    {
        // With open_num already 3 in PlayerPrefs, passing level 1 again leaves it at 3.
        Restart(() => PlayerPrefs.SetInt("Wolfopen_num", 3));
        Play("AdventuresBtn", "Level1");
        Run("click ContinueBtn");
        Kill(7);
        Run("wait 5");
        Assert.True(Shown("adventrue_complete"));
        Assert.Equal(3, MainUI.open_num);
    }

    [Fact]
    public void ChallengeIsWonOnTheThirdKill()
    {
        Play("BattlesBtn", "Animal4");
        // Kind 4 enemies come with 1 hp, one spawned here and one in each Kill, and the win panel
        // shows only after the second Kill.
        Spawn(4, 0.5f, 3).cur_hp = 1;
        Kill(4);
        Run("wait 6");
        Assert.False(Shown("you_win"));
        Kill(4);
        Run("wait 5");
        Assert.True(Shown("you_win"));
        // Replay reloads scene index 2, hides the panel and restores a time scale of 1.
        Run("click ReplayBtn");
        Assert.Equal(2, Engine.sceneIndex);
        Assert.False(Shown("you_win"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DeathShowsTheLostPanelOfTheMode()
    {
        Play("AdventuresBtn", "Level1");
        Run("click ContinueBtn");
        // The lost panel that appears 2.1 s after death depends on the mode: adventrue_failed for
        // adventures, you_lost for battles, where the Player is also disabled.
        Player.AddHp(-1000);
        Run("wait 2.1");
        Assert.True(Shown("adventrue_failed"));
        Run("click MainBtn", "click BattlesBtn", "wait 0.3");
        Play("Animal0");
        Player.AddHp(-1000);
        Run("wait 2.1");
        Assert.True(Shown("you_lost"));
        Assert.False(Player.enabled);
    }

    [Fact]
    public void UpgradesButtonOpensTheMenusUpgrades()
    {
        Play("WildPlayBtn");
        Player.AddHp(-1000);
        // UpgradesBtn returns to scene 0 with pop_ui at full scale, the upgrades page shown and
        // do_index 0.
        Run("wait 2.1", "click UpgradesBtn", "wait 0.3");
        Assert.Equal(0, Engine.sceneIndex);
        Assert.Equal(Vector3.one, Obj("pop_ui").transform.localScale);
        Assert.True(Shown("upgrades") && Shown("ReduceBtn"));
        Assert.Equal(0, MainUI.do_index);
    }

    [Fact]
    public void WeatherAndSkyMatchTheirSounds()
    {
        bool rained = false, dry = false, dim = false, bright = false;
        // Eight seeds are tried so that rain, dry weather, night and day each come up at least
        // once; per seed the Sun intensity must be 0.20 or 1.00, and the sounds and the camera's
        // sky must match it.
        for (int seed = 0; seed < 8; seed++)
        {
            // From the second seed on, the previous round is left through MainBtn first, so the
            // seed applies to the new round.
            if (seed > 0) Run("click MainBtn");
            UnityEngine.Random.InitState(seed);
            ClearOutput();
            Run("click WildPlayBtn", "wait 2.5");
            string sounds = Output, sun = Run1("look Sun"), camera = Run1("look Main Camera");
            bool rain = Shown("Rain"), night = sun.Contains("intensity=0.20");
            Assert.True(night || sun.Contains("intensity=1.00"));
            Assert.Equal(rain, sounds.Contains("sound rain_music"));
            Assert.Equal(night, sounds.Contains("sound night_music"));
            Assert.Equal(!night, sounds.Contains("sound day_music"));
            Assert.Contains("\nMain Camera pos=", camera);
            Assert.Equal(night, camera.Contains("sky=dusk_sky") || camera.Contains("sky=night_sky"));
            rained |= rain; dry |= !rain; dim |= night; bright |= !night;
        }
        Assert.True(rained && dry && dim && bright);
    }

    [Fact]
    public void EscapeSavesAndQuits()
    {
        Play("WildPlayBtn");
        Kill(0);
        // Escape logs a quit ad, quits and writes the meat total of 60 to PlayerPrefs.txt, which a
        // restart reads back into MeatTxt.
        Run("key Escape");
        Assert.True(Engine.quit);
        Assert.Contains("ad: quit\nquit", Output);
        Assert.Contains("Wolftotal_meat_num 60", File.ReadAllText("PlayerPrefs.txt"));
        Restart(() => { });
        Assert.Equal("60", Text("MeatTxt"));
        Run("key Home");
        Assert.True(Engine.quit);
    }
}
