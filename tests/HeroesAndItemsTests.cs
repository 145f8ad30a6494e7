/*
 * UI tests of the hero, equipment, backpack, Midas and treasure-hunt screens, run against a
 * logged-in veteran player. Each test's callback sets the server-side player before the client
 * starts, then the test drives the client by clicking scene paths and waiting simulated seconds.
 * Checks are made on both sides: the server's player record (gold, bag, heroes, counters) and the
 * client's labels and hero data. Cell turns a server object id into the path of the grid cell that
 * shows it, so a test can click one particular hero or prop. Some refusal tests compare
 * Server.Received counts before and after a click to show that no request left the client.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroesAndItemsTests
{
    // A player past the tutorial, logged in at the main menu; set lets a test give what it needs first.
    static Game Veteran(Action<GameServer.Player, GameServer.Server> set)
    {
        // Game.Veteran applies its own setup (Level = 30) before the server callback, so set sees
        // level 30 and can still override it; s.Player finds the record that Game.Veteran has just
        // added.
        Game g = Game.Veteran(p => p.Level = 30, s => set(s.Player("hero01"), s));
        // Every test built here starts with the notice panel closed, and Wait(3) gives that close
        // simulated time before the caller acts.
        g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
        g.Wait(3);
        return g;
    }

    /// <summary>
    /// Returns the server's live record, so checks made after a click see whatever the client's
    /// requests changed.
    /// </summary>
    static GameServer.Player P(Game g) { return g.Server.Player("hero01"); }

    // The hero, or item, grid cell showing the object of that server id.
    static string Cell(Game g, string window, int id)
    {
        // First throws if no line of Show() lies under that window and ends in "/" plus the id, so
        // a missing hero or prop fails the test here.
        string line = g.Show().Split('\n').First(l => l.StartsWith("UI/" + window + "/") && l.EndsWith("/" + id));
        // Drops the three-character "UI/" prefix and the final "/id" segment; for example
        // "UI/Hero_ui/G/item_2/57" becomes "Hero_ui/G/item_2", a path Click accepts.
        return line.Substring(3, line.LastIndexOf('/') - 3);
    }

    static void Menu(Game g, string button)
    {
        // Clicks a menu button, then waits one simulated second so the window it opens is in place
        // before the next lookup.
        g.Click(button);
        g.Wait(1);
    }

    [Fact]
    public void AHeroWearsAndTakesOffEquipmentAndIsDismissed()
    {
        // The hired hero (table id 20201) becomes Heroes.Last(), and the single type-31 prop is
        // the only item the equip window lists at item_0.
        using (Game g = Veteran((p, s) => { p.Give(31, 10001, 1); p.Hire(20201, s.Catalog); }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes.Last();
            Menu(g, "ButtonCare_0");
            g.Click(Cell(g, "Hero_ui", h.Id));
            Assert.Equal("[00e003]赵霆【C级】", g.Text("HeroElement/Role_Name"));
            // Equipping writes both sides of the link on the server: the prop's OwnerHeroId and
            // the hero's first Equip slot.
            g.Click("EquipList/equip1");
            g.Wait(1);
            g.Click("EquipWindow/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0");
            g.Click("Dialog/ButtonS/BtnEquip");
            g.Wait(1);
            GameServer.Prop sword = p.Bag.Single(b => b.Type == 31);
            Assert.Equal(h.Id, sword.OwnerHeroId);
            Assert.Equal(sword.Id, h.Equip[0]);
            // The slot gains a child named after the prop's id, and the equip window closes once
            // the prop is worn.
            Assert.True(g.Has("EquipList/equip1/" + sword.Id));
            Assert.False(g.Has("EquipWindow"));

            // Dismissal is refused while the hero still wears something, and the hero stays in the
            // server's list.
            g.Click("ButtonFire");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(1);
            Assert.Equal("该魔导士身上有装备不能解雇", g.Text("WarnWords/LabelText"));
            Assert.Contains(h, p.Heroes);

            // Unloading resets OwnerHeroId to 0 and puts the slot's empty background sprite back,
            // which clears the way for the second dismissal.
            g.Click("EquipList/equip1");
            g.Click("Dialog/ButtonS/BtnUnlod");
            g.Wait(1);
            Assert.Equal(0, sword.OwnerHeroId);
            Assert.Equal("ground_1", g.Host.Find("EquipList/equip1/Background").GetComponent<UISprite>().spriteName);

            g.Click("ButtonFire");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(1);
            Assert.DoesNotContain(h, p.Heroes);
            // After the dismissal, both the client's hero data and the count label drop back to
            // the veteran's two heroes.
            Assert.Equal(2, HeroDataManage.GetInstance.GetAllHeroData().Count);
            Assert.Equal("[ffc400]2/11", g.Text("Center/Label_Count"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AStartingHeroCannotBeDismissed()
    {
        // With no extra hero, the care window opens on a starting hero; the client refuses in its
        // dialog and offers no confirm button.
        using (Game g = Veteran((p, s) => { }))
        {
            Menu(g, "ButtonCare_0");
            g.Click("ButtonFire");
            Assert.Equal("该魔导士不能被解雇", g.Text("Dialog/LabelMessage"));
            Assert.False(g.Has("Dialog/ButtonS/BtnSure"));
        }
    }

    static void OpenAdvance(Game g, GameServer.Hero h)
    {
        Menu(g, "ButtonCare_0");
        g.Click(Cell(g, "Hero_ui", h.Id));
        Menu(g, "ButtonAdvance");
    }

    [Fact]
    public void AHeroAdvancesForExploitUntilItsLevelFallsShort()
    {
        // Hero level 12 meets the first step's level 10 but not the second step's 25, and 1000
        // exploit pays the first step's 100.
        using (Game g = Veteran((p, s) => { p.Exploit = 1000; p.Heroes[0].Level = 12; }))
        {
            GameServer.Hero h = P(g).Heroes[0];
            OpenAdvance(g, h);
            Assert.Equal("中阶魔导士 进阶条件\n魔导士等级达到 10 级，消耗 100点 功勋", g.Text("LabelS/Label_Bottom"));
            g.Click("Center/ButtonAdvance");
            g.Wait(1);
            Assert.Equal(2, h.VocationLevel);
            // 1000 - 100 = 900, shown both on the server and in the top-left label.
            Assert.Equal(900, P(g).Exploit);
            Assert.Equal("900", g.Text("TopLeftAnchor/Element/Exploit/Label"));
            Assert.Equal("高阶魔导士 进阶条件\n魔导士等级达到 25 级，消耗 300点 功勋", g.Text("LabelS/Label_Bottom"));
            Assert.Empty(Engine.Errors);

            // The second step needs level 25, so the hero at 12 is refused and its vocation level
            // stays at 2.
            g.Click("Center/ButtonAdvance");
            g.Wait(1);
            Assert.Equal("魔导士未达到进阶等级", g.Text("WarnWords/LabelText"));
            Assert.Equal(2, h.VocationLevel);
        }
    }

    [Fact]
    public void AdvancingWithoutTheExploitIsRefused()
    {
        // 50 exploit is below the 100 that the first advance costs, so nothing is spent and the
        // vocation level stays at 1.
        using (Game g = Veteran((p, s) => { p.Exploit = 50; p.Heroes[0].Level = 12; }))
        {
            GameServer.Hero h = P(g).Heroes[0];
            OpenAdvance(g, h);
            g.Click("Center/ButtonAdvance");
            g.Wait(1);
            Assert.Equal("功勋不够", g.Text("WarnWords/LabelText"));
            Assert.Equal(1, h.VocationLevel);
            Assert.Equal(50, P(g).Exploit);
        }
    }

    // 林风 evolves into 林啸 using three 苏雪 (needHero) and three one-star heroes (randHero), for 5000 gold and 100 exploit.
    static void Evolvable(GameServer.Player p, GameServer.Server s)
    {
        // Level 12 and exactly 100 exploit meet the evolution's demands, and the six hires supply
        // the heroes the evolution window consumes.
        p.Heroes[0].Level = 12;
        p.Exploit = 100;
        for (int i = 0; i < 3; i++) { p.Hire(10301, s.Catalog); p.Hire(10201, s.Catalog); }
    }

    static void OpenEvolution(Game g)
    {
        Menu(g, "ButtonCare_0");
        g.Click(Cell(g, "Hero_ui", P(g).Heroes[0].Id));
        Menu(g, "ButtonEvolution");
        // Slots item3 to item5 each take the first hero that RandHeroWindow offers, so the three
        // random-hero places are filled before the evolve button is pressed.
        for (int i = 3; i < 6; i++)
        {
            Menu(g, "Items/item" + i);
            g.Click("RandHeroWindow/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0");
            g.Click("RandHeroWindow/Dialog/ButtonS/BtnSure");
            g.Wait(1);
        }
    }

    [Fact]
    public void AHeroEvolvesUsingUpTheHeroesItNeeds()
    {
        using (Game g = Veteran((p, s) => { Evolvable(p, s); p.Gold = 6000; }))
        {
            GameServer.Player p = P(g);
            OpenEvolution(g);
            g.Click("EvolutionWindow/ButtonEvolution");
            g.Wait(1);
            // The first hero turns from table id 10101 into 20101, and the heroes used up leave
            // the list, so only two remain.
            Assert.Equal(new[] { 20101, 10201 }, p.Heroes.Select(h => h.TableId));
            // 6000 - 5000 = 1000 gold, and 100 - 100 = 0 exploit.
            Assert.Equal(1000, p.Gold);
            Assert.Equal(0, p.Exploit);
            Assert.Equal(new[] { "林啸", "赵雷" }, HeroDataManage.GetInstance.GetAllHeroData().Select(h => h.heroName).OrderBy(n => n));
            Assert.Equal("1000", g.Text("TopLeftAnchor/Element/Gold/Label"));
            Assert.True(g.Has("EvolutionWindow/Animation"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EvolvingWithoutTheGoldIsRefused()
    {
        // 4000 gold is short of the 5000 the evolution costs; an unchanged Received count shows
        // the client refused it without sending a request.
        using (Game g = Veteran((p, s) => { Evolvable(p, s); p.Gold = 4000; }))
        {
            OpenEvolution(g);
            int sent = g.Server.Received.Count;
            g.Click("EvolutionWindow/ButtonEvolution");
            g.Wait(1);
            Assert.Equal("金币不足", g.Text("WarnWords/LabelText"));
            Assert.Equal(sent, g.Server.Received.Count);
            Assert.Equal(10101, P(g).Heroes[0].TableId);
        }
    }

    static void OpenTraining(Game g, GameServer.Hero h)
    {
        Menu(g, "ButtonTrain_1");
        g.Click(Cell(g, "Train_ui", h.Id));
    }

    [Fact]
    public void ATrainedHeroGainsExperienceEachTenMinutesUntilTrainingStops()
    {
        // Starting an eight-hour training costs 1200 gold here: 5000 falls to 3800.
        using (Game g = Veteran((p, s) => { p.Heroes[0].Level = 12; p.Gold = 5000; }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes[0];
            OpenTraining(g, h);
            g.Click("Toggle8H");
            g.Click("TrainingWindow/StartTraining");
            g.Wait(1);
            Assert.Equal(3800, p.Gold);
            // The queue label reads in use over capacity: one of two places taken while training,
            // none after it stops.
            Assert.Equal("[ffd800]1/2", g.Text("TrainingWindow/BottomRightQueue"));
            // Exactly 600 simulated seconds, one ten-minute tick, must add 20 experience on the
            // server and in the client's copy of the hero.
            g.Wait(600);
            Assert.Equal(20, h.Exp);
            Assert.Equal(20, HeroDataManage.GetInstance.GetHeroServerIdData(h.Id).curExp);
            g.Click("TrainingWindow/StopTraining");
            g.Wait(1);
            Assert.Equal("[ffd800]0/2", g.Text("TrainingWindow/BottomRightQueue"));
            Assert.True(g.Has("TrainingWindow/StartTraining"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void LevelUpCardsRaiseAHeroUntilTheCooldownThatASpeedUpCharmClears()
    {
        // Four level-up cards of kind 11/57 and one item of kind 11/52 used for the speed-up.
        using (Game g = Veteran((p, s) => { p.Heroes[0].Level = 12; p.Give(11, 57, 4); p.Give(11, 52, 1); }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes[0];
            OpenTraining(g, h);
            g.Click("GenerallyToggle");
            // Three cards raise the hero from level 12 to 15 and leave one card, shown as "1",
            // before the cooldown brings up ButtonSpeed.
            for (int i = 0; i < 3; i++)
            {
                g.Click("TrainingWindow/StartTraining");
                g.Wait(1);
            }
            Assert.Equal(15, h.Level);
            Assert.Equal("1", g.Text("TrainingInfo/Item/Number_Value"));
            Assert.True(g.Has("TrainingWindow/ButtonSpeed"));
            // The speed-up consumes the 11/52 item and resets the server's "fastAdd" counter to 0,
            // so the start button is usable again.
            g.Click("TrainingWindow/ButtonSpeed");
            g.Wait(1);
            Assert.Equal(0, p.Count(11, 52));
            Assert.Equal(0, p.Counters["fastAdd"]);
            Assert.True(g.Has("TrainingWindow/StartTraining/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AHeroCannotBeRaisedAboveThePlayersLevel()
    {
        // The veteran is level 30, so a hero already at 30 cannot take a card; both the level and
        // the card count stay unchanged.
        using (Game g = Veteran((p, s) => { p.Heroes[0].Level = 30; p.Give(11, 57, 1); }))
        {
            OpenTraining(g, P(g).Heroes[0]);
            g.Click("GenerallyToggle");
            g.Click("TrainingWindow/StartTraining");
            g.Wait(1);
            Assert.Equal("魔导士等级不能超过队长等级", g.Text("WarnWords/LabelText"));
            Assert.Equal(30, P(g).Heroes[0].Level);
            Assert.Equal(1, P(g).Count(11, 57));
        }
    }

    [Fact]
    public void ARecruitOrderBringsTheTavernsHeroesAndOneIsHired()
    {
        // Two recruit orders of kind 11/54; ButtonRecruit1 uses one, and the tavern's price label
        // shows 1000 gold.
        using (Game g = Veteran((p, s) => { p.Give(11, 54, 2); }))
        {
            GameServer.Player p = P(g);
            Menu(g, "ButtonRecrute_5");
            g.Click("ButtonS/ButtonRecruit1");
            g.Wait(1);
            Assert.Equal(1, p.Count(11, 54));
            Assert.Equal("1", g.Text("ButtonS/ButtonRecruit1/Label"));
            Assert.Equal("1000", g.Text("GoldInfo/gold_Value"));
            // The name shown before hiring must match the name of the hero the server adds, in the
            // same colour and grade format.
            string hero = g.Text("HeroElement/Role_Name");
            g.Click("ButtonS/ButtonRecruitment");
            g.Wait(1);
            Assert.Equal(3, p.Heroes.Count);
            // Hiring costs the veteran's whole 1000 gold, leaving 0, and the hero count goes from
            // two to three.
            Assert.Equal(0, p.Gold);
            Assert.Equal(hero, "[00e003]" + HeroDataManage.GetInstance.GetHeroServerIdData(p.Heroes.Last().Id).heroName + "【C级】");
            Assert.Equal(3, HeroDataManage.GetInstance.GetAllHeroData().Count);
            Assert.Equal("0", g.Text("TopLeftAnchor/Element/Gold/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheHighTavernNeedsVipThree()
    {
        // VIP 2 is one short of the level the high tavern needs, so its order of kind 11/56 must
        // stay unspent and no request may be sent.
        using (Game g = Veteran((p, s) => { p.Give(11, 56, 1); p.Vip = 2; }))
        {
            Menu(g, "ButtonRecrute_5");
            int sent = g.Server.Received.Count;
            g.Click("ButtonS/ButtonRecruit3");
            g.Wait(1);
            Assert.Equal("高级招募，VIP3开启！", g.Text("Main_ui/WarnWords/LabelText"));
            Assert.Equal(sent, g.Server.Received.Count);
            Assert.Equal(1, P(g).Count(11, 56));
        }
    }

    const string Stren = "OnlyReinforce/EqupiType/Type1/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0";

    [Fact]
    public void EquipmentIsStrengthenedGainsAStarAndItsCooldownIsSpedUp()
    {
        // Two identical type-31 props: the first is strengthened and then starred, the second is
        // eaten as star material; the 11/52 item pays for the speed-up.
        using (Game g = Veteran((p, s) => { p.Give(31, 10001, 1); p.Give(31, 10001, 1); p.Give(11, 52, 1); p.Gold = 2000; }))
        {
            GameServer.Player p = P(g);
            GameServer.Prop sword = p.Bag.First(b => b.Type == 31);
            Menu(g, "ButtonStrengthe_2");
            g.Click(Stren);
            Assert.Equal("消耗: 200", g.Text("OnlyReinforce/Bottom/LabelValue"));
            // Four strengthenings take the prop from level 1 to 5, each step costing 100 more than
            // the last: 200, 300, 400 and 500.
            for (int i = 0; i < 4; i++)
            {
                g.Click("OnlyReinforce/ButtonStren");
                g.Wait(1);
            }
            Assert.Equal(5, sword.Level);
            // 2000 - 1400 = 600, matched by the top-left gold label.
            Assert.Equal(2000 - 200 - 300 - 400 - 500, p.Gold);
            Assert.Equal("600", g.Text("TopLeftAnchor/Element/Gold/Label"));
            Assert.True(g.Has("OnlyReinforce/ButtonSpeed"));
            // The speed-up spends the 11/52 item and resets the "strengthen" counter to 0.
            g.Click("OnlyReinforce/ButtonSpeed");
            g.Wait(1);
            Assert.Equal(0, p.Count(11, 52));
            Assert.Equal(0, p.Counters["strengthen"]);

            g.Click("L_star");
            g.Wait(1);
            g.Click("TopPanel/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0");
            // The texture under the selected top cell is named with the prop's id, so comparing
            // against Id.ToString() picks out the other prop as material.
            string top = g.Host.Find("TopPanel/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0").GetComponentInChildren<UITexture>().name;
            GameServer.Prop other = p.Bag.First(b => b.Type == 31 && b.Id.ToString() != top);
            g.Click(Cell(g, "Strengthen_ui/ChangeType/Reinforce_type/L_Star/PagePanel/DownPanel", other.Id));
            // Starring consumes the material prop, leaving one type-31 prop with one chip, shown
            // as 1/3.
            g.Click("L_Star/ButtonStar");
            g.Wait(1);
            Assert.Equal(1, p.Bag.Single(b => b.Type == 31).CurChip);
            Assert.Equal("1/3", g.Text("DownElement/Progress/Label_Bottom"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void StrengtheningPastTheGoldIsRefused()
    {
        // 150 gold is short of the first strengthening's 200, so the level stays at 1.
        using (Game g = Veteran((p, s) => { p.Give(31, 10001, 1); p.Gold = 150; }))
        {
            Menu(g, "ButtonStrengthe_2");
            g.Click(Stren);
            g.Click("OnlyReinforce/ButtonStren");
            g.Wait(1);
            Assert.Equal("金币不足", g.Text("Strengthen_ui/WarnWords/LabelText"));
            Assert.Equal(1, P(g).Bag.Single(b => b.Type == 31).Level);
        }
    }

    const string Slot = "BackpackType/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0";

    [Fact]
    public void TheBackpackOpensAGiftBagCombinesPiecesAndSells()
    {
        // One gift bag of kind 21/1, twelve pieces of kind 41/20001 and three props of kind 11/53
        // to sell.
        using (Game g = Veteran((p, s) => { p.Give(21, 1, 1); p.Give(41, 20001, 12); p.Give(11, 53, 3); }))
        {
            GameServer.Player p = P(g);
            Menu(g, "ButtonBackpack_4");
            g.Click("Toggle_Box");
            g.Click(Slot);
            g.Click("Dialog/ButtonS/BtnOpen");
            g.Wait(1);
            // Opening the bag adds 1000 gold (1000 to 2000) and 25 props of kind 11/58.
            Assert.Equal(2000, p.Gold);
            Assert.Equal(25, p.Count(11, 58));
            Assert.Equal(0, p.Count(21, 1));
            Assert.Equal("[3b2920]礼 包", g.Text("DialogWindow/TopTitle/Label_Name"));
            g.Click("DialogWindow/CloseButton");

            g.Click("Toggle_EquipDebris");
            g.Click(Slot);
            g.Click("Dialog/ButtonS/BtnCompound");
            g.Wait(1);
            // Compounding uses 10 of the 12 pieces, leaving 2, and adds a type-31 prop with PropId
            // 10078.
            Assert.Equal(2, p.Count(41, 20001));
            Assert.Contains(p.Bag, b => b.Type == 31 && b.PropId == 10078);
            Assert.Equal("装备 精钢剑 合成成功", g.Text("Main_ui/WarnWords/LabelText"));

            g.Click("Toggle_Prop");
            // The three 11/53 props sit in one bag entry, and selling it clears all three for 60
            // gold in total: 2000 to 2060.
            g.Click(Cell(g, "Backpack_ui", p.Bag.Single(b => b.PropId == 53).Id));
            g.Click("Dialog/ButtonS/BtnSell");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(1);
            Assert.Equal(2060, p.Gold);
            Assert.Equal(0, p.Count(11, 53));
            Assert.Equal("2060", g.Text("TopLeftAnchor/Element/Gold/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AVipGiftBagStaysShutBelowItsVipLevel()
    {
        // Gift bag 21/3 needs a VIP level the veteran lacks, so it stays unopened and is still
        // counted once.
        using (Game g = Veteran((p, s) => { p.Give(21, 3, 1); }))
        {
            Menu(g, "ButtonBackpack_4");
            g.Click("Toggle_Box");
            g.Click(Slot);
            g.Click("Dialog/ButtonS/BtnOpen");
            g.Wait(1);
            Assert.Equal("vip等级不够", g.Text("Backpack_ui/WarnWords/LabelText"));
            Assert.Equal(1, P(g).Count(21, 3));
        }
    }

    [Fact]
    public void TheMidasTouchGivesGoldAndTheSpecialOneSpendsMidasStones()
    {
        using (Game g = Veteran((p, s) => { p.Give(11, 59, 2); }))
        {
            GameServer.Player p = P(g);
            Menu(g, "ButtonMidas_3");
            // The ordinary touch is labelled 4000 and raises gold from the veteran's 1000 to 5000,
            // using 1 of 10 daily turns.
            Assert.Equal("[ffd800]4000 金币", g.Text("LabelS/LabelValue"));
            g.Click("ButtonCom");
            g.Wait(1);
            Assert.Equal(5000, p.Gold);
            Assert.Equal("今日次数: 1/10", g.Text("LeftTarget/LabelElement/LabelValue"));
            // The special touch spends one of two 11/59 stones and adds 8000: 5000 to 13000.
            g.Click("ButtonSpecia");
            g.Wait(1);
            Assert.Equal(13000, p.Gold);
            Assert.Equal(1, p.Count(11, 59));
            Assert.Equal("剩余 1 点石令", g.Text("RightTarget/Rest/LabelValue"));
            Assert.Equal("13000", g.Text("TopLeftAnchor/Element/Gold/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AutoBuyingMidasStonesWithoutTheDiamondsAnswersNotEnoughDiamonds()
    {
        // With auto-buy on and no stones, the special touch tries to buy one; 5 diamonds is too
        // few, so diamonds and the starting 1000 gold stay as they were.
        using (Game g = Veteran((p, s) => { p.IsAutoBuy = "1"; p.Diamond = 5; }))
        {
            Menu(g, "ButtonMidas_3");
            g.Click("ButtonSpecia");
            g.Wait(1);
            Assert.Equal("您的钻石不足", g.Text("TipPanel/Panel/Label1"));
            Assert.Equal(5, P(g).Diamond);
            Assert.Equal(1000, P(g).Gold);
        }
    }

    [Fact]
    public void TreasureHuntDrawsOnceAndTenTimesBuyingMissingTokens()
    {
        using (Game g = Veteran((p, s) => { p.Give(11, 61, 1); p.IsAutoBuy = "1"; p.Diamond = 200; }))
        {
            GameServer.Player p = P(g);
            Menu(g, "ButtonTreasureHunt_6");
            g.Click("ButtonOne");
            // The single draw uses the one 11/61 token and yields one type-31 prop with PropId
            // 10001.
            g.Wait(4);
            Assert.Equal(0, p.Count(11, 61));
            Assert.Single(p.Bag, b => b.Type == 31 && b.PropId == 10001);
            Assert.True(g.Has("SignInDialog/BtnNice"));
            g.Click("SignInDialog/CloseBtn");
            // The ten-draw finds no tokens, so auto-buy spends all 200 diamonds on them; it adds
            // five more 10001 props (six in all) and five of kind 11/53.
            g.Click("ButtonTen");
            g.Wait(4);
            Assert.Equal(0, p.Diamond);
            Assert.Equal(6, p.Bag.Count(b => b.Type == 31 && b.PropId == 10001));
            Assert.Equal(5, p.Count(11, 53));
            Assert.Equal("5", g.Text("SignInDialog/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0/TopLeft_Number"));
            Assert.Equal(5, ShopTests.Bag(53));
            Assert.Equal("0", g.Text("TopLeftAnchor/Element/Diamond/Label"));
            // Closing and reopening the window reloads the broadcast list, which must now begin
            // with a line naming this player and the single draw's prize.
            Menu(g, "TreasureHunt_ui/CloseButton");
            Menu(g, "ButtonTreasureHunt_6");
            Assert.StartsWith("恭喜，【老玩家】通过【初级宝屋】获得了【[-][00e003]铁剑[-]】*1", g.Text("VerticalLabel/Panel/ClipPanel/Label"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheTreasureHuntPreviewListsThePrizesOfTheChosenBox()
    {
        // The low box's preview shows by default; ToggleMedium switches to the medium box's grid.
        using (Game g = Veteran((p, s) => p.Vip = 1))
        {
            const string Grid = "/Panelparent/Panel/ClipPanel/Gird/Page_0/";
            Menu(g, "ButtonTreasureHunt_6");
            Assert.Equal("[00e003]铁剑", g.Text("LowTarget" + Grid + "item_0/Bottom_name"));
            Assert.Equal("[00e003]强化石", g.Text("LowTarget" + Grid + "item_1/Bottom_name"));
            g.Click("ToggleS/ToggleMedium");
            Assert.Equal("[00f2ff]精钢剑碎片", g.Text("MediumTarget" + Grid + "item_1/Bottom_name"));
            Assert.Equal("[FFFFFF]林风碎片", g.Text("MediumTarget" + Grid + "item_2/Bottom_name"));
        }
    }

    [Fact]
    public void TheHigherTreasureBoxesStayLockedBelowTheirVipLevel()
    {
        using (Game g = Veteran((p, s) => { p.Vip = 1; p.Give(11, 62, 1); }))
        {
            Menu(g, "ButtonTreasureHunt_6");
            // At VIP 1 the medium box has no blocking collider, while the high one does and
            // answers with the VIP 4 message.
            Assert.False(g.Has("ToggleS/MediumBoxCollide"));
            g.Click("ToggleS/HighBoxCollide");
            Assert.Equal("高级宝屋，VIP4开启！", g.Text("Main_ui/WarnWords/LabelText"));
            // The medium draw spends the one 11/62 token and must add a prop of kind 11/53.
            g.Click("ToggleS/ToggleMedium");
            g.Click("ButtonOne");
            g.Wait(4);
            Assert.Equal(0, P(g).Count(11, 62));
            Assert.Contains(P(g).Bag, b => b.Type == 11 && b.PropId == 53);
        }
    }
}
