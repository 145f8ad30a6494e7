/*
 * Plays the new-player guide wave by wave through the Game harness: it clicks the buttons the
 * guide shows under GuideButtonPanel, reads its story lines and closes its new-feature panels.
 * Afterwards it checks the player's wave number (Num), resources, heroes and towers on the server,
 * and which main-menu buttons are open. Each test enters its wave through AtWave, whose setup
 * action gives the player what earlier waves would have given. Later waves in a test are reached
 * only by winning the fights in between.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The guide's waves 2 to 12 (TFGuideManager), each met by a player who has come that far: the towers, heroes and bag
// the guide expects at that wave are set on the stand-in player before the first login.
public class TutorialTests
{
    // A player of the guide at that level id (the server's Num) with the towers of its first wave, logged in;
    // closing the notice starts the wave's guide.
    static Game AtWave(int num, Action<GameServer.Player, GameServer.Server> setup)
    {
        // The test's setup runs after Num and the two towers are set, so it can add to them or
        // override them.
        Game g = new Game(s =>
        {
            GameServer.Player p = s.AddPlayer("s2", "hero01", "pass01", "新玩家");
            p.Num = num;
            FightTests.Tower(p, 1, 0);
            FightTests.Tower(p, 3, 1);
            setup(p, s);
        });
        // Seeding Unity's random generator before login makes random draws during the fights
        // repeat from run to run.
        UnityEngine.Random.InitState(1);
        LogIn(g);
        return g;
    }

    static void LogIn(Game g)
    {
        FightTests.LogIn(g);
        g.Wait(1);
    }

    // The third tower, of the hero recruited on the second wave (苏雪, the best hero, first on the hero screens).
    static void ThirdTower(GameServer.Player p, GameServer.Server s)
    {
        p.Hire(10301, s.Catalog);
        FightTests.Tower(p, 2, 2);
    }

    // The fourth tower, of the newcomer's box's hero (赵霆), and the level that the first four waves give.
    static void FourTowers(GameServer.Player p, GameServer.Server s)
    {
        ThirdTower(p, s);
        p.Level = 2;
        p.Hire(20201, s.Catalog);
        FightTests.Tower(p, 4, 3);
    }

    /// <summary>
    /// Plays one guided wave: the fight button, the battle button, then the fight until its score
    /// panel is closed.
    /// </summary>
    static void Fight(Game g)
    {
        Follow(g, "ButtonFight");
        Follow(g, "BattleButton");
        FightToTheScore(g);
    }

    static void TaskToDo(Game g)
    {
        Follow(g, "ButtonTask_3");
        Follow(g, "Complete");
    }

    // Follows the guide's hand: waits until it points at that button, then clicks it.
    static void Follow(Game g, string button)
    {
        FightTests.WaitFor(g, () => g.Has("GuideButtonPanel/" + button), 30);
        g.Click("GuideButtonPanel/" + button);
        g.Wait(1);
    }

    static string Says(Game g)
    {
        // Waits for a story line, returns its text and clicks on, so a chain of Says calls reads a
        // conversation in order.
        FightTests.WaitFor(g, () => g.Has("StoryDialog/Anchor/Label"), 30);
        string text = g.Text("StoryDialog/Anchor/Label");
        g.Click("StoryDialog/Anchor/Button");
        return text;
    }

    static void NewFeature(Game g)
    {
        FightTests.WaitFor(g, () => g.Has("NewFeaturePanel/Button"), 30);
        g.Click("NewFeaturePanel/Button");
        g.Wait(1.5f);
    }

    static void FightToTheScore(Game g)
    {
        // A whole wave can take a while, so this waits up to 90 seconds for the score panel, three
        // times the other helpers' limit.
        FightTests.WaitFor(g, () => g.Has("ScorePanel/AniPanel/CloseButton"), 90);
        g.Wait(1);
        g.Click("ScorePanel/AniPanel/CloseButton");
        g.Wait(2);
    }

    // The ids of the buttons shown on one bar of the main menu.
    static string Opened(Game g, string bar)
    {
        // Only active children whose name has an underscore count, and the part after the first
        // underscore is parsed as the id: "ButtonShop_1" gives 1. A name whose part after the
        // underscore isn't a number throws. The ids are sorted numerically, so 7, 0, 5 gives
        // "0,5,7", and a bar with no such button gives an empty string.
        return string.Join(",", g.Host.Find(bar).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.Contains("_"))
            .Select(t => int.Parse(t.name.Split('_')[1])).OrderBy(i => i));
    }

    static string Menu(Game g)
    {
        // Joins the four bars in a fixed order with " | ", so "0,5,7 |  |  | " means only the
        // left-bottom bar has buttons open.
        return string.Join(" | ", new[] { "ButtonLeftBottom", "ButtonTopLeft", "ButtonRightBottom", "TopRightAnchor/Element" }.Select(b => Opened(g, b)));
    }

    [Fact]
    public void TheSecondWaveRecruitsAHeroForANewTowerAndTheThirdLendsMilazhenForAFight()
    {
        // Gold 1560 and one goods 55 are what the recruit takes: afterwards 55 is gone and 60 gold
        // is left, a cost of 1500.
        using (Game g = AtWave(2, (p, s) => { p.Gold = 1560; p.Give(11, 55, 1); }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal("0,5,7 |  |  | ", Menu(g));
            NewFeature(g);
            NewFeature(g);
            Follow(g, "TowerNull2");
            Follow(g, "AddHero");
            Follow(g, "ButtonRecruit2");
            Assert.Equal("[00f2ff]苏雪【B级】", g.Text("HeroElement/Role_Name"));
            Follow(g, "ButtonRecruitment");
            Follow(g, "CloseButton");
            Assert.Equal((0, 60), (p.Count(11, 55), p.Gold));
            Follow(g, "TowerNull2");
            Follow(g, "block0");
            Follow(g, "Button");
            GameServer.Tower built = p.Towers.Single(t => t.Pos == 2);
            Assert.Equal((10301, 15), (p.Heroes.Single(h => h.Id == built.HeroId).TableId, built.TableId));
            Follow(g, "ButtonFight");
            Follow(g, "BattleButton");
            // The skill guide pauses the game (timeScale 0) until the skill is used by the icon,
            // the guide button and a tap on the field; then time runs again.
            FightTests.WaitFor(g, () => g.Has("SkillGuideButtonPanel/Skill2"), 30);
            Assert.Equal(0, Time.timeScale);
            g.Click("SkillGuideButtonPanel/Skill2");
            g.Click("SkillGuideButtonPanel/SkillGuideButton");
            g.Host.Execute("tap -210 80");
            Assert.Equal(1, Time.timeScale);
            FightToTheScore(g);
            Assert.Equal(3, p.Num);

            // Position 4 is still locked during wave 3, with a tip naming the wave that unlocks
            // it.
            Assert.Equal("通过第3波解锁", g.Text("TowerNull4/InvalidTowerTip/Label"));
            Follow(g, "ButtonFight");
            Follow(g, "BattleButton");
            Assert.Equal(new[] { "怪物越来越多了！", "别担心，我来帮你们。", "那是米拉珍的魔导塔！", "拖动技能图标，释放我的技能吧。" },
                Enumerable.Range(0, 4).Select(_ => Says(g)));
            FightTests.WaitFor(g, () => g.Has("SkillGuideButtonPanel/Skill6"), 10);
            // Wave 3 lends Tower21 while monsters are on the field, and the player uses its
            // Skill6; the tower is gone once the wave is won.
            Assert.True(g.Has("TowerParent/Tower21") && FightTests.Monsters().Length > 0);
            g.Click("SkillGuideButtonPanel/Skill6");
            g.Click("SkillGuideButtonPanel/SkillGuideButton");
            g.Host.Execute("tap -160 80");
            Assert.Equal(new[] { "太厉害了！", "继续前进吧。" }, new[] { Says(g), Says(g) });
            FightToTheScore(g);
            Assert.Equal(4, p.Num);
            Assert.False(g.Has("TowerParent/Tower21"));
            // Winning wave 3 opens button 4 on the first bar.
            Assert.Equal("0,4,5,7 |  |  | ", Menu(g));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheFourthWaveOpensTheNewcomersBoxInTheBagForTheHeroOfTheFourthTowerAndResumesAfterARestart()
    {
        // The newcomer's box is goods 9901, given here; opening it uses it up and leaves two goods
        // 57, three entries of type 31 and gold at 3000.
        using (Game g = AtWave(4, (p, s) => { ThirdTower(p, s); p.Exp = 90; p.Give(21, 9901, 1); }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Assert.True(g.Has("NewFeaturePanel/title/tit1"));
            NewFeature(g);
            Follow(g, "ButtonBackpack_4");
            Follow(g, "Toggle_Box");
            Assert.Equal("[ffc400]新手宝箱", g.Text("GuideButtonPanel/item_0/Bottom_name"));
            Follow(g, "item_0");
            Follow(g, "BtnOpen");
            Assert.Equal("[3b2920]礼 包", g.Text("DialogWindow/TopTitle/Label_Name"));
            Follow(g, "CloseButton");
            Follow(g, "CloseButton");
            Assert.Equal((0, 2, 3, 3000), (p.Count(21, 9901), p.Count(11, 57), p.Bag.Count(b => b.Type == 31), p.Gold));
            Assert.StartsWith("哇，好多钱!", g.Text("StoryDialog/Anchor/Label"));

            // Restart drops the client in the middle of the guide; after logging in again, the
            // guide resumes at its second new-feature panel (tit2), so its progress was kept.
            g.Restart();
            LogIn(g);
            Assert.True(g.Has("NewFeaturePanel/title/tit2"));
            NewFeature(g);
            Follow(g, "TowerNull4");
            Assert.Equal("[00e003]赵霆[-]", g.Text("GuideButtonPanel/block0/nameLabel"));
            Follow(g, "block0");
            Follow(g, "Button");
            // The guide builds the fourth tower at position 4 with table id 8.
            Assert.Equal((4, 8), (p.Towers.Count, p.Towers.Single(t => t.Pos == 4).TableId));
            Follow(g, "ButtonFight");
            Follow(g, "BattleButton");
            FightToTheScore(g);
            // Winning wave 4 moves Num to 5 at level 2, adds 1 to the first bar and opens 3 on the
            // second.
            Assert.Equal((5, 2), (p.Num, p.Level));
            Assert.Equal("0,1,4,5,7 | 3 |  | ", Menu(g));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheFifthAndSixthWavesTrainTwoHeroesAndPutOnEquipmentThenLeadToTheTasks()
    {
        using (Game g = AtWave(5, (p, s) =>
        {
            FourTowers(p, s);
            // The two goods 57 are used up by the two trainings, and the three equipment pieces by
            // the equipping lesson.
            p.Give(11, 57, 2);
            foreach (int e in new[] { 10001, 10002, 10003 }) p.Give(31, e, 1);
        }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal("0,1,4,5,7 | 3 |  | ", Menu(g));
            Assert.Equal("敌人越来越强了，我们也需要提升魔导士等级，魔导士等级后，能力会大幅提升", Says(g));
            NewFeature(g);
            Follow(g, "ButtonTrain_1");
            Follow(g, "GenerallyToggle");
            Follow(g, "StartTraining");
            Follow(g, "item_1");
            Follow(g, "GenerallyToggle");
            Follow(g, "StartTraining");
            // Both trainings raise Heroes[2] and Heroes[3] to level 2 and use up both goods 57.
            Assert.Equal((2, 2, 0), (p.Heroes[2].Level, p.Heroes[3].Level, p.Count(11, 57)));
            g.Click("Train_ui/TargetWindow/TrainingWindow/CloseButton");
            g.Wait(1);
            Follow(g, "ButtonTask_3");
            Assert.Equal("[5d310f]通关第5波", g.Text("GeneralTask_ui/Panelparent/ClipPanel/Gird/Page_0/item_0/Label"));
            Follow(g, "Complete");
            Fight(g);

            Assert.Equal(new[] { "这不科学呀!现在黑暗公会的装备都这么好了!我们也混得太差了吧!", "想要装备还不简单,早就为队长准备好了,快去穿上吧!极品哦!" }, new[] { Says(g), Says(g) });
            Follow(g, "ButtonCare_0");
            for (int part = 1; part <= 3; part++)
            {
                Follow(g, "equip" + part);
                Follow(g, "item_0");
                Follow(g, "BtnEquip");
            }
            // Every type-31 entry must be owned by Heroes[2], so the loop put all three pieces on
            // that hero.
            Assert.All(p.Bag.Where(b => b.Type == 31), e => Assert.Equal(p.Heroes[2].Id, e.OwnerHeroId));
            Follow(g, "CloseButton");
            Follow(g, "ButtonTask_3");
            Follow(g, "Receive");
            // The task reward shows 2000 gold; the next task then asks for leader level 5.
            Assert.Equal("2000", g.Text("SignInDialog/Text/Gold"));
            Follow(g, "CloseBtn");
            Assert.False(g.Has("SignInDialog"));
            Assert.Equal("[5d310f]队长等级达到5级", g.Text("GeneralTask_ui/Panelparent/ClipPanel/Gird/Page_0/item_0/Label"));
            Follow(g, "Complete");
            Fight(g);
            Assert.Equal(7, p.Num);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AWaveWhoseLessonThePlayerHasAlreadyLearntGoesStraightToTheTasks()
    {
        // Heroes[2] already has experience and all three pieces equipped, the states these waves
        // teach, so the guide skips the story and hero screen and goes straight to the tasks.
        using (Game g = AtWave(5, (p, s) =>
        {
            FourTowers(p, s);
            GameServer.Hero first = p.Heroes[2];
            first.Exp = 10;
            for (int e = 0; e < 3; e++) { GameServer.Prop piece = p.Give(31, 10001 + e, 1); piece.OwnerHeroId = first.Id; first.Equip[e] = piece.Id; }
        }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            TaskToDo(g);
            Assert.False(g.Has("StoryDialog"));
            Fight(g);
            Follow(g, "ButtonTask_3");
            Follow(g, "Receive");
            Assert.False(g.Has("StoryDialog") || g.Has("Hero_ui"));
            // Only one fight was played, so Num ends at 6.
            Assert.Equal(6, p.Num);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheSeventhToNinthWavesOpenTheMidasTouchTheTreasureHuntAndStrengthening()
    {
        // Main task 1 is marked claimed, and one equipment piece 10001 is given for the
        // strengthening lesson of wave 9.
        using (Game g = AtWave(7, (p, s) => { FourTowers(p, s); p.Claimed.Add("mainTask 1"); p.Give(31, 10001, 1); }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal("0,1,3,4,5,7 | 3 |  | ", Menu(g));
            NewFeature(g);
            Follow(g, "ButtonMidas_3");
            Follow(g, "ButtonCom");
            // One use of the Midas touch counts as 1 of 10 for the day.
            Assert.Equal("今日次数: 1/10", g.Text("LeftTarget/LabelElement/LabelValue"));
            g.Click("Midas_ui/BackGround/CloseButton");
            g.Wait(1);
            TaskToDo(g);
            Fight(g);

            // Each wave adds one id to the first bar: 6 after wave 7 and 2 after wave 8.
            Assert.Equal("0,1,3,4,5,6,7 | 3 |  | ", Menu(g));
            NewFeature(g);
            Follow(g, "ButtonTreasureHunt_6");
            g.Click("TreasureHunt_ui/CloseButton");
            g.Wait(1);
            TaskToDo(g);
            Fight(g);

            Assert.Equal("0,1,2,3,4,5,6,7 | 3 |  | ", Menu(g));
            NewFeature(g);
            Follow(g, "ButtonStrengthe_2");
            Follow(g, "item_0");
            Follow(g, "ButtonStren");
            // Strengthening raises the only equipment piece to level 2.
            Assert.Equal(2, p.Bag.Single(b => b.Type == 31).Level);
            g.Click("Strengthen_ui/CloseButton");
            g.Wait(1);
            Fight(g);
            Assert.Equal(10, p.Num);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheLastThreeWavesTellTheStoryPointAtTheFirstChargeAndTheSevenDayGiftsAndOpenTheWholeMenu()
    {
        using (Game g = AtWave(10, (p, s) => FourTowers(p, s)))
        {
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal(new[] { "我是苏雪，让我加入你们吧。", "欢迎你，苏雪！" }, new[] { Says(g), Says(g) });
            Follow(g, "ButtonFight");
            Follow(g, "BattleButton");
            // Wave 10 shows the base introduction before any monster appears.
            FightTests.WaitFor(g, () => g.Has("BaseIntroducePanel/Button"), 10);
            Assert.Empty(FightTests.Monsters());
            g.Click("BaseIntroducePanel/Button");
            FightToTheScore(g);

            Assert.Equal(new[] { "首充可以获得强大的魔导士炎龙。", "听起来很不错！" }, new[] { Says(g), Says(g) });
            Assert.Equal("0,1,2,3,4,5,6,7 | 0,3 |  | ", Menu(g));
            NewFeature(g);
            Follow(g, "ButtonFirstCharge_0");
            Assert.True(g.Has("FirstCharge_ui"));
            // The guide only points at the first-charge button; the gift is closed without buying,
            // and the next fight is started by plain clicks, not Follow.
            g.Click("FirstCharge_ui/FirstIndex/CloseIndex");
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("BattleButton");
            FightToTheScore(g);

            Assert.Equal(new[] { "新手引导结束了，祝你好运！", "出发吧！" }, new[] { Says(g), Says(g) });
            // After wave 12, all four bars have buttons open.
            Assert.Equal("0,1,2,3,4,5,6,7 | 0,1,2,3 | 0,1,2,3,4 | 0,1", Menu(g));
            // Only TowerNull5, 7 and 8 are left in the game manager's empty-tower list, sorted by
            // name for the comparison.
            Assert.Equal(new[] { "TowerNull5", "TowerNull7", "TowerNull8" }, TFGameManager.instance.lsNullTower.Select(t => t.name).OrderBy(n => n));
            NewFeature(g);
            Follow(g, "ButtonSevenDays_2");
            Assert.True(g.Has("SeventDays_ui"));
            g.Click("SeventDays_ui/WindowPanel/CloseButton");
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("BattleButton");
            FightToTheScore(g);
            Assert.Equal(13, p.Num);
            // At Num 13 no guide state is on screen, and the isOverGuide preference is set to 1.
            Assert.False(TFMainMenuPanel.instance.IsInGuide() || g.Has("GuideButtonPanel") || g.Has("StoryDialog"));
            Assert.Equal(1, PlayerPrefs.GetInt("isOverGuide"));
            Assert.Empty(Engine.Errors);
        }
    }
}
