/*
 * Drives the game through the host's commands (clicks, stick, taps, keys and waits) and checks
 * movement, attacks, camera, enemy behaviour, spawning, health, death and pausing. Play puts the
 * player at the origin facing +z with the scene's enemies cleared. Spawn then places enemies at
 * chosen spots facing -z, so distances and angles in the checks are fixed. Each test reads
 * positions, animation names, UI values and the printed "sound" and "ad:" lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Goes through Obj, so with several objects of one name it is the first one found.
    /// </summary>
    static Animation Anim(string name) { return Obj(name).GetComponent<Animation>(); }

    [Fact]
    public void JoystickMovesTurnsAndTurnsRound()
    {
        Play("WildPlayBtn");
        Run("stick 0 1", "wait 1");
        // One second at full stick carries the player 10 to 13 units along +z from the origin.
        Assert.InRange(Pos("Player").z, 10, 13);
        Assert.Equal("Run", Anim("Player").Playing());
        Assert.Contains("sound run", Output);
        Run("stick 0 0.4", "wait 0.1");
        Assert.Equal("Walk", Anim("Player").Playing());
        Assert.Contains("sound walk", Output);
        // A stick of (1, 0.01) points almost along +x at about 90 degrees, yet after a second the
        // player has only reached 45 to 55, so the turn is expected to be gradual.
        Run("stick 1 0.01", "wait 1");
        Assert.InRange(Player.transform.eulerAngles.y, 45, 55);
        Run("stick 0 -0.9", "wait 1");
        Assert.InRange(Player.transform.eulerAngles.y, 225, 235);
        Run("stick 0 0", "wait 0.1");
        Assert.Equal("Idle", Anim("Player").Playing());
    }

    [Fact]
    public void AttackHurtsEnemiesInFrontAndInRangeOnly()
    {
        Play("WildPlayBtn");
        // Kind 3 starts at 200 hp. One enemy is 3 ahead and one is 3 behind. The third is almost
        // straight ahead at 12, so only range keeps it from being hit.
        Enemy front = Spawn(3, 0, 3), behind = Spawn(3, 0, -3), far = Spawn(3, 0.5f, 12);
        Run("click AttackBtn");
        Assert.Equal(200 - 20, front.cur_hp);
        Assert.Equal(200, behind.cur_hp);
        Assert.Equal(200, far.cur_hp);
        Assert.Contains("sound attack", Output);
        Assert.True(front.aggressive);
        // The Space key attacks as well: a second hit of 20 a second later leaves 160.
        Run("wait 1", "key Space");
        Assert.Equal(200 - 40, front.cur_hp);
    }

    [Fact]
    public void AttackTurnsToTheWeakestEnemy()
    {
        Play("WildPlayBtn");
        // The enemy at (-2, 3) has 50 hp against the other's 200, so the player turns to it.
        // atan2(-2, 3) is about -33.7 degrees, read as 326.3, which lies in 320-330.
        Spawn(3, 2, 3);
        Spawn(3, -2, 3).cur_hp = 50;
        Run("click AttackBtn", "wait 0.5");
        Assert.InRange(Player.transform.eulerAngles.y, 320, 330);
    }

    [Fact]
    public void CameraFollowsAndSwitchesHeight()
    {
        Play("WildPlayBtn");
        Run("click CameraBtn", "wait 4");
        // One switch with the player at the origin puts the camera about 11 up and 10 behind; a
        // second switch brings it down to 2-2.5 high.
        Assert.InRange(Pos("Main Camera").y, 10.5f, 11.01f);
        Assert.InRange(Pos("Main Camera").z, -10.5f, -9.5f);
        Run("click CameraBtn", "wait 4");
        Assert.InRange(Pos("Main Camera").y, 1.99f, 2.5f);
    }

    [Fact]
    public void TapMovesTheMarkerOnlyWhenItHitsTheGround()
    {
        Play("WildPlayBtn");
        // The tap must land the marker on the ground at height 0.2, to the player's right and in
        // front of it.
        Run("wait 3", "tap 700 100", "wait 1");
        Vector3 ball = Pos("Ball");
        Assert.Equal(0.2f, ball.y, 3);
        Assert.True(ball.x > 0);
        Assert.True(MyTools.AtMyForward(Player.transform, Obj("Ball").transform) > 0.99f);
        // This tap must leave the marker exactly where it was.
        Run("tap 480 639", "wait 0.1");
        Assert.Equal(ball, Pos("Ball"));
    }

    [Fact]
    public void BornPointsSpawnOutOfSightAndRefillFreedSlots()
    {
        Run("click WildPlayBtn", "wait 2.5");
        Enemy[] enemies = Obj("Enemies").transform.GetComponentsInChildren(typeof(Enemy)).Cast<Enemy>().ToArray();
        // Wild mode fills nine enemies, each marked on the map with type 2 and each more than 50
        // units from the player.
        Assert.Equal(9, enemies.Length);
        Assert.All(enemies, e => Assert.Equal(2, e.GetComponent<NJGMapItem>().type));
        Assert.All(enemies, e => Assert.True(Vector3.Distance(e.transform.position, Player.transform.position) > 50));
        // Dropping one to y -20 frees its slot; 0.1 s later the count is nine again.
        enemies[0].transform.position = new Vector3(0, -20, 0);
        Run("wait 0.1");
        Assert.Equal(9, Obj("Enemies").transform.Cast<Transform>().Count());
    }

    [Fact]
    public void AdventureMarksItsTargetKind()
    {
        Play("AdventuresBtn", "Level1");
        Run("click ContinueBtn");
        Spawn(7, 10, 10);
        Spawn(8, -10, 10);
        // In adventure level 1 the rabbit (kind 7) gets map type 4, while the rhinoceros (kind 8)
        // keeps the usual type 2.
        Assert.Equal(4, Obj("rabbit").GetComponent<NJGMapItem>().type);
        Assert.Equal(2, Obj("rhinoceros").GetComponent<NJGMapItem>().type);
    }

    [Fact]
    public void AggressiveEnemyFollowsThenAttacks()
    {
        Play("WildPlayBtn");
        Enemy bear = Spawn(0, -15, 10);
        // Facing +z, away from the player, so the bear must still go after the player on its own.
        bear.transform.rotation = Quaternion.identity;
        Run("wait 0.1");
        Assert.Equal("Run", Anim("bear").Playing());
        Assert.Contains("sound bear_agitated", Output);
        Transform bar = Obj("bear/HPBar").transform; // its face turned to the camera, the way the camera looks
        Assert.True(Vector3.Dot(bar.forward, bar.position - Player.main_cam.position) > 0);
        Run("wait 6");
        // Within six seconds the bear closes to under 3 units from the player.
        Assert.InRange(bear.DistanceToPlayer(), 0, 3);
        Assert.Contains("sound enemy_attack", Output);
        Assert.InRange(Player.cur_health_point, 0, 120 - 6 - 4); // 6 s of drain and at least one bite of 5
    }

    [Fact]
    public void FleeingEnemyRunsAndPassiveOneStays()
    {
        Play("WildPlayBtn");
        Enemy fox = Spawn(4, 10, 10), elephant = Spawn(3, -10, 10);
        // The elephant faces +x. After 3 s it is walking and has moved more than 3 units along +x
        // from -10, not towards the player.
        elephant.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run("wait 3");
        // The fox starts about 14.1 units away (the square root of 10² + 10²) and is past 25 after
        // three seconds.
        Assert.True(fox.DistanceToPlayer() > 25);
        Assert.Equal("Walk", Anim("elephant").Playing());
        Assert.True(elephant.transform.position.x > -7);
    }

    [Fact]
    public void DeadEnemyGivesItsMeatOnceAndGoes()
    {
        Play("WildPlayBtn");
        Enemy boar = Spawn(1, 0, 3);
        boar.cur_hp = 10;
        Run("click AttackBtn");
        // The extra damage after death must not pay out again: the meat stays at 30 and the boar
        // count (index 1) at 1.
        boar.AddHp(-50);
        boar.ReceiveHurt(50);
        Assert.Equal("30", Text("Meat"));
        Assert.Equal(30, MainUI.total_meat_num);
        Assert.Equal(1, MainUI.kill_num_array[1]);
        Assert.Contains("sound boar_death", Output);
        Assert.False(Shown("boar/HPBar"));
        Run("wait 4");
        // The dead boar is gone four seconds later.
        Assert.Null(Obj("boar"));
    }

    [Fact]
    public void SensorsSidestepTerrainAndFarEnemiesSleep()
    {
        Play("WildPlayBtn");
        Enemy stag = Spawn(9, 4, 16);
        stag.transform.rotation = Quaternion.Euler(0, 270, 0);
        stag.passive = true;
        Run("wait 0.5");
        Assert.InRange(stag.transform.eulerAngles.y, 180, 250);
        // An enemy spawned 150 units away starts asleep: inactive, with its animation off and its
        // rigidbody sleeping.
        Enemy far = Spawn(5, 0, 150);
        Assert.False(far.is_active);
        Assert.False(far.GetComponent<Animation>().enabled);
        Assert.True(far.GetComponent<Rigidbody>().sleeping);
    }

    [Fact]
    public void AnimalsWander()
    {
        Play("WildPlayBtn");
        Transform[] herd = Obj("Animals").transform.Cast<Transform>().ToArray();
        // The scene's own herd has 4 to 7 animals. After a second each plays something, at least
        // one is not idle, and at least one has moved.
        Assert.InRange(herd.Length, 4, 7);
        Vector3[] before = herd.Select(a => a.position).ToArray();
        Run("wait 1");
        Assert.All(herd, a => Assert.NotNull(a.GetComponent<Animation>().Playing()));
        Assert.Contains(herd, a => a.GetComponent<Animation>().Playing() != "Idle");
        Assert.True(herd.Where((a, i) => a.position != before[i]).Count() > 0);
    }

    [Fact]
    public void HealthDrainsAndDeathShowsTheGameOverTwoSecondsLater()
    {
        Play("WildPlayBtn");
        Run("wait 10");
        // Ten seconds drain 10 of 120 health, so the slider shows (120 - 10) / 120 ≈ 0.917,
        // compared to one decimal.
        Assert.Equal((120f - 10) / 120, Slider("HpBar"), 1);
        // Falling to y -11 kills the player within a second.
        Player.transform.position = new Vector3(0, -11, 0);
        Run("wait 1");
        Assert.True(Player.is_death);
        Assert.Equal("Death", Anim("Player").Playing());
        Assert.False(Shown("EasyJoystick_L"));
        // Death came within the last one-second wait, so the panel is still hidden 1.5 s on and
        // shown 0.5 s after that.
        Run("wait 1.5");
        Assert.False(Shown("game_over"));
        Run("wait 0.5");
        Assert.True(Shown("game_over"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("sound lose", Output);
    }

    [Fact]
    public void TerrainInFrontBouncesThePlayerBack()
    {
        Play("WildPlayBtn");
        // At z 15.2 facing +z the player is pushed back to 13-15; facing -z from the same spot it
        // stays at 15.2.
        Player.transform.position = new Vector3(0, 0, 15.2f);
        Run("wait 0.1");
        Assert.InRange(Pos("Player").z, 13, 15);
        Player.transform.rotation = Quaternion.Euler(0, 180, 0);
        Player.transform.position = new Vector3(0, 0, 15.2f);
        Run("wait 0.1");
        Assert.Equal(15.2f, Pos("Player").z, 3);
    }

    [Fact]
    public void PauseAndResume()
    {
        Play("WildPlayBtn");
        Run("click PauseBtn", "wait 0.3");
        // Pausing stops time, slides PauseUI to y 0 and asks for an interstitial ad. Buttons
        // behind it refuse clicks and health does not drain while paused.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Pos("PauseUI").y);
        Assert.Contains("ad: INTERSTITIAL_AD at PAUSE", Output);
        Assert.Contains("not clickable", Run1("click AttackBtn"));
        float hp = Player.cur_health_point;
        Run("wait 1");
        Assert.Equal(hp, Player.cur_health_point);
        Run("click ResumeBtn", "wait 0.3");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(430, Pos("PauseUI").y);
        Assert.True(Shown("EasyJoystick_L"));
    }

}
