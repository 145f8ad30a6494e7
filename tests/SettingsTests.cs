/*
 * Covers the settings panel of a logged-in Veteran: auto-buy, music and sound, password change,
 * the info link, feedback, guest binding, the guide pages and the return to login. Settings
 * returns an open Game, OpenSettings brings the panel back after a close or restart, and
 * ChangePassword fills the whole password form for hero01. Several tests restart and log in again
 * to show what persists on the server or in PlayerPrefs, and compare the server's Received count
 * before and after to show a refused input sent no request.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    // A veteran (past the tutorial) logs in with an account and opens the settings panel.
    static Game Settings()
    {
        // The returned Game is still open; the caller owns it and disposes it through using.
        Game g = Game.Veteran();
        OpenSettings(g);
        return g;
    }

    static void OpenSettings(Game g)
    {
        g.Click("ButtonStartegy_7");
        g.Wait(1);
    }

    static bool Checked(Game g, string path) { return g.Host.Find(path).GetComponent<UIToggle>().value; }

    /// <summary>
    /// The username is fixed to hero01, so this suits only Veteran games; the wait after Sure lets
    /// the server answer.
    /// </summary>
    static void ChangePassword(Game g, string old, string password, string again)
    {
        g.Click("StrategyPanel/Panel/Button2");
        g.Type("StrategyItem2/InputName", "hero01");
        g.Type("StrategyItem2/InputOldPassword", old);
        g.Type("StrategyItem2/InputNewPassword", password);
        g.Type("StrategyItem2/InputSure", again);
        g.Click("StrategyItem2/SureButton");
        g.Wait(1);
    }

    [Fact]
    public void AutoBuySwitchesOnAndOff()
    {
        using (Game g = Settings())
        {
            // Auto-buy starts off; each click reaches the server, which stores it as the string 1
            // or 0, and the client's copy follows.
            Assert.False(Checked(g, "QuickToggle"));
            g.Click("QuickToggle");
            g.Wait(1);
            Assert.Equal("1", g.Server.Player("hero01").IsAutoBuy);
            Assert.Equal("1", HeroDataManage.GetInstance.playerBasicData.isAutoBuy);
            g.Click("StrategyPanel/Panel/CloseButton");
            // Closing and reopening shows the toggle is rebuilt from the stored value.
            OpenSettings(g);
            Assert.True(Checked(g, "QuickToggle"));
            g.Click("QuickToggle");
            g.Wait(1);
            Assert.Equal("0", g.Server.Player("hero01").IsAutoBuy);
            Assert.Equal("0", HeroDataManage.GetInstance.playerBasicData.isAutoBuy);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void MusicAndSoundSwitchedOffStayOffAtTheNextStart()
    {
        using (Game g = Settings())
        {
            // Music starts on and playing; switching both off writes 0 to audioset1 and audioset2
            // and stops the music at once.
            Assert.True(Checked(g, "AudioToggle1"));
            Assert.True(TFLoadDataManage.instance.audioComp.isPlaying);
            g.Click("AudioToggle1");
            g.Click("AudioToggle2");
            Assert.Equal(0, PlayerPrefs.GetInt("audioset1"));
            Assert.Equal(0, PlayerPrefs.GetInt("audioset2"));
            Assert.False(TFLoadDataManage.instance.audioComp.isPlaying);
            Assert.False(TFAudioManager.isOpenSound);
            // PlayerPrefs outlive Restart, so both flags read as off before any login, and again
            // in the panel after StartButton logs in.
            g.Restart();
            g.Wait(5);
            Assert.False(TFLoadDataManage.isPlayMusic);
            Assert.False(TFAudioManager.isOpenSound);
            g.Click("WelcomePanel/StartButton");
            g.Wait(10);
            OpenSettings(g);
            Assert.False(Checked(g, "AudioToggle1"));
            Assert.False(Checked(g, "AudioToggle2"));
            Assert.False(TFLoadDataManage.instance.audioComp.isPlaying);
            // Switching music back on starts it immediately.
            g.Click("AudioToggle1");
            Assert.True(TFLoadDataManage.instance.audioComp.isPlaying);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AChangedPasswordIsTheOneTheNextLoginTakes()
    {
        using (Game g = Settings())
        {
            // A successful change closes the form; after a restart the old password is refused and
            // the new one reaches the same character.
            ChangePassword(g, "pass01", "pass02", "pass02");
            Assert.Equal("密码修改成功！", g.Text("SmallTipPanel/Label"));
            Assert.False(g.Has("StrategyItem2"));
            g.Restart();
            g.Wait(5);
            g.LogIn("hero01", "pass01");
            g.Wait(8);
            Assert.StartsWith("登陆失败，帐号或密码错误", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            g.Type("LoginPanel/InputPassword", "pass02");
            g.Click("LoginPanel/LoginButton");
            g.Wait(10);
            Assert.True(g.Has("Main_ui/WindowPanel"));
            Assert.Equal("老玩家", HeroDataManage.GetInstance.playerBasicData.nickName);
        }
    }

    [Fact]
    public void MismatchedNewPasswordsAndAWrongOldOneChangeNothing()
    {
        using (Game g = Settings())
        {
            int sent = g.Server.Received.Count;
            // New and confirmation differ, so the client refuses before sending anything.
            ChangePassword(g, "pass01", "pass02", "pass03");
            Assert.Equal("两次密码不一致，请重新输入!", g.Text("TipPanel/Panel/Label1"));
            Assert.Equal(sent, g.Server.Received.Count);
            g.Click("TipPanel/Panel/Sure");
            // The new field still holds pass02, so only the old and confirmation fields are
            // retyped; the server refuses the wrong old password and the form stays open.
            g.Type("StrategyItem2/InputOldPassword", "wrong1");
            g.Type("StrategyItem2/InputSure", "pass02");
            g.Click("StrategyItem2/SureButton");
            g.Wait(1);
            Assert.Equal("原密码不正确！", g.Text("SmallTipPanel/Label"));
            Assert.True(g.Has("StrategyItem2"));
            g.Restart();
            g.Wait(5);
            // The original password still logs in after a restart.
            g.LogIn("hero01", "pass01");
            g.Wait(8);
            Assert.True(g.Has("Main_ui/WindowPanel"));
        }
    }

    [Fact]
    public void TheInfoTextOpensTheAddressOfItsFifthLine()
    {
        using (Game g = Settings())
        {
            // The last address the application opened must be the one the info text points to.
            g.Click("StrategyPanel/Panel/InfoLabel");
            Assert.Equal("http://www.baidu.com/", Application.OpenedUrls.Last());
        }
    }

    [Fact]
    public void FeedbackReachesTheServer()
    {
        using (Game g = Settings())
        {
            g.Click("StrategyPanel/Panel/Button5");
            // A submitted message becomes the only entry in Server.Feedback, and the input is
            // cleared afterwards.
            Assert.Equal("请留下您的宝贵意见，我们会尽快处理。", g.Text("StrategyItem5/TextLabel"));
            g.Type("StrategyItem5/Input", "塔位太少了");
            g.Click("StrategyItem5/SubmitButton");
            g.Wait(1);
            Assert.Equal("感谢您的建议,已提交成功", g.Text("SmallTipPanel/Label"));
            Assert.Equal(new[] { "塔位太少了" }, g.Server.Feedback);
            Assert.Equal("", g.Host.Find("StrategyItem5/Input").GetComponent<UIInput>().value);
        }
    }

    [Fact]
    public void EmptyOrTooFrequentFeedbackIsNotSent()
    {
        using (Game g = Settings())
        {
            g.Click("StrategyPanel/Panel/Button5");
            int sent = g.Server.Received.Count;
            // An empty submit is refused in the client with no request.
            g.Click("StrategyItem5/SubmitButton");
            Assert.Equal("请输入内容后再提交", g.Text("SmallTipPanel/Label"));
            Assert.Equal(sent, g.Server.Received.Count);
            g.Wait(3);
            g.Type("StrategyItem5/Input", "第一条");
            g.Click("StrategyItem5/SubmitButton");
            // A gap of 3 after the first message is too short, so the second is refused; after 300
            // more, submitting again sends it without retyping, since the refused text stays in
            // the input.
            g.Wait(3);
            g.Type("StrategyItem5/Input", "第二条");
            g.Click("StrategyItem5/SubmitButton");
            Assert.Equal("提交过于频繁,请过会再来吧", g.Text("SmallTipPanel/Label"));
            g.Wait(300);
            g.Click("StrategyItem5/SubmitButton");
            g.Wait(1);
            // Both messages arrive once, in order, and the empty submit never did.
            Assert.Equal(new[] { "第一条", "第二条" }, g.Server.Feedback);
        }
    }

    [Fact]
    public void AGuestBindsItsCharacterToANameAndPasswordOnce()
    {
        // Builds the Game directly and goes through the guest path so there is an unbound
        // character to bind.
        using (Game g = new Game())
        {
            g.Wait(5);
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            g.Click("InputNamePanel/LoginGame");
            g.Wait(1);
            g.Click("TipPanel/Panel/Cancel");
            g.Wait(15);
            OpenSettings(g);
            g.Click("StrategyPanel/Panel/Button1");
            // In binding mode the register panel has no account button.
            Assert.False(g.Has("RegisterPanel/AccountButton"));
            g.Type("RegisterPanel/InputName", "guest01");
            g.Type("RegisterPanel/InputPassword", "pw1234");
            g.Type("RegisterPanel/InputSure", "pw1234");
            g.Click("RegisterPanel/RegisterButton");
            g.Wait(1);
            Assert.Equal("恭喜你，绑定成功", g.Text("SmallTipPanel/Label"));
            Assert.False(g.Has("RegisterPanel"));
            // Binding names the existing character instead of making a new one: the server still
            // holds one player, now found as guest01 with the client's nickname.
            Assert.Equal(HeroDataManage.GetInstance.playerBasicData.nickName, g.Server.Player("guest01").NickName);
            Assert.Single(g.Server.Players);
            // A second bind attempt is refused before the panel opens.
            g.Click("StrategyPanel/Panel/Button1");
            Assert.Equal("您已经绑定了帐号，不能重复绑定", g.Text("TipPanel/Panel/Label2"));
            Assert.False(g.Has("RegisterPanel"));
        }
    }

    [Fact]
    public void TheGuidePagesTurnWithinTheirRange()
    {
        using (Game g = Settings())
        {
            g.Click("StrategyPanel/Panel/Button4");
            g.Wait(1);
            Assert.Equal("1/3", g.Text("StrategyItem4/PageLabel"));
            Assert.StartsWith("建塔", g.Text("StrategyItem4/ClipPanel/Content"));
            // Pre on page 1 stays put and three Next clicks stop at 3/3, so paging stays within
            // the three pages.
            g.Click("StrategyItem4/Pre");
            Assert.Equal("1/3", g.Text("StrategyItem4/PageLabel"));
            g.Click("StrategyItem4/Next");
            g.Click("StrategyItem4/Next");
            g.Click("StrategyItem4/Next");
            Assert.Equal("3/3", g.Text("StrategyItem4/PageLabel"));
            Assert.StartsWith("成长", g.Text("StrategyItem4/ClipPanel/Content"));
            g.Click("StrategyItem4/Pre");
            Assert.Equal("2/3", g.Text("StrategyItem4/PageLabel"));
            Assert.StartsWith("征战", g.Text("StrategyItem4/ClipPanel/Content"));
        }
    }

    [Fact]
    public void BackToLoginAsksThenShowsTheWelcomeScreen()
    {
        using (Game g = Settings())
        {
            // Cancel keeps the settings panel; Sure closes the main menu and settings and shows
            // the welcome screen.
            g.Click("StrategyPanel/Panel/Button3");
            Assert.Equal("您确定要返回到登录界面吗？", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Cancel");
            Assert.True(g.Has("StrategyPanel"));
            g.Click("StrategyPanel/Panel/Button3");
            g.Click("TipPanel/Panel/Sure");
            g.Wait(5);
            Assert.False(g.Has("Main_ui"));
            Assert.False(g.Has("StrategyPanel"));
            Assert.True(g.Has("WelcomePanel/StartButton"));
            // StartButton logs straight back in, for two login requests in all, counting the first
            // one made by Veteran.
            g.Click("WelcomePanel/StartButton");
            g.Wait(10);
            Assert.True(g.Has("Main_ui/WindowPanel"));
            Assert.Equal(2, g.Server.Received.Count(r => r.Module == "login"));
            Assert.Empty(Engine.Errors);
        }
    }
}
