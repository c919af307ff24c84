/*
 * Exercises single game components against the GameTest harness: sound and music control, ad and
 * share calls, the frame counter, mesh combining, the two-digit number display, the typed
 * key-value store, the Agent and MyTools helpers, form switching and enemy turning. Most tests
 * either call a component directly and check object state, or start a round with Play and then
 * read the captured Output log, the gui text or scene objects found by name.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>
    /// Finds the scene object by name and returns its AudioSource; the tests rely on each clip's
    /// source sitting on an object named after that clip.
    /// </summary>
    static AudioSource Source(string clip) { return Obj(clip).GetComponent<AudioSource>(); }

    [Fact]
    public void AudioPlayerPlaysStopsPausesDestroysAndSetsVolumes()
    {
        AudioPlayer audio = AudioPlayer.instance;
        // Index 24 maps to the attack source, and playing it both starts that source and writes a
        // log line with the clip name.
        audio.playSound(24);
        Assert.True(Source("attack").isPlaying);
        Assert.Contains("sound attack 1.00", Output);
        audio.stopSound(24);
        Assert.False(Source("attack").isPlaying);
        audio.pauseMusic(0);
        Assert.False(Source("menu_music").isPlaying);
        audio.playMusic(1);
        Assert.True(Source("day_music").isPlaying);
        // Sound and music volumes are kept apart: walk, a sound, takes 0.5 while day_music, a
        // music track, takes 0.25.
        audio.setSoundVolume(0.5f);
        audio.setMusicVolume(0.25f);
        Assert.Equal(0.5f, Source("walk").volume);
        Assert.Equal(0.25f, Source("day_music").volume);
        audio.destroyMusic(1);
        audio.destroySound(24);
        // The wait lets the destroy calls take effect before the objects are looked up again.
        Run("wait 0.1");
        Assert.Null(Obj("day_music"));
        Assert.Null(Obj("attack"));
        // With those sources gone, replaying 24 and calling with out-of-range indices such as 34,
        // -1, 4, 99 and -2 must neither throw nor log anything.
        ClearOutput();
        audio.playSound(24);
        audio.playSound(34);
        audio.playSound(-1);
        audio.playMusic(4);
        audio.stopSound(99);
        audio.pauseMusic(-2);
        Assert.Equal("", Output);
    }

    [Fact]
    public void AgentShowsAdsAndShares()
    {
        // Each call writes one line to Output, so calling ShowPassLevelAD twice logs twice; the
        // joined string ends with an empty entry because every line ends in a newline.
        Agent agent = Agent.Instance();
        ClearOutput();
        agent.ShowBanner();
        agent.CloseBanner();
        agent.ShowPauseAD();
        agent.ShowPassLevelAD();
        agent.ShowPassLevelAD();
        agent.ShowCustom();
        agent.ShowGift();
        agent.Share();
        agent.ShowMore();
        Assert.Equal(string.Join("\n", "ad: BANNER_AD at BOTTOM_CENTER", "ad: close banner", "ad: INTERSTITIAL_AD at PAUSE",
            "ad: INTERSTITIAL_AD at PASS_LEVEL", "ad: INTERSTITIAL_AD at PASS_LEVEL", "ad: INTERSTITIAL_AD at CUSTOM",
            "ad: store page", "ad: share", "ad: more games", ""), Output);
    }

    [Fact]
    public void FpsShowsFramesAndHeap()
    {
        Play("WildPlayBtn");
        Run("wait 1");
        // After one second of play the gui text gives the frame rate with two decimals, then the
        // heap in whole megabytes.
        Assert.Matches(@"^45\.00 / \d+MB$", Engine.guiText.Single());
    }

    [Fact]
    public void CombineChildrenMergesMeshesPerMaterial()
    {
        Play("WildPlayBtn");
        // The source renderers are switched off and Scenery gains one Combined mesh child per
        // material, two here.
        Assert.All(new[] { "Tree1", "Tree2", "Bush" }, n => Assert.False(Obj(n).GetComponent<MeshRenderer>().enabled));
        Mesh[] combined = Obj("Scenery").transform.Cast<Transform>().Where(t => t.name == "Combined mesh")
            .Select(t => t.GetComponent<MeshFilter>().mesh).ToArray();
        Assert.Equal(2, combined.Length);
        // The bark mesh is the one with 8 vertices, two quads of 4; in its triangle list the
        // second quad's indices are the first quad's offset by 4.
        Mesh bark = combined.Single(m => m.vertices.Length == 8);
        Assert.Contains(new Vector3(6, 1, 0), bark.vertices);
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5 }, bark.triangles);
        Assert.Equal("bark", Obj("Scenery").transform.Cast<Transform>().First(t => t.name == "Combined mesh" && t.GetComponent<MeshFilter>().mesh == bark).GetComponent<MeshRenderer>().material.name);
    }

    [Fact]
    public void NumberShowsZeroToNinetyNine()
    {
        var number = new GameObject("Number").AddComponent<Number>();
        // Builds a digit group under the Number object with ten children Num0 to Num9, one of
        // which ShowNum leaves active.
        Transform Digits(string name)
        {
            var t = new GameObject(name).transform;
            t.parent = number.transform;
            for (int i = 0; i < 10; i++) new GameObject("Num" + i).transform.parent = t;
            return t;
        }
        number.left_num = Digits("Left"); number.middle_num = Digits("Middle"); number.right_num = Digits("Right");
        // Reads each group as the name of its single active child, or as "-" when the group itself
        // is inactive.
        string Shown() => string.Join(",", new[] { number.left_num, number.middle_num, number.right_num }
            .Select(t => t.gameObject.activeSelf ? t.Cast<Transform>().Single(d => d.gameObject.activeSelf).name : "-"));
        // A single digit shows only in the middle group; two digits use the left and right groups
        // and hide the middle.
        number.ShowNum(7);
        Assert.Equal("-,Num7,-", Shown());
        number.ShowNum(42);
        Assert.Equal("Num4,-,Num2", Shown());
        // ShowNext moves the shown value up by one, from 42 to 43.
        number.ShowNext();
        Assert.Equal("Num4,-,Num3", Shown());
        // Values are held to 0..99: -5 shows 0 in the middle group and 150 shows 99.
        number.ShowNum(-5);
        Assert.Equal("-,Num0,-", Shown());
        number.ShowNum(150);
        Assert.Equal("Num9,-,Num9", Shown());
    }

    [Fact]
    public void DatabaseKeepsTypedValuesAndDefaults()
    {
        // The default for an unset key lies beyond the int range, so a 32-bit truncation would
        // show here.
        Assert.Equal(-5000000000L, MyTools.DB.GetLong("l", -5000000000L));
        MyTools.DB.SetLong("l", -1234567890123L);
        Assert.Equal(-1234567890123L, MyTools.DB.GetLong("l", 0));
        Assert.True(MyTools.DB.GetBool("b", true));
        MyTools.DB.SetBool("b", false);
        Assert.False(MyTools.DB.GetBool("b", true));
        // One key holds a byte, short, char and int at once, and each reads back unchanged, so
        // values of different types under the same key do not overwrite each other.
        MyTools.DB.SetByte("x", 200);
        MyTools.DB.SetShort("x", -300);
        MyTools.DB.SetChar("x", 'w');
        MyTools.DB.SetInt("x", 7);
        Assert.Equal((byte)200, MyTools.DB.GetByte("x", 0));
        Assert.Equal((short)-300, MyTools.DB.GetShort("x", 0));
        Assert.Equal('w', MyTools.DB.GetChar("x", 'a'));
        Assert.Equal(7, MyTools.DB.GetInt("x", 0));
        Assert.Equal(2.5f, MyTools.DB.GetFloat("f", 2.5f));
        // NowTime must agree with the current Unix time in milliseconds to within five seconds.
        Assert.InRange(MyTools.NowTime() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -5000, 5000);
    }

    [Fact]
    public void AgentHelpers()
    {
        // ParseInt returns the number after the given prefix, and -1 when the prefix is absent or
        // the text is null.
        Assert.Equal(12, Agent.ParseInt("Level12", "Level"));
        Assert.Equal(-1, Agent.ParseInt("Animal3", "Level"));
        Assert.Equal(-1, Agent.ParseInt(null, "Level"));
        // The cases match a bit test: 5 is 101 in binary, so bit 2 is set and bit 1 is not;
        // int.MinValue has only bit 31 set; bit 32 lies outside an int, so even -1 gives false.
        Assert.True(Agent.CheckIntNum(5, 2));
        Assert.False(Agent.CheckIntNum(5, 1));
        Assert.True(Agent.CheckIntNum(int.MinValue, 31));
        Assert.False(Agent.CheckIntNum(-1, 32));
        Transform bar = Obj("HPLevelBar").transform;
        Agent.ShowGameObject(bar, "Cell3");
        Assert.Equal(new[] { "Cell3" }, bar.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Obj("Cell3").transform.localPosition = new Vector3(1, 2, 3);
        Obj("Cell3").transform.localRotation = Quaternion.Euler(0, 90, 0);
        // SaveTransform writes PlayerPrefs keys built from Wolf, the given name and a suffix: n
        // for the object name, pz for position z, ry for rotation y; a null transform returns
        // false.
        Assert.True(Agent.SaveTransform(Obj("Cell3").transform, "cell"));
        Assert.False(Agent.SaveTransform(null, "cell"));
        Assert.Equal("Cell3", PlayerPrefs.GetString("Wolfcelln"));
        Assert.Equal(3, PlayerPrefs.GetFloat("Wolfcellpz"));
        Assert.Equal(90, PlayerPrefs.GetFloat("Wolfcellry"), 3);
    }

    [Fact]
    public void UiShowsAFormAndDebugText()
    {
        Play("WildPlayBtn");
        UI.Debug("hello");
        Assert.Equal("hello", Text("Debug"));
        // Showing a form hides the others; PauseUI sets the time scale to 0 and GameUI sets it
        // back to 1.
        UI.Instance.ShowForm("PauseUI");
        Assert.True(Shown("PauseUI") && !Shown("GameUI") && !Shown("GameOverUI"));
        Assert.Equal(0, Time.timeScale);
        UI.Instance.ShowForm("GameUI");
        Assert.True(Shown("GameUI") && !Shown("PauseUI"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ToolsTellRightAndForward()
    {
        var me = new GameObject("me").transform;
        var other = new GameObject("other").transform;
        // Turned 90 degrees about y, me faces +x and its right side is -z; the forward values 1, 0
        // and -1 fit the cosine of the angle between that facing and the direction to other.
        me.rotation = Quaternion.Euler(0, 90, 0);
        other.position = new Vector3(5, 0, 0);
        Assert.Equal(1, MyTools.AtMyForward(me, other), 3);
        other.position = new Vector3(5, 0, 5);
        Assert.False(MyTools.AtMyRight(me, other));
        other.position = new Vector3(0, 0, -5);
        Assert.True(MyTools.AtMyRight(me, other));
        Assert.Equal(0, MyTools.AtMyForward(me, other), 3);
        other.position = new Vector3(-5, 0, 0);
        Assert.Equal(-1, MyTools.AtMyForward(me, other), 3);
        // A null transform gives -2 from AtMyForward and false from AtMyRight.
        Assert.Equal(-2, MyTools.AtMyForward(null, other));
        Assert.False(MyTools.AtMyRight(me, null));
    }

    // The turn was applied only when it was to the right, so an enemy never turned left.
    [Fact]
    public void FollowingEnemyTurnsLeftToo()
    {
        Play("WildPlayBtn");
        Enemy wolf = Spawn(10, 10, 0);
        // Facing +z, a left turn wraps the yaw below 360, so a value between 300 and 350 after
        // half a second shows a partial left turn.
        wolf.transform.rotation = Quaternion.identity;
        Run("wait 0.5");
        Assert.InRange(wolf.transform.eulerAngles.y, 300, 350);
    }
}
