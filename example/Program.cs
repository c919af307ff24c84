// The example host: does the engine's part for the game's scripts on the headless stand-in.
// It reads commands from standard input, one a line ('#' starts a comment), runs the frames they
// ask for and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && Execute(line)) { }
        // Unity writes the preferences to disk when the program quits, whatever ends it.
        PlayerPrefs.Save();
    }

    // Registers the scenes and opens the menu (scene 0).
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadFirstScene(0);
        Engine.Frame();
    }

    static IEnumerable<GameObject> All(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject o in All(child.gameObject)) yield return o;
    }

    public static GameObject Find(string name, Func<GameObject, bool> fits)
    {
        return Engine.Roots.SelectMany(All).FirstOrDefault(o => o.name == name && fits(o));
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    // Runs one command; false ends the run.
    public static bool Execute(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "click":
                GameObject button = Find(arg, o => o.activeInHierarchy && o.GetComponent<Collider>() is Collider c && c.enabled);
                if (button == null) { Engine.Out.WriteLine("click " + arg + ": not clickable"); return true; }
                Engine.QueueInput(() =>
                {
                    GameObject root = GameObject.Find("UI Root");
                    root.GetComponent<MainUI>()?.ButtonLogic(button);
                    root.GetComponent<UI>()?.ButtonLogic(button);
                });
                break;
            case "slide":
                UISlider slider = Find(arg, o => o.activeInHierarchy && o.GetComponent<UISlider>() != null)?.GetComponent<UISlider>();
                if (slider == null) { Engine.Out.WriteLine("slide " + arg + ": no slider"); return true; }
                float value = Number(words[2]);
                Engine.QueueInput(() => slider.value = value);
                break;
            case "stick":
                EasyJoystick stick = Find("EasyJoystick_L", o => o.GetComponent<EasyJoystick>() != null)?.GetComponent<EasyJoystick>();
                var axis = new Vector2(Number(words[1]), Number(words[2]));
                if (stick != null) Engine.QueueInput(() => stick.Move(axis));
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "tap":
                Engine.Tap(Number(words[1]), Number(words[2]));
                break;
            case "wait":
                Engine.Run(Number(arg));
                return !Engine.quit;
            case "look":
                Look(arg == null ? null : string.Join(" ", words, 1, words.Length - 1));
                return true;
            case "quit":
                return false;
            default:
                Engine.Out.WriteLine("unknown command: " + words[0]);
                return true;
        }
        Engine.Frame();
        return !Engine.quit;
    }

    // Prints the screen as text: the scene, every active object indented by depth with what it
    // shows, then the text that OnGUI drew.
    public static void Look(string name)
    {
        Engine.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "scene {0} {1} (time scale {2})", Engine.sceneIndex, Engine.sceneName, Time.timeScale));
        IEnumerable<GameObject> roots = name == null ? Engine.Roots : new[] { Find(name, o => o.activeInHierarchy) }.Where(o => o != null);
        foreach (GameObject go in roots.Where(o => o.activeSelf)) Print(go, 0);
        foreach (string text in Engine.guiText) Engine.Out.WriteLine("gui: " + text);
    }

    static void Print(GameObject go, int depth)
    {
        var s = new System.Text.StringBuilder(new string(' ', depth * 2) + go.name);
        Transform t = go.transform;
        if (t.localPosition != Vector3.zero) s.Append(" pos=" + t.localPosition);
        float rotY = (float)Math.Round(t.localEulerAngles.y) % 360;
        if (rotY != 0) s.Append(" rot=" + rotY);
        if (t.localScale != Vector3.one) s.Append(" scale=" + t.localScale);
        foreach (Component c in t.GetComponentsInChildren(typeof(Component)).Where(c => c.gameObject == go))
        {
            if (c is UILabel label) s.Append(" text=\"" + label.text + "\"");
            if (c is UISlider slider) s.Append(string.Format(CultureInfo.InvariantCulture, " value={0:F2}", slider.value));
            if (c is Collider col && !col.enabled) s.Append(" collider=off");
            if (c is Animation anim && anim.Playing() != null) s.Append(" anim=" + anim.Playing());
            if (c is AudioSource src && src.isPlaying) s.Append(string.Format(CultureInfo.InvariantCulture, " playing volume={0:F2}", src.volume));
            if (c is MeshFilter filter && filter.sharedMesh != null) s.Append(" vertices=" + filter.sharedMesh.vertices.Length);
            if (c is Renderer renderer && !renderer.enabled) s.Append(" renderer=off");
            if (c is Light light) s.Append(string.Format(CultureInfo.InvariantCulture, " intensity={0:F2}", light.intensity));
            if (c is Skybox sky && sky.material != null) s.Append(" sky=" + sky.material.name);
            if (c is NJGMapItem item) s.Append(" map=" + item.type);
        }
        Engine.Out.WriteLine(s.ToString());
        foreach (Transform child in t) if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1);
    }
}
