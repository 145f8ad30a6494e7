// A game started as the host example starts it, against its own stand-in server and data folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One running game per test. The constructor clears PlayerPrefs, which every instance shares, so
/// two games must never run at the same time. Tests also read shared client singletons and
/// Engine.Errors.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly GameServer.Server Server = new GameServer.Server(Path.Combine(Host.Root, "src", "Assets", "StreamingAssets", "ExternalRes"));
    /// <summary>
    /// A fresh folder for each game, so saved client data never carries over between tests. Dispose
    /// removes it.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "tf-test-" + Guid.NewGuid().ToString("N"));
    public readonly Host Host;

    public Game(Action<GameServer.Server> setup = null)
    {
        Debug.Verbose = false;
        // Clears what an earlier test saved. Restart skips this step, which is what lets a restart
        // keep prefs.
        PlayerPrefs.DeleteAll();
        Host = new Host(Server, Data, DateTime.Now);
        // Setup runs before Start, so accounts and areas already exist when the client first
        // contacts the server.
        setup?.Invoke(Server);
        Host.Start();
    }

    /// <summary>The app starts again on the same device: PlayerPrefs and the server's state stay.</summary>
    public void Restart() { Host.Start(); }

    /// <summary>"老玩家" (hero01, pass01 on area s2), past the tutorial at wave 13 unless the setup says otherwise,
    /// logged in through the login panel at the main menu.</summary>
    public static Game Veteran(Action<GameServer.Player> setup = null, Action<GameServer.Server> server = null)
    {
        Game g = new Game(s =>
        {
            GameServer.Player p = s.AddPlayer("s2", "hero01", "pass01", "老玩家");
            p.Num = 13;
            setup?.Invoke(p);
            server?.Invoke(s);
        });
        g.Wait(5);
        g.LogIn("hero01", "pass01");
        g.Wait(10);
        return g;
    }

    /// <summary>Logs in with that name and password through the welcome screen's login panel.</summary>
    public void LogIn(string name, string password)
    {
        Click("WelcomePanel/LoginButton");
        Type("LoginPanel/InputName", name);
        Type("LoginPanel/InputPassword", password);
        Click("LoginPanel/LoginButton");
        Wait(2);
    }

    public string Show() { return Host.Show(); }
    public void Type(string path, string text) { Host.Type(path, text); }
    public void Wait(float seconds) { Host.Wait(seconds); }
    public void Click(string path) { Host.Click(path); }
    public bool Has(string path) { return Host.Find(path) != null; }
    /// <summary>
    /// The object must exist and carry a UILabel. Check Has first when it may be missing.
    /// </summary>
    public string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

    public void Dispose()
    {
        Server.Dispose();
        // The folder may never have been written, so check before deleting. Deleting is recursive.
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
