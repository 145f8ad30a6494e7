/*
 * Starts the client from scratch against the fake server, each test first changing the server
 * through the Game constructor's setup action. Each test checks which screen start-up reaches: the
 * welcome screen, a resource-update prompt, a forced app update, a network retry or a maintenance
 * refusal. The waits give start-up's requests time to finish before a screen is read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheWelcomeScreenWithTheServerName()
    {
        using (Game g = new Game())
        {
            // Ten seconds covers start-up up to the welcome screen, which shows the area's name
            // and the app version.
            g.Wait(10);
            Assert.Contains("Local 2", g.Text("WelcomePanel/AreaButton/Label"));
            Assert.Equal("V:1.0.0", g.Text("WelcomePanel/VersionLabel"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ANewerResourceIsDownloadedAfterThePlayerConfirms()
    {
        // Publish puts a newer copy of one asset bundle on the server, so the version check finds
        // one resource to fetch and holds the welcome screen back until Sure is clicked.
        using (Game g = new Game(s => s.Publish("Document/Name.assetbundle")))
        {
            g.Wait(5);
            Assert.StartsWith("本次需要更新1个资源", g.Text("TipPanel/Panel/Label2"));
            Assert.False(g.Has("WelcomePanel"));
            g.Click("TipPanel/Panel/Sure");
            g.Wait(5);
            string local = Path.Combine(g.Data, "ExternalRes");
            Assert.True(File.Exists(Path.Combine(local, "Document", "Name.assetbundle")));
            // The bundle lands under the data folder's ExternalRes, and the local Version.txt gets
            // a line for it with version 2.
            Assert.Contains("Document/Name.assetbundle|2|", File.ReadAllText(Path.Combine(local, "Version.txt")));
            Assert.True(g.Has("WelcomePanel/StartButton"));
        }
    }

    [Fact]
    public void ARetiredAppVersionShowsTheUpdatePromptInsteadOfTheWelcomeScreen()
    {
        using (Game g = new Game(s => s.RetireVersion("1.0.0")))
        {
            g.Wait(5);
            Assert.StartsWith("你的版本比较旧", g.Text("TipPanel/Panel/Label2"));
            Assert.False(g.Has("WelcomePanel"));
            g.Click("TipPanel/Panel/Sure");
            // Confirming opens the server's download address for the client package and quits the
            // app.
            Assert.Equal(g.Server.Url + "download/client.apk", Application.OpenedUrls.Last());
            Assert.True(Application.IsQuitting);
        }
    }

    [Fact]
    public void AnUnreachableServerShowsTheRetryTipAndRetries()
    {
        // Disposing the server makes it unreachable; after Sure the retry fails the same way, so
        // the tip returns and the welcome screen never shows.
        using (Game g = new Game(s => s.Dispose()))
        {
            g.Wait(3);
            Assert.StartsWith("网络不给力", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            g.Wait(3);
            Assert.True(g.Has("TipPanel"));
            Assert.False(g.Has("WelcomePanel"));
        }
    }

    [Fact]
    public void AServerUnderMaintenanceRefusesTheLogin()
    {
        // Areas[1] gets status "3" and a note; the start button then shows that note, and no login
        // request reaches the server.
        using (Game g = new Game(s => { s.Areas[1].Status = "3"; s.Areas[1].Note = "服务器维护中"; }))
        {
            g.Wait(5);
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            Assert.Equal("服务器维护中", g.Text("TipPanel/Panel/Label2"));
            Assert.DoesNotContain(g.Server.Received, r => r.Module == "login");
        }
    }
}
