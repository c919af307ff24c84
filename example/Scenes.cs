// The engine's part of loading a scene: builds, in code, the objects that the scripts look up by
// name or hold in their public fields. Art is a blank placeholder (blank clips, materials and
// one-quad meshes).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Scenes
{
    public static readonly string[] Kinds = { "bear", "boar", "dog", "elephant", "fox", "hippopotamus", "lion", "rabbit", "rhinoceros", "stag", "wolf", "zebra" };

    public static void Register()
    {
        Engine.RegisterScene(0, "Menu", BuildMenu);
        Engine.RegisterScene(1, "Load", BuildLoad);
        Engine.RegisterScene(2, "Game", BuildGame);
    }

    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Button(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<BoxCollider>();
        return go;
    }

    static UILabel Label(string name, GameObject parent) { return Obj(name, parent).AddComponent<UILabel>(); }

    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    static Animation Anim(GameObject go, params string[] onceClips)
    {
        var anim = go.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle", "Walk", "Run", "Attack", "Hurt", "Death", "Circle" })
        {
            bool once = Array.IndexOf(onceClips, clip) >= 0;
            anim.AddClip(new AnimationClip { name = clip, length = once ? 1 : 2, wrapMode = once ? WrapMode.Once : WrapMode.Loop }, clip);
        }
        return anim;
    }

    static AudioPlayer.AudioSet Clip(string name, float seconds, bool loop = false, bool playOnAwake = false)
    {
        return new AudioPlayer.AudioSet { clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false), loop = loop, playOnAwake = playOnAwake };
    }

    // "Agent" with the AudioPlayer: sounds 0-23 the kinds' agitated and death cries, then the
    // game's sounds; musics menu, day, night and rain.
    static void BuildAgent(bool menuMusicOnAwake)
    {
        GameObject agent = Obj("Agent", null);
        agent.AddComponent<Agent>();
        var player = agent.AddComponent<AudioPlayer>();
        player.sounds = new List<AudioPlayer.AudioSet>();
        foreach (string kind in Kinds)
        {
            player.sounds.Add(Clip(kind + "_agitated", 1));
            player.sounds.Add(Clip(kind + "_death", 1));
        }
        foreach (string name in new[] { "attack", "hurt", "death", "walk", "run", "enemy_attack", "click", "lose", "upgrade", "win" })
            player.sounds.Add(Clip(name, 1, name == "walk" || name == "run"));
        player.musics = new List<AudioPlayer.AudioSet> { Clip("menu_music", 60, true, menuMusicOnAwake), Clip("day_music", 60, true), Clip("night_music", 60, true), Clip("rain_music", 60, true) };
    }

    static void BuildMenu()
    {
        BuildAgent(true);
        GameObject root = Obj("UI Root", null);
        var ui = root.AddComponent<MainUI>();
        ui.main_ui = Obj("main_ui", root);
        ui.wild_play_btn = Button("WildPlayBtn", ui.main_ui);
        ui.adventures_btn = Button("AdventuresBtn", ui.main_ui);
        ui.battles_btn = Button("BattlesBtn", ui.main_ui);
        ui.more_btn = Button("MoreBtn", ui.main_ui);
        ui.add_btn = Button("AddBtn", ui.main_ui);
        ui.reduce_btn = Hidden(Button("ReduceBtn", ui.main_ui));
        ui.black_bg = Hidden(Obj("black_bg", root));

        ui.pop_ui = Obj("pop_ui", root);
        GameObject[] tabs = new GameObject[4];
        string[] tabNames = { "UpgradesBtn", "KillsBtn", "SettingBtn", "MoreGameBtn" };
        for (int i = 0; i < 4; i++)
        {
            tabs[i] = Button(tabNames[i], ui.pop_ui);
            Obj("On", tabs[i]).SetActive(i == 0);
            Obj("Off", tabs[i]).SetActive(i != 0);
        }
        tabs[0].GetComponent<Collider>().enabled = false;
        ui.upgrades_btn = tabs[0]; ui.kills_btn = tabs[1]; ui.setting_btn = tabs[2]; ui.more_game_btn = tabs[3];

        ui.up_grades = Obj("upgrades", ui.pop_ui);
        Transform[] bars = new Transform[3];
        UILabel[] prices = new UILabel[3];
        string[] bar = { "HP", "Power", "Speed" };
        for (int i = 0; i < 3; i++)
        {
            bars[i] = Obj(bar[i] + "LevelBar", ui.up_grades).transform;
            for (int c = 0; c < 10; c++) Obj("Cell" + c, bars[i].gameObject);
            prices[i] = Label("Price", Button(bar[i] + "UpBtn", ui.up_grades));
        }
        ui.hp_level_bar = bars[0]; ui.power_level_bar = bars[1]; ui.speed_level_bar = bars[2];
        ui.hp_up_txt = prices[0]; ui.power_up_txt = prices[1]; ui.speed_up_txt = prices[2];
        ui.total_meat_txt = Label("MeatTxt", ui.up_grades);
        ui.total_meat_txt1 = Label("MeatTxt1", ui.up_grades);

        ui.kills = Hidden(Obj("kills", ui.pop_ui));
        ui.total_kill_txt = Label("TotalKills", ui.kills);
        UILabel[] kills = new UILabel[12];
        for (int i = 0; i < 12; i++) kills[i] = Label(Kinds[i] + "Kills", ui.kills);
        ui.bear_kill_txt = kills[0]; ui.boar_kill_txt = kills[1]; ui.dog_kill_txt = kills[2]; ui.elephant_kill_txt = kills[3];
        ui.fox_kill_txt = kills[4]; ui.hippopotamus_kill_txt = kills[5]; ui.lion_kill_txt = kills[6]; ui.rabbit_kill_txt = kills[7];
        ui.rhinoceros_kill_txt = kills[8]; ui.stag_kill_txt = kills[9]; ui.wolf_kill_txt = kills[10]; ui.zebra_kill_txt = kills[11];

        ui.settings = Hidden(Obj("settings", ui.pop_ui));
        ui.sound_slider = Obj("SoundSlider", ui.settings).AddComponent<UISlider>();
        ui.sound_slider.onChange.Add(ui.OnSoundVolumeChange);
        ui.music_slider = Obj("MusicSlider", ui.settings).AddComponent<UISlider>();
        ui.music_slider.onChange.Add(ui.OnMusicVolumeChange);
        foreach (string name in new[] { "MinSoundBtn", "MaxSoundBtn", "MinMusicBtn", "MaxMusicBtn" }) Button(name, ui.settings);

        ui.more_games = Hidden(Obj("more_games", ui.pop_ui));
        Button("MoreInFoBtn", ui.more_games);
        ui.pop_ui.transform.localScale = Vector3.zero;

        ui.adventures_ui = Obj("adventures_ui", root, 900);
        for (int i = 1; i <= 12; i++)
        {
            GameObject level = Button("Level" + i, ui.adventures_ui);
            Obj("LevelLock", level); Obj("LevelPass", level); Obj("LevelUnPass", level);
        }
        Button("BackBtn", ui.adventures_ui);
        ui.battles_ui = Obj("battles_ui", root, 900);
        for (int i = 0; i < 12; i++) Button("Animal" + i, ui.battles_ui);
        Button("BtnBack1", ui.battles_ui);
        SetLayer(root, 2);
    }

    static void BuildLoad()
    {
        GameObject root = Obj("UI Root", null);
        var loading = root.AddComponent<Loading>();
        loading.slider = Obj("LoadingSlider", root).transform;
        loading.slider.gameObject.AddComponent<UISlider>().value = 0;
        SetLayer(root, 2);
    }

    static void Sensor(string name, GameObject parent, float x, float y, float z, Type script)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent(script);
    }

    // visionRange, attackRange, moveSpeed, turnSpeed, attackPower, maxHealthPoint, meatPoint;
    // A aggressive, P passive, F flees.
    static readonly string[] EnemyStats =
    {
        "40 3 6 60 5 60 60 A", "20 3 7 80 6 60 30 A", "20 2.5 8 90 4 40 20 A", "20 4 4 40 10 200 100 P",
        "25 2 8 90 0 40 20 F", "15 4 4 40 9 160 80 P", "45 3 9 90 9 120 70 A", "25 1 9 120 0 20 10 F",
        "20 4 6 50 10 180 90 P", "25 2 8 80 0 60 30 F", "40 2.5 8 90 5 60 40 A", "25 2 8 80 0 60 30 F",
    };

    static GameObject EnemyPrefab(int index)
    {
        GameObject go = Obj(Kinds[index], null);
        var enemy = go.AddComponent<Enemy>();
        float[] s = Array.ConvertAll(EnemyStats[index].Split(' ')[..7], v => float.Parse(v, CultureInfo.InvariantCulture));
        enemy.visionRange = s[0]; enemy.attackRange = s[1]; enemy.moveSpeed = s[2]; enemy.turnSpeed = s[3];
        enemy.attackPower = (int)s[4]; enemy.maxHealthPoint = (int)s[5]; enemy.meatPoint = (int)s[6];
        enemy.aggressive = EnemyStats[index].EndsWith("A");
        enemy.passive = EnemyStats[index].EndsWith("P");
        go.layer = 10;
        Anim(go, "Attack", "Hurt", "Death");
        go.AddComponent<Rigidbody>();
        go.AddComponent<NJGMapItem>();
        Obj("HPBar", go, 0, 2.5f).AddComponent<UISlider>();
        GameObject sensors = Obj("Sensors", go);
        Sensor("Point1", sensors, 0, 1, 2, typeof(CheckPoint));
        Sensor("Point2", sensors, -1.5f, 1, 1.5f, typeof(CheckPoint));
        Sensor("Point3", sensors, 1.5f, 1, 1.5f, typeof(CheckPoint));
        return go;
    }

    static Mesh Quad()
    {
        return new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } };
    }

    static void BuildGame()
    {
        BuildAgent(false);
        GameObject playerObj = Obj("Player", null);
        var player = playerObj.AddComponent<Player>();
        Anim(playerObj, "Attack", "Hurt", "Death");
        player.walkAnimationSpeed = new Vector2(1, 2);
        player.runAnimationSpeed = new Vector2(1, 1);
        Sensor("Front", playerObj, 0, 1, 1.5f, typeof(CheckResile));

        GameObject cam = Obj("Main Camera", null, 0, 5, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().farClipPlane = 50;
        cam.AddComponent<SmoothFollow>().target = playerObj.transform;
        var sky = cam.AddComponent<Skybox>();

        GameObject enemiesObj = Obj("Enemies", null);
        var enemies = enemiesObj.AddComponent<Enemies>();
        for (int i = 0; i < 12; i++) enemies.enemies_array[i] = EnemyPrefab(i);
        foreach (GameObject prefab in enemies.enemies_array) Engine.MakePrefab(prefab);
        float[][] points = { new float[] { 70, 0, 0 }, new float[] { -60, 0, 50 }, new float[] { 0, 0, -80 } };
        for (int p = 0; p < points.Length; p++)
        {
            var born = Obj("BornPoint" + p, null, points[p][0], points[p][1], points[p][2]).AddComponent<BornPoint>();
            for (int i = p; i < 12; i += 3) born.enemiesRate[i] = 10;
            born.range = 10;
            born.maxCount = 3;
        }

        GameObject animalsObj = Obj("Animals", null, 20, 0, 20);
        var animals = animalsObj.AddComponent<Animals>();
        animals.animals_array = new GameObject[3];
        string[] herd = { "sheep", "goat", "horse" };
        for (int i = 0; i < 3; i++)
        {
            GameObject animal = Obj(herd[i], null);
            animal.AddComponent<Animal>();
            Anim(animal);
            animals.animals_array[i] = animal;
            Engine.MakePrefab(animal);
        }

        GameObject ground = Obj("Ground", null, 0, -0.5f, 0);
        ground.transform.localScale = new Vector3(600, 1, 600);
        ground.AddComponent<BoxCollider>();
        GameObject rock = Obj("Rock", null, 0, 1, 20);
        rock.transform.localScale = new Vector3(6, 2, 6);
        rock.AddComponent<BoxCollider>();
        ground.layer = rock.layer = 9;

        var point = Obj("ScreenPoint", null).AddComponent<ScreenPoint>();
        point.player = playerObj.transform;
        point.ball = Obj("Ball", null, 0, -20, 0).transform;
        Obj("FPS", null).AddComponent<FPS>();

        GameObject scenery = Obj("Scenery", null, -20, 0, 10);
        scenery.AddComponent<CombineChildren>();
        Material bark = new Material("bark"), leaf = new Material("leaf");
        foreach (var (name, x, material) in new[] { ("Tree1", 0f, bark), ("Tree2", 5f, bark), ("Bush", 10f, leaf) })
        {
            GameObject part = Obj(name, scenery, x);
            part.AddComponent<MeshFilter>().sharedMesh = Quad();
            part.AddComponent<MeshRenderer>().material = material;
        }

        GameObject touch = Obj("EasyTouch", null);
        touch.AddComponent<Joystick>();
        Obj("EasyJoystick_L", touch).AddComponent<EasyJoystick>();

        GameObject rain = Hidden(Obj("Rain", null));
        var sun = Obj("Sun", null, 0, 50).AddComponent<Light>();

        GameObject root = Obj("UI Root", null);
        var ui = root.AddComponent<UI>();
        ui.player = player;
        ui.game_ui = Obj("GameUI", root);
        ui.attack_btn = Button("AttackBtn", ui.game_ui);
        ui.camera_btn = Button("CameraBtn", ui.game_ui);
        ui.pause_btn = Button("PauseBtn", ui.game_ui);
        ui.hp_bar = Obj("HpBar", ui.game_ui).AddComponent<UISlider>();
        ui.meat_txt = Label("Meat", ui.game_ui);
        ui.debug_txt = Label("Debug", ui.game_ui);
        ui.black_bg = Hidden(Obj("black_bg", root));
        ui.pause_ui = Obj("PauseUI", root, 0, 430);
        Button("ResumeBtn", ui.pause_ui);
        Button("MainBtn", ui.pause_ui);
        ui.tips_ui = Hidden(Obj("tips_ui", root, 0, 430));
        for (int i = 1; i <= 12; i++) Label("Level" + i, ui.tips_ui).text = "Hunt the " + Kinds[MainUI.level_data_array[i - 1]];
        Button("ContinueBtn", ui.tips_ui);
        ui.game_over_ui = Obj("GameOverUI", root, 0, 430);
        GameObject Result(string name, params string[] buttons)
        {
            GameObject panel = Hidden(Obj(name, ui.game_over_ui));
            foreach (string b in buttons) Button(b, panel);
            return panel;
        }
        ui.game_over = Result("game_over", "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.adventrue_complete = Result("adventrue_complete", "MainBtn", "NextLevelBtn", "UpgradesBtn");
        ui.adventrue_failed = Result("adventrue_failed", "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.you_win = Result("you_win", "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.you_lost = Result("you_lost", "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.easy_joystick_l = touch.transform.Find("EasyJoystick_L").gameObject;
        ui.rain = rain;
        ui.sunlight = sun;
        ui.sky = sky;
        ui.sky_boxes = new[] { new Material("dusk_sky"), new Material("night_sky"), new Material("day_sky"), new Material("noon_sky") };
        SetLayer(root, 2);
    }
}
