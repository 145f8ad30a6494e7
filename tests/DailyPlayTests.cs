using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyPlayTests
{
    const string Days = "SignIn_ui/CenterElement/";
    static readonly string Month = DateTime.Now.ToString("yyyy-MM"), Today = DateTime.Now.ToString("yyyy-MM-dd");

    // A veteran (past the tutorial, wave 13) at the main menu, with the state the test gives it.
    static Game AtMainMenu(Action<GameServer.Player> setup, Action<GameServer.Server> server = null)
    {
        Game g = new Game(s =>
        {
            GameServer.Player p = s.AddPlayer("s2", "hero01", "pass01", "老玩家");
            p.Num = 13;
            setup(p);
            server?.Invoke(s);
        });
        g.Wait(5);
        LoginTests.LogIn(g, "hero01", "pass01");
        g.Wait(10);
        return g;
    }

    static void Open(Game g, string button)
    {
        g.Click(button);
        g.Wait(1);
    }

    // Clicks a reward dialog's button and waits for the answer.
    static void Confirm(Game g, string button)
    {
        g.Click("SignInDialog/" + button);
        g.Wait(1);
    }

    static int Bag(int propId) { return PropDataManage.GetInstance.GetPropDataByID(PropType.propType, propId)?.propStackCount ?? 0; }

    [Fact]
    public void SigningTodayAndAMissedDayFillsTheTwoDayBox()
    {
        if (DateTime.Now.Day == 1) return;   // the first of a month has no missed day
        int today = DateTime.Now.Day;
        using (Game g = AtMainMenu(p => p.Level = 5))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Open(g, "ButtonSign_0");
            Assert.Equal("签到", g.Text(Days + today + "/SignLabel"));
            g.Click(Days + today);
            Confirm(g, "BtnReceieve");
            Assert.True(g.Has("SignInDialog/BtnSure"));
            Assert.Equal("tick", g.Host.Find(Days + today + "/SignType").GetComponent<UISprite>().spriteName);
            g.Click("SignInDialog/BtnSure");
            g.Click(Days + (today - 1));
            Assert.Equal("免费补签", g.Text("SignInDialog/LabelElement/BottomLeftLabel"));
            Confirm(g, "BtnReceieve");
            Assert.Contains("已签到2/", g.Text("SignIn_ui/BottomElement/Label"));
            Assert.Contains("sign " + Month + " " + (today - 1), p.Claimed);
            g.Click("SignInDialog/BtnSure");
            int gold = p.Gold;
            g.Click("SignIn_ui/BottomElement/101/101");
            Confirm(g, "BtnReceieve");
            Assert.Equal(5000 + 4 * 50, p.Gold - gold);
            Assert.Equal("5200", g.Text("SignInDialog/Text/Gold"));
            Assert.Equal(2, Bag(53));
            Assert.Equal("12", g.Host.Find("SignIn_ui/BottomElement/101/101/Background").GetComponent<UISprite>().spriteName);
            Assert.Empty(Engine.Errors);
        }
    }
}
