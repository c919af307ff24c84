using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh: no saved game, the scripts' static fields as a new start
// has them, and the menu open through the example host.
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();

    protected GameTest() { Restart(() => PlayerPrefs.DeleteAll()); }

    // Saves what the setup put in the preferences, then starts the program again.
    protected void Restart(Action setup)
    {
        Engine.Reset();
        setup();
        PlayerPrefs.Save();
        Engine.Reset();
        foreach (var (field, value) in FirstStatics.Value) field.SetValue(null, value is Array a ? a.Clone() : value);
        Engine.Out = output;
        ClearOutput();
        UnityEngine.Random.InitState(7);
        Host.Start();
    }

    // The scripts' static fields as the program's start has them, taken before any test ran.
    static readonly Lazy<List<(FieldInfo, object)>> FirstStatics = new Lazy<List<(FieldInfo, object)>>(() =>
    {
        var fields = new List<(FieldInfo, object)>();
        foreach (Type type in typeof(MainUI).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) fields.Add((f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null)));
        return fields;
    });

    protected string Output { get { return output.ToString(); } }
    protected void ClearOutput() { Assert.DoesNotContain("error in ", Output); output.GetStringBuilder().Clear(); }
    // Runs the host's commands; a script's error fails the test.
    protected void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
        Assert.DoesNotContain("error in ", Output);
    }

    // The first object of that name, or a path "A/B" below it.
    // What one command printed.
    protected string Run1(string command) { ClearOutput(); Run(command); return Output; }

    protected static GameObject Obj(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject go = Host.Find(parts[0], o => true);
        return parts.Length == 1 ? go : go.transform.Find(parts[1]).gameObject;
    }
    protected static string Text(string name) { return Obj(name).GetComponent<UILabel>().text; }
    protected static bool Shown(string name) { return Obj(name).activeInHierarchy; }
    protected static float Slider(string name) { return Obj(name).GetComponent<UISlider>().value; }
    protected static Player Player { get { return Obj("Player").GetComponent<Player>(); } }
    protected static Vector3 Pos(string name) { return Obj(name).transform.position; }

    // Starts a game from the menu (through the loading scene) and stands the player at the
    // origin facing +z with no enemy about.
    protected void Play(params string[] clicks)
    {
        foreach (string click in clicks) Run("click " + click, "wait 0.2");
        Run("wait 2.5");
        Assert.Equal(2, Engine.sceneIndex);
        foreach (Transform enemy in Obj("Enemies").transform) UnityEngine.Object.Destroy(enemy.gameObject);
        Player.transform.position = Vector3.zero;
        Player.transform.rotation = Quaternion.identity;
        Engine.Frame();
    }

    // An enemy of that kind at (x, z) from the origin, facing -z, started.
    protected static Enemy Spawn(int kind, float x, float z)
    {
        Enemies.Instance.CreatOneEnemy(null, new Vector3(x, 0, z), kind);
        Transform last = null;
        foreach (Transform t in Obj("Enemies").transform) last = t;
        last.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Frame();
        return last.GetComponent<Enemy>();
    }
}
