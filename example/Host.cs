// The host example: plays Unity's part for the game and no more. It builds the first scene in
// code, points the game's server setting at the stand-in server, runs the frame loop and reads
// typed commands: show, click PATH, type PATH TEXT, key NAME, tap X Y, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;

public class Host
{
    /// <summary>The folder that holds Game.csproj.</summary>
    public static readonly string Root = FindRoot();
    public readonly GameServer.Server Server;
    public Transform Base { get; private set; }

    static string FindRoot()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
        throw new DirectoryNotFoundException("Game.csproj not found above " + AppContext.BaseDirectory);
    }

    /// <summary>The stand-in server's clock starts at clock and passes with the game's simulated time.</summary>
    public Host(GameServer.Server server, string dataPath, DateTime clock)
    {
        Server = server;
        server.Now = () => clock.AddSeconds(Time.time);
        Application.dataPath = Path.Combine(Root, "src", "Assets");
        Application.persistentDataPath = dataPath;
        UnityEngine.Resources.Root = Path.Combine(Application.dataPath, "Resources");
    }

    /// <summary>Loads the first scene, as the player starts the app.</summary>
    public void Start()
    {
        Engine.Reset();
        ResetStatics(typeof(TFGameManager).Assembly);
        TFNetWorkManager.rootUrl = Server.Url + "tongji/";

        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.layer = LayerMask.NameToLayer("UI");
        uiRoot.AddComponent<UIRoot>();
        uiRoot.transform.localScale = Vector3.one * (2f / Screen.height);   // NGUI's root: the screen's height is two world units
        GameObject camera = Child(uiRoot, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        GameObject game = Child(camera, "Game");
        GameObject element = Child(game, "ElementRoot");
        Child(element, "MapTexture").AddComponent<UITexture>();
        Child(element, "MonsterParent");
        Child(element, "TowerParent");
        Child(game, "WaveGuide");
        GameObject ui = Child(camera, "UI");
        Engine.Close(ui);
        Base = camera.transform;

        GameObject managers = new GameObject("GameManager");
        managers.SetActive(false);
        TFGameManager gm = managers.AddComponent<TFGameManager>();
        gm.ElementRoot = element.transform;
        gm.UIRoot = ui.transform;
        managers.AddComponent<TFNetWorkManager>();
        managers.AddComponent<TFLoadAssets>();
        TFLoadDataManage data = managers.AddComponent<TFLoadDataManage>();
        data.audioComp = managers.AddComponent<AudioSource>();
        foreach (string clip in new[] { "BGAudio", "FightAudio", "PKAudio" })
            typeof(TFLoadDataManage).GetField(clip, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, new AudioClip { name = clip });
        managers.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.layer = parent.layer;
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A new start of the app: the game's static state goes back to its first values.</summary>
    static void ResetStatics(Assembly game)
    {
        foreach (Type t in game.GetTypes())
        {
            if (t.Namespace == "UnityEngine" || t.Namespace == "LitJson" || t.ContainsGenericParameters) continue;
            FieldInfo[] fields = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsLiteral).ToArray();
            if (fields.Length == 0 || fields.Any(f => f.IsInitOnly)) continue;
            foreach (FieldInfo f in fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null) continue;
            // The runtime runs a static constructor once: a small method calls it again.
            DynamicMethod rerun = new DynamicMethod("Rerun" + t.Name, null, System.Type.EmptyTypes, t.Module, true);
            ILGenerator il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)rerun.CreateDelegate(typeof(Action)))();
        }
    }

    public void Wait(float seconds) { Engine.Run(seconds); }

    /// <summary>The active UI tree: each object's path, with its label, input, sprite and toggle.</summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform t in Base.Cast<Transform>()) Describe(t, "", sb);
        return sb.ToString();
    }

    void Describe(Transform t, string parent, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        string path = parent + t.name;
        List<string> parts = new List<string>();
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            if (c is UILabel l && l.text.Length > 0) parts.Add("\"" + l.text.Replace("\n", "\\n") + "\"");
            else if (c is UIInput i) parts.Add("input=\"" + i.value + "\"");
            else if (c is UISprite s && s.spriteName.Length > 0) parts.Add("sprite=" + s.spriteName);
            else if (c is UIToggle g) parts.Add(g.value ? "[x]" : "[ ]");
            else if (c is UIButton b && !b.isEnabled) parts.Add("(disabled)");
            else if (c is UIPanel p && p.alpha == 0) parts.Add("(alpha 0)");
        }
        if (Clickable(t.gameObject)) parts.Insert(0, "*");
        sb.Append(path);
        if (parts.Count > 0) sb.Append("  ").Append(string.Join(" ", parts));
        sb.Append('\n');
        foreach (Transform c in t.Cast<Transform>()) Describe(c, path + "/", sb);
    }

    static bool Clickable(GameObject go)
    {
        return go.GetComponents<MonoBehaviour>().Any(m => Messages.Method(m.GetType(), "OnClick", 0) != null || Messages.Method(m.GetType(), "OnPress", 1) != null);
    }

    /// <summary>The active object at a path as show prints it, or the one active object whose path ends with it.</summary>
    public GameObject Find(string path)
    {
        List<GameObject> all = new List<GameObject>();
        Collect(Base, "", path, all);
        return all.Count == 1 ? all[0] : all.FirstOrDefault(g => PathOf(g) == path);
    }

    void Collect(Transform t, string parent, string path, List<GameObject> found)
    {
        foreach (Transform c in t.Cast<Transform>())
        {
            if (!c.gameObject.activeSelf) continue;
            string p = parent + c.name;
            if (p == path || p.EndsWith("/" + path)) found.Add(c.gameObject);
            Collect(c, p + "/", path, found);
        }
    }

    string PathOf(GameObject go)
    {
        string p = go.name;
        for (Transform t = go.transform.parent; t != null && t != Base; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    /// <summary>A touch on the object: NGUI sends OnPress(true), OnPress(false) and OnClick to its components; what they destroy goes at the end of that frame.</summary>
    public void Click(string path)
    {
        GameObject go = Need(path);
        Collider c = go.GetComponents<Collider>().FirstOrDefault();
        if (c != null && !c.enabled) throw new InvalidOperationException(path + " does not take touches");
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
        Engine.Flush();
        Engine.Frame();
    }

    /// <summary>Typing into an input field.</summary>
    public void Type(string path, string text)
    {
        Need(path).GetComponent<UIInput>().value = text;
        Engine.Frame();
    }

    public void Key(string name)
    {
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name));
        Engine.Frame();
    }

    GameObject Need(string path)
    {
        GameObject go = Find(path);
        if (go == null) throw new ArgumentException("no active object at " + path);
        return go;
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "show": return Show();
            case "click": Click(arg); return "";
            case "key": Key(arg); return "";
            case "tap":
                float[] xy = arg.Split(' ').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Input.Tap(new Vector3(xy[0] + Screen.width / 2f, xy[1] + Screen.height / 2f, 0));   // X Y on the UI, 0 0 the centre
                Engine.Frame();
                return "";
            case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "type":
                int space = arg.IndexOf(' ');
                Type(space < 0 ? arg : arg.Substring(0, space), space < 0 ? "" : arg.Substring(space + 1));
                return "";
            case "": return "";
            default: throw new ArgumentException("commands: show, click PATH, type PATH TEXT, key NAME, tap X Y, wait SECONDS, quit");
        }
    }
}
