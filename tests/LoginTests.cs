using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    // A player who has already played past the tutorial, with an account.
    static void Veteran(GameServer.Server s)
    {
        s.AddAccount("hero01", "pass01");
    }

    static Game AtWelcome(System.Action<GameServer.Server> setup = null)
    {
        Game g = new Game(setup);
        g.Wait(5);
        return g;
    }

    static void LogIn(Game g, string name, string password)
    {
        g.Click("WelcomePanel/LoginButton");
        g.Host.Type("LoginPanel/InputName", name);
        g.Host.Type("LoginPanel/InputPassword", password);
        g.Click("LoginPanel/LoginButton");
        g.Wait(2);
    }

    [Fact]
    public void ChoosingAServerShowsItOnTheWelcomeScreen()
    {
        using (Game g = AtWelcome())
        {
            g.Click("WelcomePanel/AreaButton");
            g.Wait(1);
            Assert.StartsWith("001区 Local 1", g.Text("SelectAreaPanel/ClipPanel/Areas/Area0/Label"));
            g.Click("SelectAreaPanel/ClipPanel/Areas/Area0");
            g.Wait(1);
            Assert.StartsWith("1 区  [3399FF]Local 1", g.Text("WelcomePanel/AreaButton/Label"));
            Assert.False(g.Has("SelectAreaPanel"));
            Assert.Equal(g.Server.Url + "s1/", TFNetWorkManager.serverIp);
        }
    }

    [Fact]
    public void AGuestCreatesACharacterAndReachesTheMainMenu()
    {
        using (Game g = AtWelcome())
        {
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            string name = g.Host.Find("InputNamePanel/Input").GetComponent<UIInput>().value;
            Assert.NotEmpty(name);
            g.Click("InputNamePanel/LoginGame");
            g.Wait(1);
            g.Click("TipPanel/Panel/Cancel");
            g.Wait(15);
            GameServer.Player p = g.Server.Players.Single();
            Assert.Equal(name, p.NickName);
            Assert.True(g.Has("Main_ui/WindowPanel"));
            Assert.Equal(name, HeroDataManage.GetInstance.playerBasicData.nickName);
            Assert.Equal(2, TFGameManager.instance.lsAllOwnHero.Count);
            Assert.Empty(Engine.Errors);
        }
    }
}
