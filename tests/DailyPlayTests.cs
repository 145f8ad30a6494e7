/*
 * Drives the daily-play windows end to end through a Game, with clicks and waits, and then checks
 * both the screen and the GameServer player. The windows covered are the sign-in calendar, the day
 * tasks, the task chain, map star rewards, activities, seven-day gifts and ranks. Each test builds
 * a veteran with a setup lambda that seeds Claimed keys, Counters, stars or props before login, so
 * the client loads that state on entry. The claim keys are built from Month and Today. Where a
 * case depends on the date, a test either returns early or shifts the server clock through
 * g.Server.Now.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyPlayTests
{
    /// <summary>
    /// A day number appended to this prefix gives that day's calendar cell. For example, Days + 14
    /// gives "SignIn_ui/CenterElement/14".
    /// </summary>
    const string Days = "SignIn_ui/CenterElement/";
    /// <summary>
    /// Both values are computed once, when the type is initialised, from the local clock. Their
    /// formats match the keys seeded into Claimed and Counters, such as "freeFill " + Today or
    /// "fillCheck " + Month.
    /// </summary>
    static readonly string Month = DateTime.Now.ToString("yyyy-MM"), Today = DateTime.Now.ToString("yyyy-MM-dd");

    /// <summary>
    /// Pairs a click with a one-second wait so the window or the server's answer is in place before
    /// the next assertion. It is used for any button, not only for ones that open windows.
    /// </summary>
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

    /// <summary>
    /// Reads the client's own stack count from PropDataManage and gives 0 when the client has no
    /// entry. It therefore shows what the client believes, while p.Count reads the server.
    /// </summary>
    static int Bag(int propId) { return PropDataManage.GetInstance.GetPropDataByID(PropType.propType, propId)?.propStackCount ?? 0; }

    [Fact]
    public void SigningTodayAndAMissedDayFillsTheTwoDayBox()
    {
        // On the first of a month the test returns and passes without checking anything.
        if (DateTime.Now.Day == 1) return;   // the first of a month has no missed day
        int today = DateTime.Now.Day;
        using (Game g = Game.Veteran(p => p.Level = 5))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Open(g, "ButtonSign_0");
            // Nothing is seeded for today, so today's cell starts unsigned.
            Assert.Equal("签到", g.Text(Days + today + "/SignLabel"));
            g.Click(Days + today);
            Confirm(g, "BtnReceieve");
            Assert.True(g.Has("SignInDialog/BtnSure"));
            Assert.Equal("tick", g.Host.Find(Days + today + "/SignType").GetComponent<UISprite>().spriteName);
            g.Click("SignInDialog/BtnSure");
            // Yesterday's cell is the missed day. With no freeFill key seeded, the dialog offers
            // the free make-up sign.
            g.Click(Days + (today - 1));
            Assert.Equal("免费补签", g.Text("SignInDialog/LabelElement/BottomLeftLabel"));
            Confirm(g, "BtnReceieve");
            // Both today's sign and the make-up sign count, so the tally reads 2.
            Assert.Contains("已签到2/", g.Text("SignIn_ui/BottomElement/Label"));
            // The server stores the make-up sign under the "sign <month> <day>" key with
            // yesterday's day number.
            Assert.Contains("sign " + Month + " " + (today - 1), p.Claimed);
            g.Click("SignInDialog/BtnSure");
            int gold = p.Gold;
            g.Click("SignIn_ui/BottomElement/101/101");
            Confirm(g, "BtnReceieve");
            // The gold gained is written as 5000 + 4 * 50 = 5200, the same figure the dialog
            // prints on the next line.
            Assert.Equal(5000 + 4 * 50, p.Gold - gold);
            Assert.Equal("5200", g.Text("SignInDialog/Text/Gold"));
            Assert.Equal(2, Bag(53));
            // Sprite "12" marks box 101 as claimed. OnlyTheBoxesClaimedShowAsClaimed expects "11"
            // for the same box while it is unclaimed.
            Assert.Equal("12", g.Host.Find("SignIn_ui/BottomElement/101/101/Background").GetComponent<UISprite>().spriteName);
            Assert.Empty(Engine.Errors);
        }
    }

    // Today's free make-up sign is used: the next one costs a make-up card (prop 60), and ten a month at most.
    static Game FreeMakeUpUsed(int cardsUsed)
    {
        // The lambda runs on the server player before login. It marks today's free make-up as
        // used, sets the month's free count to 1 and the card count to cardsUsed, and gives one
        // card.
        return Game.Veteran(p =>
        {
            p.Claimed.Add("freeFill " + Today);
            p.Counters["freeFill " + Month] = 1;
            p.Counters["fillCheck " + Month] = cardsUsed;
            p.Give(11, 60, 1);
        });
    }

    [Fact]
    public void AMakeUpSignPastTheFreeOneCostsACardAndTenAMonthAtMost()
    {
        if (DateTime.Now.Day == 1) return;   // the first of a month has no missed day
        string missed = Days + (DateTime.Now.Day - 1);
        using (Game g = FreeMakeUpUsed(0))
        {
            Open(g, "ButtonSign_0");
            g.Click(missed);
            Assert.Equal("今日免费补签已用", g.Text("SignInDialog/LabelElement/BottomLeftLabel"));
            // BtnCatchUpCheck is the paid path, shown once the free make-up is gone.
            Confirm(g, "BtnCatchUpCheck");
            // The card is checked on both sides: the server count and the client bag both drop to
            // 0.
            Assert.Equal(0, g.Server.Player("hero01").Count(11, 60));
            Assert.Equal(0, Bag(60));
            Assert.Contains("补签令次数1/10", g.Text("SignIn_ui/BottomElement/Label"));
        }
        // With cardsUsed at 10 the monthly limit is already reached.
        using (Game g = FreeMakeUpUsed(10))
        {
            Open(g, "ButtonSign_0");
            g.Click(missed);
            Confirm(g, "BtnCatchUpCheck");
            Assert.Equal("每月最多补签10次", g.Text("WarnWords/LabelText"));
            // The refusal leaves the card unspent on the server and records no "sign " key at all.
            Assert.Equal(1, g.Server.Player("hero01").Count(11, 60));
            Assert.DoesNotContain(g.Server.Player("hero01").Claimed, c => c.StartsWith("sign "));
        }
    }

    [Fact]
    public void SigningADayTheServerHasNotReachedOrHasSignedIsRefused()
    {
        string today = Days + DateTime.Now.Day;
        using (Game g = Game.Veteran(p => { }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Open(g, "ButtonSign_0");
            // The key is added only after the window has opened. The client therefore still shows
            // today as unsigned, and the refusal must come from the server.
            p.Claimed.Add("sign " + Month + " " + DateTime.Now.Day);
            int gold = p.Gold, exploit = p.Exploit;
            g.Click(today);
            Confirm(g, "BtnReceieve");
            Assert.Equal("已经领取过奖励", g.Text("WarnWords/LabelText"));
            // Comparing the tuples checks that neither gold nor exploit moved on the refused
            // claim.
            Assert.Equal((gold, exploit), (p.Gold, p.Exploit));
            // The current clock is captured first so the new lambda calls the old function.
            // Assigning a lambda that read g.Server.Now itself would recurse without end.
            Func<DateTime> now = g.Server.Now;
            // With the server one day behind, the client's today is a day the server has not
            // reached yet.
            g.Server.Now = () => now().AddDays(-1);
            g.Click(today);
            Confirm(g, "BtnReceieve");
            Assert.Equal("补签日期有误", g.Text("WarnWords/LabelText"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void OnlyTheBoxesClaimedShowAsClaimed()
    {
        // Only box 103 is seeded as claimed, so box 101 must still show its unclaimed sprite.
        using (Game g = Game.Veteran(p => p.Claimed.Add("signBox " + Month + " 103")))
        {
            Open(g, "ButtonSign_0");
            Assert.Equal("11", g.Host.Find("SignIn_ui/BottomElement/101/101/Background").GetComponent<UISprite>().spriteName);
            Assert.Equal("32", g.Host.Find("SignIn_ui/BottomElement/103/103/Background").GetComponent<UISprite>().spriteName);
        }
    }

    /// <summary>
    /// The prefix of the day-task score boxes. A box's path repeats its score threshold, as in
    /// "20/20".
    /// </summary>
    const string Boxes = "DayTask_ui/BottomElement/";

    // Common midas touches from the main menu.
    static void Midas(Game g, int times)
    {
        Open(g, "ButtonMidas_3");
        // Each touch goes through Open, so it waits a second for the server's reply.
        for (int i = 0; i < times; i++) Open(g, "ButtonCom");
        Open(g, "Midas_ui/BackGround/CloseButton");
    }

    [Fact]
    public void TrainingTheMidasTouchAndATreasureHuntFillTheDayTasksScoreAndABoxIsClaimedOnce()
    {
        using (Game g = Game.Veteran(p => p.Give(11, 61, 1)))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            Midas(g, 2);
            Open(g, "ButtonTreasureHunt_6");
            g.Click("ButtonOne");
            // A longer wait, presumably to let the treasure hunt's result dialog settle before it
            // is closed.
            g.Wait(4);
            g.Click("SignInDialog/CloseBtn");
            Open(g, "TreasureHunt_ui/CloseButton");
            Open(g, "ButtonTrain_1");
            g.Click("Toggle8H");
            Open(g, "TrainingWindow/StartTraining");
            Open(g, "TrainingWindow/CloseButton");
            Open(g, "ButtonDaily_4");
            // The score text carries an NGUI colour prefix ahead of the value 40.
            Assert.Equal("[55ff00]40", g.Text("DayTask_ui/BottomPanel/Integral/Label"));
            // The five progress labels are read in page order item_0 to item_4.
            Assert.Equal(new[] { "0/3", "1/1", "2/2", "1/1", "0/2" }, Enumerable.Range(0, 5).Select(i => g.Text("Page_0/item_" + i + "/LabelProgress")));
            // A score of 40 does not reach box 50, so clicking it opens no receive dialog.
            g.Click(Boxes + "50/50");
            Assert.False(g.Has("SignInDialog/BtnReceieve"));
            g.Click(Boxes + "20/20");
            Confirm(g, "BtnReceieve");
            // Box 20 pays 50 exploit, shown in the dialog and added on the server.
            Assert.Equal("50", g.Text("SignInDialog/Text/ExpLoit"));
            Assert.Equal(50, p.Exploit);
            Assert.Equal("22", g.Host.Find(Boxes + "20/20/Background").GetComponent<UISprite>().spriteName);
            g.Click("SignInDialog/BtnSure");
            // Clicking an already claimed box shows the has-received button instead of the receive
            // button.
            g.Click(Boxes + "20/20");
            Assert.True(g.Has("SignInDialog/BtnHasReceieve"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void YesterdaysTasksAndClaimsCountNothingToday()
    {
        // The server clock starts one minute before midnight and advances with Time.time, so the
        // Wait(60) further down carries the server into the next day.
        using (Game g = Game.Veteran(server: s => s.Now = () => DateTime.Today.AddMinutes(-1).AddSeconds(Time.time)))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            Midas(g, 2);
            Open(g, "ButtonDaily_4");
            g.Click(Boxes + "10/10");
            Confirm(g, "BtnReceieve");
            g.Click("SignInDialog/BtnSure");
            Open(g, "DayTask_ui/CloseButton");
            g.Wait(60);
            Open(g, "ButtonDaily_4");
            // After midnight the score, the touch progress and box 10's sprite all read as if
            // nothing had been done.
            Assert.Equal("[55ff00]0", g.Text("DayTask_ui/BottomPanel/Integral/Label"));
            Assert.Equal("0/2", g.Text("Page_0/item_2/LabelProgress"));
            Assert.Equal("11", g.Host.Find(Boxes + "10/10/Background").GetComponent<UISprite>().spriteName);
            Open(g, "DayTask_ui/CloseButton");
            // Two fresh touches on the new day reach box 10 again, and claiming it pays 1000 gold.
            Midas(g, 2);
            Open(g, "ButtonDaily_4");
            int gold = p.Gold;
            g.Click(Boxes + "10/10");
            Confirm(g, "BtnReceieve");
            Assert.Equal(gold + 1000, p.Gold);
        }
    }

    /// <summary>
    /// The path of the first entry of the task chain window.
    /// </summary>
    const string Task = "GeneralTask_ui/Panelparent/ClipPanel/Gird/Page_0/item_0/";

    [Fact]
    public void TheMidasTaskOfTheChainCountsTheTouchesAndLeadsToTheMidas()
    {
        // With main tasks 1 to 4 already claimed, the chain opens on its fifth task.
        using (Game g = Game.Veteran(p => { for (int i = 1; i <= 4; i++) p.Claimed.Add("mainTask " + i); }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            // Four touches leave the five-touch task one short. Its Complete button then leads to
            // the Midas window, where one more touch finishes it.
            Midas(g, 4);
            Open(g, "ButtonTask_3");
            Assert.Equal("[5d310f]点金5次", g.Text(Task + "Label"));
            Open(g, Task + "Complete");
            Open(g, "ButtonCom");
            Open(g, "Midas_ui/BackGround/CloseButton");
            Open(g, "ButtonTask_3");
            // The Receive label's child is named by task id, so id_5 confirms this is the fifth
            // task.
            Assert.Equal("领取", g.Text(Task + "Receive/id_5"));
            Open(g, Task + "Receive");
            Assert.Equal(25, p.Count(11, 58));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AFinishedMainTaskIsClaimedAndTheNextOfTheChainLeadsToTheFight()
    {
        // Nothing is claimed, so the first task of the chain shows as claimable.
        using (Game g = Game.Veteran(p => { }))
        {
            Open(g, "ButtonTask_3");
            Assert.Equal("[5d310f]通关第5波", g.Text(Task + "Label"));
            Assert.Equal("领取", g.Text(Task + "Receive/id_1"));
            g.Click(Task + "Receive");
            g.Wait(1);
            // The server holds 3000 against a reward dialog of 2000, so the player had 1000 before
            // claiming.
            Assert.Equal(3000, g.Server.Player("hero01").Gold);
            Assert.Equal("2000", g.Text("SignInDialog/Text/Gold"));
            Assert.Equal("[5d310f]队长等级达到5级", g.Text(Task + "Label"));
            // The next task, id 2, is not finished, so it offers "go finish" instead of a claim.
            Assert.Equal("去完成", g.Text(Task + "Complete/id_2"));
            g.Click(Task + "Complete");
            // Its Complete button closes the task window and leaves the fight guide label showing.
            Assert.False(g.Has("GeneralTask_ui"));
            Assert.Equal("开始战斗", g.Text("BottomRightAnchor/Element/GuideTilt/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void GoingToAnUnfinishedHeroTaskOpensTheTraining()
    {
        // Claiming tasks 1 and 2 puts the chain on its third task, which is a hero-level task.
        using (Game g = Game.Veteran(p => { p.Claimed.Add("mainTask 1"); p.Claimed.Add("mainTask 2"); }))
        {
            Open(g, "ButtonTask_3");
            Assert.Equal("[5d310f]魔导士等级达到10级", g.Text(Task + "Label"));
            g.Click(Task + "Complete");
            // The last request sent carries module train and type enter.
            Assert.Equal("enter", g.Server.Received.Last().Get("type"));
            Assert.Equal("train", g.Server.Received.Last().Module);
        }
    }

    const string Maps = "PointsFor_ui/Panelparent/ClipPanel/Gird/Page_0/";

    /// <summary>
    /// Gives three stars to every level from from to to, inclusive. If from is greater than to, it
    /// gives none.
    /// </summary>
    static void WinStars(GameServer.Player p, int from, int to)
    {
        for (int level = from; level <= to; level++) p.Stars[level] = 3;
    }

    [Fact]
    public void AMapWhoseStarsAreReachedGivesItsRewardAndAnotherLeadsToTheWorldMap()
    {
        // Levels 1 to 20 at three stars give the first map 60/60. Level 21 at two stars gives the
        // second map 2/60.
        using (Game g = Game.Veteran(p => { p.Num = 22; WinStars(p, 1, 20); p.Stars[21] = 2; }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Open(g, "ButtonPointFor");
            Assert.Equal("[5d310f]第一章 波拉平原 波拉[-]\n[9e5101]★ 60/60", g.Text(Maps + "item_0/Label"));
            Assert.Equal("[5d310f]第一章 波拉平原 青石村[-]\n[9e5101]★ 2/60", g.Text(Maps + "item_1/Label"));
            g.Click(Maps + "item_0/Receive");
            g.Wait(1);
            // The server gold of 6000 and the client bag are both checked after the reward.
            Assert.Equal(6000, p.Gold);
            Assert.Equal(2, Bag(53));
            Assert.True(g.Has("SignInDialog/BtnSure"));
            Assert.Equal("已领取", g.Text(Maps + "item_0/Receive/id_0"));
            // Once claimed, the button's collider is turned off so it cannot be pressed again.
            Assert.False(g.Host.Find(Maps + "item_0/Receive").GetComponent<BoxCollider>().enabled);
            // The second map is short of its stars, so its Complete button sends a worldMap
            // request and closes the window.
            g.Click(Maps + "item_1/Complete");
            g.Wait(1);
            Assert.Equal("worldMap", g.Server.Received.Last().Get("type"));
            Assert.False(g.Has("PointsFor_ui"));
        }
    }

    [Fact]
    public void AClaimedMapOrOneNotReachedCannotBeClaimed()
    {
        // Forty levels fill both maps' stars, and the first map's reward is seeded as claimed.
        using (Game g = Game.Veteran(p => { WinStars(p, 1, 40); p.Claimed.Add("integration 0"); }))
        {
            Open(g, "ButtonPointFor");
            Assert.Equal("已领取", g.Text(Maps + "item_0/Complete/id_0"));
            Assert.Equal("领取", g.Text(Maps + "item_1/Complete/id_1"));
            Assert.False(g.Host.Find(Maps + "item_0/Complete").GetComponent<BoxCollider>().enabled);
            Assert.False(g.Host.Find(Maps + "item_1/Complete").GetComponent<BoxCollider>().enabled);
        }
    }

    const string Gifts = "Activiity_ui/WindowPanel/ClipPanel/Grid/ItemPanel/";

    [Fact]
    public void TheDailyLoginGiftOfTheActivitiesIsClaimedOnceADay()
    {
        using (Game g = Game.Veteran(p => { }))
        {
            Open(g, "ButtonActivity_3");
            Assert.Equal("活动期间每天登录即可领取一个礼包", g.Text("Desc/LabelContent"));
            Assert.Equal("领取", g.Text(Gifts + "item_0/Button/0"));
            g.Click(Gifts + "item_0/Button");
            g.Wait(1);
            // The gift lands on the server under category 21 and in the client's box props.
            Assert.Equal(1, g.Server.Player("hero01").Count(21, 1));
            Assert.Equal(1, PropDataManage.GetInstance.GetPropDataByID(PropType.boxtype, 1).propStackCount);
            Assert.Equal("[FFFFFF]新手礼包", g.Text("SignInDialog/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0/Bottom_name"));
            Assert.Equal("已领取", g.Text(Gifts + "item_0/Button/0"));
            Assert.False(g.Host.Find(Gifts + "item_0/Button").GetComponent<BoxCollider>().enabled);
            g.Click("SignInDialog/CloseBtn");
            g.Click("Activiity_ui/CloseButton");
            // Reopening the window still shows the gift as claimed, so the state survives a
            // reload.
            Open(g, "ButtonActivity_3");
            Assert.Equal("已领取", g.Text(Gifts + "item_0/Button/0"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ARecruitmentActivityGivesTheGiftsOfTheCountsReachedAndOfItsHero()
    {
        // The setup gives five of prop 55, and the server setup hires hero 20201 before login.
        using (Game g = Game.Veteran(p => p.Give(11, 55, 5), s => s.Player("hero01").Hire(20201, s.Catalog)))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            Open(g, "ButtonRecrute_5");
            // Five recruits are made before the activity is opened.
            for (int i = 0; i < 5; i++) Open(g, "ButtonS/ButtonRecruit2");
            Open(g, "Recruitment_ui/WindowPanel/CloseButton");
            Open(g, "ButtonActivity_3");
            g.Click("Gird/Activity_1_1");
            Assert.Equal("招募赵霆", g.Text(Gifts + "item_0/LabelValue"));
            // The third gift's button stays disabled, since its count is not reached.
            Assert.False(g.Host.Find(Gifts + "item_2/Button").GetComponent<BoxCollider>().enabled);
            g.Click(Gifts + "item_0/Button");
            g.Wait(1);
            g.Click(Gifts + "item_1/Button");
            g.Wait(1);
            // Gifts 3 and 2 are received once each, and gift 1 not at all.
            Assert.Equal((1, 1, 0), (p.Count(21, 3), p.Count(21, 2), p.Count(21, 1)));
            Assert.Equal("已领取", g.Text(Gifts + "item_1/Button/5"));
        }
    }

    /// <summary>
    /// The prefix of the seven-day pages. Page_n holds the gift of day n + 1.
    /// </summary>
    const string SevenDays = "SeventDays_ui/WindowPanel/SevenPagePanel/Panel/ClipPanel/Gird/";

    // The player logged in on each of the days before today.
    static void LoggedIn(GameServer.Player p, int days)
    {
        // The loop seeds the keys for d = 1 to days, all before today. With two seeded days the
        // window reads 3/7, so today's own login counts as the third.
        for (int d = 1; d <= days; d++) p.Claimed.Add("login " + DateTime.Today.AddDays(-d).ToString("yyyy-MM-dd"));
    }

    [Fact]
    public void ANewcomerClaimsTheGiftOfADayReachedButNotOfALaterDay()
    {
        using (Game g = Game.Veteran(p => LoggedIn(p, 2)))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Open(g, "ButtonSevenDays_2");
            Assert.Equal("3/7", g.Text("SevenPagePanel/PageNumber/LabelValue"));
            g.Click(SevenDays + "Page_1/SevenBtn");
            g.Wait(1);
            // Day 2's gift is checked through the server counts of category 21 id 2 and of hero
            // chip 30001.
            Assert.Equal((1, 10), (p.Count(21, 2), p.Count(61, 30001)));
            Assert.Equal("已领取", g.Text(SevenDays + "Page_1/SevenBtn/Label"));
            Assert.False(g.Host.Find(SevenDays + "Page_1/SevenBtn").GetComponent<BoxCollider>().enabled);
            Assert.Equal("[00f2ff]豪华礼包", g.Text("SignInDialog/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0/Bottom_name"));
            // The request count is taken so the next step can show that the refused click sends
            // nothing to the server.
            int sent = g.Server.Received.Count;
            g.Click(SevenDays + "Page_3/SevenBtn");
            // Day 4's gift needs four login days. The client refuses it with a warning and leaves
            // the request count unchanged.
            Assert.Equal("登陆4天可以领取", g.Text("WarnWords/LabelText"));
            Assert.Equal(sent, g.Server.Received.Count);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ADaysGiftOpensOnlyAfterALoginOnThatManyDays()
    {
        // The server clock starts at 23:55 and moves with Time.time.
        DateTime late = DateTime.Today.AddHours(23).AddMinutes(55);
        using (Game g = Game.Veteran(null, s => s.Now = () => late.AddSeconds(Time.time)))
        {
            Open(g, "ButtonSevenDays_2");
            g.Click("SeventDays_ui/WindowPanel/CloseButton");
            // Three hundred seconds take the server past midnight without a new login, and the
            // page still reads 1/7.
            g.Wait(300);   // past midnight, still in the same login
            Open(g, "ButtonSevenDays_2");
            Assert.Equal("1/7", g.Text("SevenPagePanel/PageNumber/LabelValue"));
            g.Click(SevenDays + "Page_1/SevenBtn");
            Assert.Equal("登陆2天可以领取", g.Text("WarnWords/LabelText"));
            g.Click("SeventDays_ui/WindowPanel/CloseButton");
            // The strategy panel's third button and its confirm return to the login screen. LogIn
            // then logs in again, on the new server day, which raises the count to 2/7.
            Open(g, "ButtonStartegy_7");
            g.Click("StrategyPanel/Panel/Button3");
            g.Click("TipPanel/Panel/Sure");
            g.Wait(10);
            g.LogIn("hero01", "pass01");
            g.Wait(10);
            Open(g, "ButtonSevenDays_2");
            Assert.Equal("2/7", g.Text("SevenPagePanel/PageNumber/LabelValue"));
            g.Click(SevenDays + "Page_1/SevenBtn");
            g.Wait(1);
            Assert.Equal(1, g.Server.Player("hero01").Count(21, 2));
        }
    }

    [Fact]
    public void TheLastSevenDayGiftAddsToTheChipsAndHidesTheButtonAtTheNextLogin()
    {
        // The seeds are six prior login days, the gifts of days 1 to 6 claimed, and 5 chips of
        // hero 30001.
        Action<GameServer.Player> sixClaimed = p =>
        {
            LoggedIn(p, 6);
            for (int day = 1; day < 7; day++) p.Claimed.Add("xinshou " + day);
            p.Give(61, 30001, 5);
        };
        using (Game g = Game.Veteran(sixClaimed))
        {
            Open(g, "ButtonSevenDays_2");
            // Day 6's gift is already claimed, so its button is disabled.
            Assert.False(g.Host.Find(SevenDays + "Page_5/SevenBtn").GetComponent<BoxCollider>().enabled);
            g.Click(SevenDays + "Page_6/SevenBtn");
            g.Wait(1);
            // Starting from 5 chips, 40 after the claim means day 7 added the 35 that the dialog
            // prints.
            Assert.Equal(40, PropDataManage.GetInstance.GetPropDataByID(PropType.heroPieceType, 30001).propStackCount);
            Assert.Equal("35", g.Text("SignInDialog/Panelparent/Panel/ClipPanel/Gird/Page_0/item_1/TopLeft_Number"));
        }
        // Once day 7 is also claimed, the next login hides the seven-day button but keeps the sign
        // button.
        using (Game g = Game.Veteran(p => { sixClaimed(p); p.Claimed.Add("xinshou 7"); }))
        {
            Assert.True(g.Has("ButtonSign_0"));
            Assert.False(g.Has("ButtonSevenDays_2"));
        }
    }

    [Fact]
    public void TheRanksListTheAreasPlayersByLevelAndStarsThenByTheirBestHeroes()
    {
        // Two rivals share the veteran's area, s2. The third player is in area s1, so no fourth
        // row may appear in the lists.
        using (Game g = Game.Veteran(p => WinStars(p, 1, 4), s =>
        {
            s.AddPlayer("s2", "rival1", "pw", "高手").Num = 20;
            GameServer.Player rival = s.AddPlayer("s2", "rival2", "pw", "新秀");
            rival.Num = 13;
            WinStars(rival, 1, 2);
            rival.Hire(40501, s.Catalog);
            // Two copies of hero 40501 are hired, and the second is set to colour 5.
            rival.Hire(40501, s.Catalog).Color = 5;
            s.AddPlayer("s1", "other", "pw", "别区").Num = 30;
        }))
        {
            Open(g, "ButtonRanke_0");
            string level = "RankType/LevelParent/Page_1/", hero = "RankType/HeroParent/Page_1/";
            // The level list puts the Num 20 rival first and the Num 13 rival last.
            Assert.Equal(new[] { "[f9b232]高手", "[e730e4]老玩家", "[2a96f8]新秀" }, Enumerable.Range(0, 3).Select(i => g.Text(level + "rank" + i + "/Two")));
            Assert.Equal("[e730e4]12", g.Text(level + "rank1/Five"));
            Assert.Equal("[3b2920]2", g.Text("GameRank_ui/Player/Rank"));
            Assert.False(g.Has(level + "rank3"));
            g.Click("GameRank_ui/ToggleHero");
            g.Wait(1);
            // Switching to the hero tab sends a heroRank request before the hero list fills.
            Assert.Equal("heroRank", g.Server.Received.Last().Get("type"));
            Assert.Equal("[f9b232]新秀", g.Text(hero + "rank0/Two"));
            Assert.Equal(("[f9b232]1", "[f9b232]1"), (g.Text(hero + "rank0/Four"), g.Text(hero + "rank0/Five")));
            Assert.Equal("1/1", g.Text("GameRank_ui/Bottom/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheLevelRankTurnsPagesOfNine()
    {
        // Eleven players with Num 50 down to 40 plus the veteran at Num 1 make twelve rows. At
        // nine rows a page, that is two pages.
        using (Game g = Game.Veteran(p => p.Num = 1, s =>
        {
            for (int i = 0; i < 11; i++) s.AddPlayer("s2", "p" + i, "pw", "玩家" + i).Num = 50 - i;
        }))
        {
            Open(g, "ButtonRanke_0");
            Assert.Equal("1/2", g.Text("GameRank_ui/Bottom/Label"));
            g.Click("GameRank_ui/ButtonRight");
            g.Wait(1);
            // The second page asks for rows 10 to 18. Rows 10 and 11 are the last two added
            // players, and row 12 is the veteran.
            Assert.Equal(("10", "18"), (g.Server.Received.Last().Get("start"), g.Server.Received.Last().Get("end")));
            Assert.Equal(new[] { "玩家9", "玩家10", "老玩家" }, Enumerable.Range(0, 3).Select(i => g.Text("LevelParent/Page_2/rank" + i + "/Two")));
            Assert.Equal("12", g.Text("LevelParent/Page_2/rank2/One"));
            Assert.Equal("[3b2920]12", g.Text("GameRank_ui/Player/Rank"));
        }
    }
}
