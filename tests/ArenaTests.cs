/*
 * Drives the game's arena screens end to end against an in-process server. In each test, InArena
 * builds a server that holds a rival and the player, logs in and opens the arena tab; the test
 * then clicks UI paths by name and waits simulated seconds. Assertions read UI labels, the
 * server's player records (gold, ranks, counters, souls, line-ups) and, after a fight, the strike
 * list that the fight manager received as JSON. The server clock is built on Time.time, so every
 * wait also moves the arena's clock, and tests that depend on the hour pass their own start time.
 * Many tests end by checking that Engine.Errors is empty.
 */
using System;
using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// Base of the server clock when a test gives no start time. The challenge test also formats it
    /// to build the key of the day counter.
    /// </summary>
    static readonly DateTime Noon = new DateTime(2026, 5, 1, 12, 0, 0);

    // A rival ranked first with a line-up of his two starting heroes, and the player ("老玩家", wave 20: the arena opens
    // at wave 19) ranked second; the server's clock runs with the game's from noon, or from the time the setup gives.
    static Game InArena(Action<Server, Player, Player> setup = null, Func<DateTime> from = null)
    {
        Player rival = null;
        Game g = new Game(s =>
        {
            rival = s.AddPlayer("s2", "rival01", "pass02", "对手");
            rival.Num = 20;
            // The rival's line-up takes the Id of every hero he owns. A test that wants him to
            // field a single card removes one entry (RemoveAt(0)) or clears the list and adds its
            // own.
            rival.Arena.LineUp.AddRange(rival.Heroes.Select(h => h.Id));
            Player me = s.AddPlayer("s2", "hero01", "pass01", "老玩家");
            me.Num = 20;
            // Adding Time.time makes the server's Now move with simulated time: from a start of
            // 20:59, a one-minute wait reaches 21:00. The optional setup runs after this, so it
            // can override Num, line-ups or the rival set above.
            s.Now = () => (from == null ? Noon : from()).AddSeconds(Time.time);
            setup?.Invoke(s, me, rival);
        });
        // The two clicks open the arena tab and then the PK toggle. Each one-second wait gives the
        // panel time to appear before the test clicks inside it.
        FightTests.LogIn(g);
        g.Click("ButtonCompetitive_1");
        g.Wait(1);
        g.Click("Toggle_Pk");
        g.Wait(1);
        return g;
    }

    /// <summary>
    /// Both helpers look the player up on the server by account name at each call, so assertions
    /// see the record as it stands after a fight or purchase.
    /// </summary>
    static Player Me(Game g) { return g.Server.Player("hero01"); }
    static Player Rival(Game g) { return g.Server.Player("rival01"); }
    /// <summary>
    /// Maps catalog table ids to the player's own hero instance ids and appends them to his
    /// line-up. First throws InvalidOperationException when the player owns no hero of a given
    /// table, so pass only tables among his heroes.
    /// </summary>
    static void LineUp(Player p, params int[] tables) { p.Arena.LineUp.AddRange(tables.Select(t => p.Heroes.First(h => h.TableId == t).Id)); }

    // Challenges the rival and waits for the fight to end in the result panel.
    static void Challenge(Game g, float seconds = 60)
    {
        // The rival's row is named by his player Id. The default 60 seconds lets the fights in
        // these tests reach the result panel; tests that expect a refusal pass 1 or 0.5 so that
        // only the tip appears.
        g.Click("Parent/ClipPanel/Gird/" + Rival(g).Id);
        g.Click("FightDialog/ButtonFight");
        g.Wait(seconds);
    }

    /// <summary>
    /// Adds one soul of the given table id to the player's store and equips it by the Id that
    /// AddSouls returns.
    /// </summary>
    static void Equip(Server s, Player p, int soul) { p.Arena.Equipped.Add(s.AddSouls(p, soul, 1).Id); }

    /// <summary>
    /// Each entry is one strike. leftHeroId is the striking hero (the alternation test bears this
    /// out) and atkHp is the damage dealt (395 of 500 remains after a 105 strike). The tests also
    /// read atkType, skillId and the flags shanbi, baoji, gedang and rightSiwang.
    /// </summary>
    static JsonData Strikes() { return TFPKManager.instance.resultJsonDaata["battleProgressList"]; }

    /// <summary>
    /// Straight after entering, with no fight yet: the player is second, has the full ten tries,
    /// and the rival's row in the challenge list is keyed by his Id.
    /// </summary>
    [Fact]
    public void EnteringTheArenaShowsRankTriesAndTheRivalAhead()
    {
        using (Game g = InArena())
        {
            Assert.Equal("[3b2920]初级竞技场", g.Text("PKFight_ui/TargetWindow/Title/name"));
            Assert.Equal("当前排名: 2", g.Text("Reward/LabelLevel"));
            Assert.Equal("剩余次数: 10", g.Text("RemaTime/leftTime"));
            Assert.Equal("第一名 对手", g.Text("RankList/Rank1/Label"));
            Assert.Equal("对手", g.Text("Parent/ClipPanel/Gird/" + Rival(g).Id + "/Name"));
            Assert.NotNull(TFPKManager.instance);
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>
    /// Num 13 is below wave 19, so the click only shows a warning. The arena panel never opens, and
    /// no jingjichang request of type enter reaches the server.
    /// </summary>
    [Fact]
    public void TheArenaStaysClosedBeforeWave19()
    {
        using (Game g = InArena((s, me, rival) => me.Num = 13))
        {
            Assert.Equal("通关“波拉”后开放", g.Text("Magic_ui/WarnWords/LabelText"));
            Assert.False(g.Has("PKFight_ui"));
            Assert.DoesNotContain(g.Server.Received, r => r.Module == "jingjichang" && r.Get("type") == "enter");
        }
    }

    /// <summary>
    /// Picking the first two blocks of the line-up panel shows 2 of 9 slots used. After Sure, the
    /// server's line-up holds the Id of each hero the player owns (both starting heroes), compared
    /// without regard to order, and the client's selection also holds two.
    /// </summary>
    [Fact]
    public void TheLineUpPanelSavesTheChosenHeroes()
    {
        using (Game g = InArena())
        {
            g.Click("ButtonOutbound");
            g.Click("GoFightPanel/Heroes/Gird/Page1/block0");
            g.Click("GoFightPanel/Heroes/Gird/Page1/block1");
            Assert.Equal("2/9", g.Text("GoFightPanel/HeroNum"));
            g.Click("GoFightPanel/Sure");
            g.Wait(1);
            Assert.False(g.Has("GoFightPanel"));
            Assert.True(g.Has("PKFight_ui/TargetWindow"));
            Assert.Equal(Me(g).Heroes.Select(h => h.Id).OrderBy(i => i), Me(g).Arena.LineUp.OrderBy(i => i));
            Assert.Equal(2, TFPKManager.instance.lsSelectHero.Count);
        }
    }

    /// <summary>
    /// After 5 seconds the fight panel already shows both teams and the challenger's second card.
    /// The win pays 1000 gold into the server record and swaps the ranks (player 1, rival 2). It
    /// also starts a streak of 1, puts the record line at the top of the list, and adds one to the
    /// counter keyed by "pk " plus the server's date.
    /// </summary>
    [Fact]
    public void AChallengePlaysTheCardFightAndEndsInTheResultPanel()
    {
        using (Game g = InArena((s, me, rival) => LineUp(me, 10101, 10201)))
        {
            int gold = Me(g).Gold;
            g.Click("Parent/ClipPanel/Gird/" + Rival(g).Id);
            g.Click("FightDialog/ButtonFight");
            g.Wait(5);
            Assert.Equal("老玩家", g.Text("PKFightPanel/LeftTeam/Label1"));
            Assert.Equal("LV:1 [FF0000]VIP:0[-] 排名:1", g.Text("PKFightPanel/RightTeam/Label2"));
            Assert.True(g.Has("PKFightPanel/Cards/left2"));
            g.Wait(60);
            Assert.True(g.Has("PKResultPanel/AniPanel/Win"));
            Assert.Equal("1000", g.Text("PKResultPanel/AniPanel/Gold"));
            Assert.Equal(gold + 1000, Me(g).Gold);
            g.Click("PKResultPanel/AniPanel/CloseButton");
            g.Wait(2);
            Assert.Equal("当前排名: 1", g.Text("Reward/LabelLevel"));
            Assert.Equal("连    胜: 1", g.Text("Reward/LabelWill"));
            Assert.StartsWith("你对[feec02]【对手】[-]发起挑战 [3af508]你战胜了[-]，排名上升到", g.Text("PkPanel/ClipPanel/Gird/item_0/LabelDesc"));
            Assert.Equal(2, Rival(g).Arena.Rank);
            Assert.Equal(1, Me(g).Counters["pk " + Noon.ToString("yyyy-MM-dd")]);   // the day task of arena challenges
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EvenCardsTakeTurnsFromTheChallengerAndEveryFifthStrikeIsTheSkill()
    {
        // One card each: the player fields table 10101 with a level-1 attack soul, which the fight
        // panel lists, and the rival drops his first hero. The loop polls the rival card's HP
        // slider every 0.1 s for at most 10 s until it drops below full; 395/500 is a 500-point
        // card after the first 105-point strike.
        using (Game g = InArena((s, me, rival) =>
        {
            LineUp(me, 10101);
            Equip(s, me, 1);
            rival.Arena.LineUp.RemoveAt(0);
        }))
        {
            int mine = Me(g).Arena.LineUp[0], his = Rival(g).Arena.LineUp[0];
            g.Click("Parent/ClipPanel/Gird/" + Rival(g).Id);
            g.Click("FightDialog/ButtonFight");
            g.Wait(3);
            Assert.Equal("[00e003]攻击战魂LV:1", g.Text("PKFightPanel/LeftPKSpirit/Spirit/1/LabelType"));
            for (int i = 0; i < 100 && g.Host.Find("Cards/right1/HP").GetComponent<UISlider>().value == 1; i++) g.Wait(0.1f);
            Assert.Equal(395f / 500, g.Host.Find("Cards/right1/HP").GetComponent<UISlider>().value, 3);
            g.Wait(60);
            JsonData strikes = Strikes();
            Assert.Equal(9, strikes.Count);
            // Strikes alternate, starting with the challenger: even indexes belong to the player's
            // card and odd ones to the rival's, nine in all.
            for (int i = 0; i < 9; i++) Assert.Equal(i % 2 == 0 ? mine : his, (int)strikes[i]["leftHeroId"]);
            Assert.Equal(105, (int)strikes[0]["atkHp"]);
            Assert.Equal(100, (int)strikes[1]["atkHp"]);
            // Index 8 is the challenger's fifth strike (indexes 0, 2, 4, 6, 8) and the one that
            // differs: type 2 with skill 1 after the type-1 strike at index 7. It deals 157 and
            // sets rightSiwang, ending the fight in the player's favour.
            Assert.Equal(1, (int)strikes[7]["atkType"]);
            Assert.Equal(2, (int)strikes[8]["atkType"]);
            Assert.Equal(1, (int)strikes[8]["skillId"]);
            Assert.Equal(157, (int)strikes[8]["atkHp"]);
            Assert.Equal(1, (int)strikes[8]["rightSiwang"]);
            Assert.True(g.Has("PKResultPanel/AniPanel/Win"));
            Assert.Equal(1, Me(g).Arena.Rank);
        }
    }

    [Fact]
    public void TheFasterCardStrikesFirstAndALostFightKeepsTheRanks()
    {
        // The rival's only card is a newly hired hero of table 40501, and it strikes first (index
        // 0, 160 damage), so the rival holds the even indexes. Index 6, his fourth strike, ends
        // the fight. A loss pays 300 gold, leaves the player second and resets his streak to 0.
        using (Game g = InArena((s, me, rival) =>
        {
            LineUp(me, 10201);
            rival.Arena.LineUp.Clear();
            rival.Arena.LineUp.Add(rival.Hire(40501, s.Catalog).Id);
        }))
        {
            Challenge(g);
            JsonData strikes = Strikes();
            Assert.Equal(7, strikes.Count);
            Assert.Equal(Rival(g).Arena.LineUp[0], (int)strikes[0]["leftHeroId"]);
            Assert.Equal(160, (int)strikes[0]["atkHp"]);
            Assert.Equal(1, (int)strikes[6]["rightSiwang"]);
            Assert.False(TFPKManager.instance.isLeftWin);
            Assert.True(g.Has("PKResultPanel/AniPanel/Fail"));
            Assert.Equal("300", g.Text("PKResultPanel/AniPanel/Gold"));
            Assert.Equal(2, Me(g).Arena.Rank);
            Assert.Equal(0, Me(g).Arena.WinStreak);
        }
    }

    [Fact]
    public void SoulsRatesBringDodgesCriticalHitsAndBlocks()
    {
        // The player's card carries soul 7 and the rival's carries souls 6 and 8, the three souls
        // that the silver-medal test below buys.
        using (Game g = InArena((s, me, rival) =>
        {
            LineUp(me, 10101);
            Equip(s, me, 7);
            rival.Arena.LineUp.RemoveAt(0);
            Equip(s, rival, 6);
            Equip(s, rival, 8);
        }))
        {
            Challenge(g);
            JsonData strikes = Strikes();
            // Index 2 is flagged as dodged and deals 0. Index 4 is both a critical hit and blocked
            // and still deals 100. Index 8 deals 150 with none of the three flags set.
            Assert.Equal(new[] { 100, 100, 0, 100, 100, 100, 0, 100, 150, 150 }, Enumerable.Range(0, strikes.Count).Select(i => (int)strikes[i]["atkHp"]));
            Assert.Equal(1, (int)strikes[2]["shanbi"]);
            Assert.Equal(1, (int)strikes[4]["baoji"]);
            Assert.Equal(1, (int)strikes[4]["gedang"]);
            Assert.Equal(0, (int)strikes[8]["baoji"] + (int)strikes[8]["gedang"] + (int)strikes[8]["shanbi"]);
            Assert.True(g.Has("PKResultPanel/AniPanel/Fail"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AChallengeNeedsBothLineUpsAndNoSettlementHour()
    {
        // The clock starts at 20:59 (noon plus 8 h 59 min). First the player has no line-up, so
        // the tip asks him to pick one and its button opens the line-up panel. Once he picks a
        // hero, the refusal moves to the rival's empty line-up. After the rival gets one, the
        // one-minute wait puts the server inside the 21:00–21:30 window named in the tip. Fought
        // staying 0 shows that no refused challenge is counted.
        using (Game g = InArena((s, me, rival) => rival.Arena.LineUp.Clear(), () => Noon.AddHours(8).AddMinutes(59)))
        {
            Challenge(g, 1);
            Assert.Equal("请先选择出战魔导士再PK战斗!", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            Assert.True(g.Has("GoFightPanel"));
            g.Click("GoFightPanel/Heroes/Gird/Page1/block0");
            g.Click("GoFightPanel/Sure");
            g.Wait(1);
            Challenge(g, 1);
            Assert.Equal("对方还未选择出战魔导士,暂不能PK对方!", g.Text("TipPanel/Panel/Label2"));
            g.Click("TipPanel/Panel/Sure");
            LineUp(Rival(g), 10101);
            g.Wait(60);   // 21:00 on the server's clock
            Challenge(g, 1);
            Assert.Equal("结算期间(21:00-21:30)不能PK战斗!", g.Text("TipPanel/Panel/Label2"));
            Assert.Equal(0, Me(g).Arena.Fought);
        }
    }

    [Fact]
    public void ARecordedFightReplaysWithoutAResultOrReward()
    {
        // After a win, the record's replay button (item_0/1) plays the same fight again. When it
        // ends the arena window returns with no result panel, gold is unchanged, and Fought stays
        // at the 1 from the real fight.
        using (Game g = InArena((s, me, rival) => LineUp(me, 10101, 10201)))
        {
            Challenge(g);
            g.Click("PKResultPanel/AniPanel/CloseButton");
            g.Wait(2);
            int gold = Me(g).Gold;
            g.Click("PkPanel/ClipPanel/Gird/item_0/1");
            g.Wait(5);
            Assert.Equal("LV:1 [FF0000]VIP:0[-] 排名:2", g.Text("PKFightPanel/LeftTeam/Label2"));
            Assert.False(g.Has("PKFight_ui/TargetWindow"));
            g.Wait(60);
            Assert.False(g.Has("PKFightPanel"));
            Assert.False(g.Has("PKResultPanel"));
            Assert.True(g.Has("PKFight_ui/TargetWindow"));
            Assert.Equal(gold, Me(g).Gold);
            Assert.Equal(1, Me(g).Arena.Fought);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheRewardBoxPaysYesterdaysRankOnce()
    {
        // A yesterday rank of 2 pays 9000 gold and 18 of kind 11, item 101 (the medals that the
        // exchange spends). It also turns the box sprite to "52" and sets Received.
        using (Game g = InArena((s, me, rival) => me.Arena.YesterdayRank = 2))
        {
            int gold = Me(g).Gold;
            Assert.Equal("领奖排名: 2", g.Text("Reward/yesterdayRank"));
            g.Click("Reward/MyBox");
            g.Wait(1);
            Assert.Equal("9000", g.Text("SignInDialog/Text/Gold"));
            Assert.Equal(gold + 9000, Me(g).Gold);
            Assert.Equal(18, Me(g).Count(11, 101));
            Assert.Equal("52", g.Host.Find("Reward/MyBox/Background").GetComponent<UISprite>().spriteName);
            Assert.True(Me(g).Arena.Received);
        }
    }

    [Fact]
    public void ATicketBuysAnExtraTryUpToTheVipLimit()
    {
        // VIP 1 with two tickets (kind 11, item 51): the dialog shows 0 of 1 extra tries used.
        // Using a ticket raises the tries from 10 to 11 and spends it. A second request is refused
        // with a warning although one ticket is left, and Added stays 1.
        using (Game g = InArena((s, me, rival) => { me.Vip = 1; me.Give(11, 51, 2); }))
        {
            g.Click("RemaTime/ButtonAdd");
            g.Wait(1);
            Assert.Equal("今日已额外战斗次数 0/1", g.Text("UsePropDialog/LabelNumber"));
            g.Click("UsePropDialog/BtnUse");
            g.Wait(0.5f);
            Assert.Equal("剩余次数: 11", g.Text("RemaTime/leftTime"));
            Assert.Equal(1, Me(g).Count(11, 51));
            g.Click("RemaTime/ButtonAdd");
            g.Wait(0.5f);
            Assert.Equal("今日次数已用完，请明日再来", g.Text("PKFight_ui/WarnWords/LabelText"));
            Assert.Equal(1, Me(g).Arena.Added);
        }
    }

    [Fact]
    public void WithoutVipNoExtraTryIsOffered()
    {
        // At VIP 0 the add button opens the pay dialog, and the client sends no enterExchange
        // request.
        using (Game g = InArena())
        {
            g.Click("RemaTime/ButtonAdd");
            Assert.Equal("成为VIP才能增加您的额外战斗次数！", g.Text("PayDialog/Desc"));
            Assert.DoesNotContain(g.Server.Received, r => r.Get("type") == "enterExchange");
        }
    }

    [Fact]
    public void AFightStartsACooldownThatAHasteCharmClears()
    {
        // After a fight the cooldown timer reads 08 or 09 minutes, and a second challenge gets the
        // cooldown warning. The haste charm (kind 11, item 52) removes the timer, is used up, and
        // puts CoolUntil before the server's now. The tries read 9 because only the first fight
        // used one.
        using (Game g = InArena((s, me, rival) => { LineUp(me, 10101, 10201); me.Give(11, 52, 1); }))
        {
            Challenge(g);
            g.Click("PKResultPanel/AniPanel/CloseButton");
            g.Wait(2);
            Assert.Matches("^0[89]:[0-5][0-9]$", g.Text("PKFight_ui/SpeedUp/Time"));
            Challenge(g, 0.5f);
            Assert.Equal("还在冷却时间，使用加速符可加速冷却时间", g.Text("PKFight_ui/WarnWords/LabelText"));
            g.Click("RemaTime/ButtonSpeedUp");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(0.5f);
            Assert.False(g.Has("PKFight_ui/SpeedUp"));
            Assert.Equal("剩余次数: 9", g.Text("RemaTime/leftTime"));
            Assert.Equal(0, Me(g).Count(11, 52));
            Assert.True(Me(g).Arena.CoolUntil < g.Server.Now());
        }
    }

    [Fact]
    public void ANewDayKeepsYesterdaysRanksAndRefillsTheTries()
    {
        // The clock starts at 23:49, and the 60-second fight plus the 600-second wait bring it to
        // midnight (23:49 + 1 min + 10 min), the earlier waits having already pushed it a little
        // further. Once the day turns, the tries are back to 10 and the ranks from the fight
        // (player 1, rival 2) become yesterday's ranks.
        using (Game g = InArena((s, me, rival) => LineUp(me, 10101, 10201), () => Noon.AddHours(11).AddMinutes(49)))
        {
            Challenge(g);
            g.Wait(600);   // past the cooldown and midnight on the server's clock
            g.Click("PKResultPanel/AniPanel/CloseButton");
            g.Wait(2);
            Assert.Equal("剩余次数: 10", g.Text("RemaTime/leftTime"));
            Assert.Equal("领奖排名: 1", g.Text("Reward/yesterdayRank"));
            Assert.Equal(2, Rival(g).Arena.YesterdayRank);
        }
    }

    [Fact]
    public void TheRankingShowsYesterdayAndTheRealTimeRanks()
    {
        // Yesterday's ranking puts the player in the top row and the rival second in the list. The
        // real-time tab puts the rival first, with 200 in column Five, and shows the player's own
        // rank as 2. Closing it returns to the arena window.
        using (Game g = InArena((s, me, rival) => { me.Arena.YesterdayRank = 1; rival.Arena.YesterdayRank = 2; }))
        {
            g.Click("TargetWindow/ButtonRank");
            g.Wait(1);
            Assert.Equal("老玩家", g.Text("WholeSuitPanel/item_0/Player1/Name"));
            Assert.Equal("[e730e4]对手", g.Text("WholeSuitPanel/Panelparent/Panel/ClipPanel/Gird/Page_0/item_1/Two"));
            g.Click("ButtonS/Toggle_RealTime");
            g.Wait(1);
            Assert.Equal("[f9b232]对手", g.Text("RealTimePanel/Pageparent/Page_0/rank0/Two"));
            Assert.Equal("[f9b232]200", g.Text("RealTimePanel/Pageparent/Page_0/rank0/Five"));
            Assert.Equal("2", g.Text("RealTimePanel/MyRank/Label"));
            g.Click("PKRank_ui/TargetWindow/CloseButton");
            g.Wait(1);
            Assert.True(g.Has("PKFight_ui/TargetWindow"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheRealTimeRankingTurnsAPageOnAndBack()
    {
        // Eight more wave-20 players make ten in the ranking, enough for a second page. Turning
        // right puts 其他7 in the second row of that page, and turning left brings the rival back to
        // the top row.
        using (Game g = InArena((s, me, rival) => { for (int i = 0; i < 8; i++) s.AddPlayer("s2", "other0" + i, "pass", "其他" + i).Num = 20; }))
        {
            g.Click("TargetWindow/ButtonRank");
            g.Wait(1);
            g.Click("ButtonS/Toggle_RealTime");
            g.Wait(1);
            g.Click("RealTimePanel/ButtonRight");
            g.Wait(1);
            Assert.Equal("其他7", g.Text("RealTimePanel/Pageparent/Page_0/rank1/Two"));
            g.Click("RealTimePanel/ButtoncLeft");
            g.Wait(1);
            Assert.Equal("[f9b232]对手", g.Text("RealTimePanel/Pageparent/Page_0/rank0/Two"));
        }
    }

    [Fact]
    public void WarSoulsCombineByThreesAndEquip()
    {
        // Four table-1 attack souls and one table-2 soul. Combining the first stack takes three of
        // its four and makes one table-4 soul shown as level 2, so the store holds tables 1, 2 and
        // 4 once each. Rows are found through their Icon_ child, so the test does not depend on
        // row order. Equipping the new soul gives the +10% attack line.
        using (Game g = InArena((s, me, rival) => { s.AddSouls(me, 1, 4); s.AddSouls(me, 2, 1); }))
        {
            g.Click("TargetWindow/ButtonSoul");
            g.Wait(1);
            string attack = "Page_0/" + g.Host.Find("Icon_1").transform.parent.name;
            g.Click(attack);
            g.Click("Dialog/ButtonS/BtnOtherLeft");
            g.Wait(1);
            Assert.Equal("1", g.Text(attack + "/LabeNumber"));
            string better = "Page_0/" + g.Host.Find("Icon_4").transform.parent.name;
            Assert.Equal("[00f2ff]攻击战魂 Lv2", g.Text(better + "/LabelType"));
            Assert.Equal(new[] { 1, 1, 1 }, Me(g).Arena.Souls.OrderBy(x => x.TableId).Select(x => x.Count));
            g.Click(better);
            g.Click("Dialog/ButtonS/BtnOtherRight");
            g.Wait(1);
            Assert.Equal("[00f2ff]攻击战魂 Lv2", g.Text("SoulItemS/SoulItem_0/LabelType"));
            Assert.StartsWith("攻    击 [00CDCD]+10%", g.Text("PKSoul_ui/TargetWindow/AttackPowerLeft"));
            Assert.Equal(4, Me(g).Arena.Souls.Single(x => Me(g).Arena.Equipped.Contains(x.Id)).TableId);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void CombineAllTurnsEveryStackOfThreeIntoTheNextLevel()
    {
        // Combine all acts on each stack of three or more. Table 1 (3) becomes one table 4, table
        // 2 (4) becomes one table 5 and keeps one, and the single table 3 stays. The client's soul
        // list then holds the same four stacks.
        using (Game g = InArena((s, me, rival) => { s.AddSouls(me, 1, 3); s.AddSouls(me, 2, 4); s.AddSouls(me, 3, 1); }))
        {
            g.Click("TargetWindow/ButtonSoul");
            g.Wait(1);
            g.Click("PKSoul_ui/TargetWindow/ButtonCom");
            g.Wait(1);
            Assert.Equal(new[] { "2:1", "3:1", "4:1", "5:1" }, Me(g).Arena.Souls.OrderBy(x => x.TableId).Select(x => x.TableId + ":" + x.Count));
            Assert.Equal(4, PKDataManage.Instance.m_ServerSoulData_List.Count);
        }
    }

    [Fact]
    public void CombineAllWithOneStackOfThreeCombinesThatStack()
    {
        // Only the table-2 stack holds three, so it alone becomes a table-5 soul and the single
        // table-1 soul is left. The new soul's row appears on the first page.
        using (Game g = InArena((s, me, rival) => { s.AddSouls(me, 1, 1); s.AddSouls(me, 2, 3); }))
        {
            g.Click("TargetWindow/ButtonSoul");
            g.Wait(1);
            g.Click("PKSoul_ui/TargetWindow/ButtonCom");
            g.Wait(1);
            Assert.Equal(new[] { "1:1", "5:1" }, Me(g).Arena.Souls.OrderBy(x => x.TableId).Select(x => x.TableId + ":" + x.Count));
            Assert.True(g.Has("Page_0/" + g.Host.Find("Icon_5").transform.parent.name + "/LabelType"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void SilverMedalsBuyTheDodgeCriticalHitAndBlockSoulsThatAreThenEquipped()
    {
        // 240 silver medals (kind 11, item 102) buy one each from rows 8, 9 and 10 and are spent
        // down to 0, giving souls 6, 7 and 8. Each pass then equips the first row of the soul
        // page, so three passes equip all three, and the panel shows +50% for critical hit, dodge
        // and block.
        using (Game g = InArena((s, me, rival) => me.Give(11, 102, 240)))
        {
            g.Click("TargetWindow/ButtonExchange");
            g.Wait(1);
            g.Click("Toggle_Medium");
            g.Wait(1);
            foreach (string row in new[] { "Btn_8", "Btn_9", "Btn_10" })
            {
                g.Click(row);
                g.Click("InputNumber/BtnExchange");
                g.Wait(1);
                g.Click("InputNumber/BtnCancel");
                g.Wait(1);
            }
            Assert.Equal(new[] { 6, 7, 8 }, Me(g).Arena.Souls.Select(x => x.TableId).OrderBy(x => x));
            Assert.Equal(0, Me(g).Count(11, 102));
            g.Click("Exchange_ui/TargetWindow/CloseButton");
            g.Click("TargetWindow/ButtonSoul");
            g.Wait(1);
            for (int i = 0; i < 3; i++)
            {
                g.Click("Page_0/item_0");
                g.Click("Dialog/ButtonS/BtnOtherRight");
                g.Wait(1);
            }
            Assert.Equal(3, Me(g).Arena.Equipped.Count);
            Assert.Contains("暴    击 [00CDCD]+50%", g.Text("PKSoul_ui/TargetWindow/AttackPowerLeft"));
            Assert.Contains("闪    避 [00CDCD]+50%", g.Text("PKSoul_ui/TargetWindow/AttackPowerRight"));
            Assert.Contains("格    挡 [00CDCD]+50%", g.Text("PKSoul_ui/TargetWindow/AttackPowerRight"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void MedalsBuyTheExchangeRows()
    {
        // Row 2 starts at quantity 1. Two Adds make it 3, and the label's 60 of 150 means 20
        // medals each, leaving 90 medals and 3 of item 53. On row 3, Add shows the shortage
        // warning, the buy takes one table-1 soul for 50 (90 → 40), and a further buy with 40
        // medals is refused with the medals unchanged.
        using (Game g = InArena((s, me, rival) => me.Give(11, 101, 150)))
        {
            g.Click("TargetWindow/ButtonExchange");
            g.Wait(1);
            Assert.Equal("剩余令牌: 150", g.Text("Exchange_ui/TargetWindow/LabelNumber"));
            g.Click("Btn_2");
            g.Click("InputNumber/Add");
            g.Click("InputNumber/Add");
            Assert.Equal("消耗 60/150", g.Text("Exchange_ui/InputNumber/Label"));
            g.Click("InputNumber/BtnExchange");
            g.Wait(0.5f);
            Assert.Equal("兑换成功", g.Text("Exchange_ui/WarnWords/LabelText"));
            Assert.Equal("剩余令牌: 90", g.Text("Exchange_ui/TargetWindow/LabelNumber"));
            Assert.Equal(3, Me(g).Count(11, 53));
            g.Click("InputNumber/BtnCancel");
            g.Wait(1);
            g.Click("Btn_3");
            g.Click("InputNumber/Add");
            Assert.Equal("令牌不足", g.Text("Exchange_ui/WarnWords/LabelText"));
            g.Click("InputNumber/BtnExchange");
            g.Wait(0.5f);
            Assert.Equal(1, Me(g).Arena.Souls.Single(x => x.TableId == 1).Count);
            Assert.Equal(40, Me(g).Count(11, 101));
            g.Click("InputNumber/BtnExchange");
            g.Wait(0.5f);
            Assert.Equal("兑换材料不足", g.Text("Exchange_ui/WarnWords/LabelText"));
            Assert.Equal(40, Me(g).Count(11, 101));
            Assert.Empty(Engine.Errors);
        }
    }
}
