/*
 * Drives the game client from the welcome screen through server choice, guest and account login,
 * registration, session expiry and quitting, each test in its own Game that is disposed at the end
 * of its using block. AtWelcome builds that Game, optionally with a setup callback for the server
 * such as Veteran, and lets it run for 5 before the test starts clicking. Tests act only through
 * UI paths, key presses and waits, then check visible text, the server's players and received
 * requests, and client singletons such as HeroDataManage and TFNetWorkManager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    // A player with an account who has played past the tutorial (wave 13).
    static void Veteran(GameServer.Server s)
    {
        // Num 13 is what the chapter intro later shows as the wave in
        // AnAccountLogsInAndReadsTheAnnouncementThenTheChapterIntro.
        s.AddPlayer("s2", "hero01", "pass01", "老玩家").Num = 13;
    }

    /// <summary>
    /// Passes setup, which may be null, to the Game constructor and waits 5 so the welcome screen
    /// is up before any click; it is internal so other test classes can start the same way.
    /// </summary>
    internal static Game AtWelcome(System.Action<GameServer.Server> setup = null)
    {
        Game g = new Game(setup);
        g.Wait(5);
        return g;
    }

    [Fact]
    public void ChoosingAServerShowsItOnTheWelcomeScreen()
    {
        using (Game g = AtWelcome())
        {
            g.Click("WelcomePanel/AreaButton");
            g.Wait(1);
            // Labels pad the area id to three digits before the name, so area 1 reads 001 followed
            // by Local 1.
            Assert.StartsWith("001区 Local 1", g.Text("SelectAreaPanel/ClipPanel/Areas/Area0/Label"));
            g.Click("SelectAreaPanel/ClipPanel/Areas/Area0");
            g.Wait(1);
            // The chosen area replaces the welcome button label, closes the list and sets
            // TFNetWorkManager.serverIp to the server URL plus the area path, s1/.
            Assert.StartsWith("1 区  [3399FF]Local 1", g.Text("WelcomePanel/AreaButton/Label"));
            Assert.False(g.Has("SelectAreaPanel"));
            Assert.Equal(g.Server.Url + "s1/", TFNetWorkManager.serverIp);
        }
    }

    [Fact]
    public void ChoosingAnotherGroupOfTenShowsItsServers()
    {
        // Adds areas 3 to 12, so Local 11 falls in the second group; its row is still named
        // Area10, because row indexes carry on across groups instead of restarting at zero.
        using (Game g = AtWelcome(s => { for (int i = 3; i <= 12; i++) s.Areas.Add(new GameServer.Area { Id = i, Name = "Local " + i, Path = "s" + i }); }))
        {
            g.Click("WelcomePanel/AreaButton");
            g.Wait(1);
            g.Click("SelectAreaPanel/Groups/AreaGroup1");
            g.Wait(1);
            Assert.StartsWith("011区 Local 11", g.Text("SelectAreaPanel/ClipPanel/Areas/Area10/Label"));
            g.Click("SelectAreaPanel/Groups/AreaGroup0");
            g.Wait(1);
            Assert.StartsWith("001区 Local 1", g.Text("SelectAreaPanel/ClipPanel/Areas/Area0/Label"));
        }
    }

    [Fact]
    public void AGuestCreatesACharacterAndReachesTheMainMenu()
    {
        using (Game g = AtWelcome())
        {
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            // The name panel opens with a non-empty name already filled in, and the test keeps it
            // so it can match it against the server later.
            string name = g.Host.Find("InputNamePanel/Input").GetComponent<UIInput>().value;
            Assert.NotEmpty(name);
            g.Click("InputNamePanel/LoginGame");
            g.Wait(1);
            // The guest path shows a prompt after LoginGame; dismissing it with Cancel still leads
            // on to the main menu.
            g.Click("TipPanel/Panel/Cancel");
            g.Wait(15);
            // Single fails unless exactly one player was created, and its nickname must be the
            // prefilled one; the new character owns two heroes.
            GameServer.Player p = g.Server.Players.Single();
            Assert.Equal(name, p.NickName);
            Assert.True(g.Has("Main_ui/WindowPanel"));
            Assert.Equal(name, HeroDataManage.GetInstance.playerBasicData.nickName);
            Assert.Equal(2, TFGameManager.instance.lsAllOwnHero.Count);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AnAccountLogsInAndReadsTheAnnouncementThenTheChapterIntro()
    {
        using (Game g = AtWelcome(Veteran))
        {
            g.LogIn("hero01", "pass01");
            g.Wait(10);
            Assert.Equal("老玩家", HeroDataManage.GetInstance.playerBasicData.nickName);
            Assert.Equal("\n\n欢迎来到魔导士守塔！", g.Text("NoticePanel/AnchorTop/Panel/ClipPanel/Content"));
            // Choosing the second notice swaps the content at once, with no wait.
            g.Click("NoticePanel/AnchorTop/Panel/Grid/notice1");
            Assert.Equal("\n\n每日登录即可领取奖励", g.Text("NoticePanel/AnchorTop/Panel/ClipPanel/Content"));
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            Assert.False(g.Has("NoticePanel"));
            // Closing the notices shows the chapter intro at wave 13, the Num set by Veteran, and
            // the account login is stored in PlayerPrefs as 1.
            Assert.Equal("第13关", g.Text("LevelAnimationPanel/Wave"));
            Assert.Equal(1, PlayerPrefs.GetInt("isUseAccountLogin"));
        }
    }

    [Fact]
    public void TheMenusLevelAndCurrenciesShowThePlayerAndEachCurrencysTip()
    {
        using (Game g = AtWelcome(Veteran))
        {
            g.LogIn("hero01", "pass01");
            g.Wait(10);
            g.Click("TopLeftAnchor/Element/Level");
            // The level dialog joins its fields with newlines; a fresh Veteran shows 0/100
            // experience, 0%.
            Assert.Equal("1\n老玩家\n1\n0/100(0%)", g.Text("Main_ui/Dialog/LabelDesc"));
            g.Click("TopLeftAnchor/Element/Diamond");
            Assert.Equal("100\n充值获得", g.Text("Main_ui/Dialog/LabelDesc"));
            Assert.StartsWith("钻    石:", g.Text("Main_ui/Dialog/LabelIntroduce"));
        }
    }

    [Fact]
    public void AccountLoginErrorsShowTheirTips()
    {
        using (Game g = AtWelcome(Veteran))
        {
            g.LogIn("hero01", "wrong");
            Assert.StartsWith("登陆失败，帐号或密码错误", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            // Only the name is retyped, so the password field still holds wrong and the server
            // reports the unknown account.
            g.Type("LoginPanel/InputName", "nobody");
            g.Click("LoginPanel/LoginButton");
            g.Wait(2);
            Assert.StartsWith("登陆失败，该账号不存在", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            // Counting received requests before the empty-password attempt shows that attempt is
            // refused in the client without any request.
            int sent = g.Server.Received.Count;
            g.Type("LoginPanel/InputPassword", "");
            g.Click("LoginPanel/LoginButton");
            Assert.StartsWith("用户名和密码不能为空", g.Text("TipPanel/Panel/Label2"));
            Assert.Equal(sent, g.Server.Received.Count);
            Assert.False(g.Has("Main_ui"));
        }
    }

    [Fact]
    public void RegisteringAnAccountLogsInWithItAndATakenNameIsRefused()
    {
        using (Game g = AtWelcome(Veteran))
        {
            // Registering a name Veteran already holds is refused; then only the name is retyped,
            // keeping both password fields.
            g.Click("WelcomePanel/WelcomeButton");
            g.Type("RegisterPanel/InputName", "hero01");
            g.Type("RegisterPanel/InputPassword", "newpass");
            g.Type("RegisterPanel/InputSure", "newpass");
            g.Click("RegisterPanel/RegisterButton");
            g.Wait(1);
            Assert.StartsWith("注册失败，该用户名已存在", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            g.Type("RegisterPanel/InputName", "newbie");
            g.Click("RegisterPanel/RegisterButton");
            g.Wait(1);
            Assert.Equal("恭喜您，注册成功！", g.Text("SmallTipPanel/Label"));
            // After registering, the welcome button reads as account login, and StartButton enters
            // the new account directly, without the prompt the guest path showed.
            Assert.Equal("帐号登录", g.Text("WelcomePanel/WelcomeButton/Label"));
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            g.Click("InputNamePanel/LoginGame");
            g.Wait(15);
            GameServer.Player p = g.Server.Player("newbie");
            Assert.Equal(p.NickName, HeroDataManage.GetInstance.playerBasicData.nickName);
            Assert.True(g.Has("Main_ui/WindowPanel"));
        }
    }

    [Fact]
    public void AnExpiredSessionBringsThePlayerBackThroughTheLogin()
    {
        using (Game g = AtWelcome(Veteran))
        {
            g.LogIn("hero01", "pass01");
            g.Wait(1800);
            Assert.False(g.Has("TipPanel"));   // the client's ten-minute job is answered, and does not keep the session
            // After the idle period the first action, opening the world map, reports the lapsed
            // session.
            g.Wait(10);
            g.Click("Main_ui/WindowPanel/BottomRightAnchor/Element/ButtonWorldMap");
            g.Wait(1);
            Assert.StartsWith("您长时间未操作", g.Text("TipPanel/Panel/Label2"));
            // Logins are counted before Sure so the check below can require exactly one new login
            // request, after which the main menu is back.
            int logins = g.Server.Received.Count(r => r.Module == "login");
            g.Click("TipPanel/Panel/Sure");
            g.Wait(10);
            Assert.Equal(logins + 1, g.Server.Received.Count(r => r.Module == "login"));
            Assert.True(g.Has("Main_ui/WindowPanel"));
            Assert.False(g.Has("TipPanel"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AnAccountWithoutACharacterGetsOneThroughTheLoginPanel()
    {
        // AddAccount gives an account with no character, so LogIn leads to the name panel instead
        // of the main menu.
        using (Game g = AtWelcome(s => s.AddAccount("newbie", "pass03")))
        {
            g.LogIn("newbie", "pass03");
            g.Type("InputNamePanel/Input", "新玩家");
            g.Click("InputNamePanel/LoginGame");
            g.Wait(15);
            GameServer.Player p = g.Server.Players.Single();
            // A character made through an account carries the username and the typed nickname, and
            // no Mac.
            Assert.Equal(("newbie", "新玩家", null), (p.Username, p.NickName, p.Mac));
            Assert.Equal("新玩家", HeroDataManage.GetInstance.playerBasicData.nickName);
            Assert.False(g.Has("TipPanel"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EscapeAsksAndConfirmingQuits()
    {
        using (Game g = AtWelcome())
        {
            // Cancel must leave Application.IsQuitting false; only Sure on the second Escape sets
            // it.
            g.Host.Key("Escape");
            Assert.True(g.Has("QuitPanel/Panel/Sure"));
            g.Click("QuitPanel/Panel/Cancel");
            Assert.False(g.Has("QuitPanel"));
            Assert.False(Application.IsQuitting);
            g.Host.Key("Escape");
            g.Click("QuitPanel/Panel/Sure");
            Assert.True(Application.IsQuitting);
        }
    }
}
