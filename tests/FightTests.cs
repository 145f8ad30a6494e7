/*
 * Plays fights and the tower, world-map and exchange screens through a Game. It checks UI text,
 * the live TFGameManager, tower and monster objects in the scene, and the server player.
 * AtMainMenu seeds a veteran at a given level id, fixes Unity's random seed and closes the notice,
 * so crits and spawns repeat from run to run. Tower adds tower records on the server before login.
 * WaitFor polls the scene in half-second steps. Some tests reach into the managers to pin hp, crit
 * chance or monster type, and then apply a hit directly through TFMonsterHramValue.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
    // A player past the tutorial at that level id, logged in at the main menu (crits and the like repeat from run to run).
    static Game AtMainMenu(int num, Action<GameServer.Player> setup = null)
    {
        // The server-setup lambda seeds Unity's random with 1 while the game is being built.
        Game g = Game.Veteran(p => { p.Num = num; setup?.Invoke(p); }, s => UnityEngine.Random.InitState(1));
        g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
        g.Wait(4);
        return g;
    }

    // hero01 logs in and closes the notice.
    internal static void LogIn(Game g)
    {
        // The waits let the login screen load and the login answer come back before the notice is
        // closed.
        g.Wait(5);
        g.LogIn("hero01", "pass01");
        g.Wait(10);
        g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
    }

    // The base tower of a hero's job on a slot (heroes: 0 林风, job 1; 1 赵雷, job 2).
    internal static void Tower(GameServer.Player p, int pos, int hero, int map = 1)
    {
        GameServer.Hero h = p.Heroes[hero];
        // The base table id comes from the hero's vocation: 1 + (v - 1) * 7. Vocation 1 gives 1
        // and vocation 2 gives 8, which is why the job-2 hero appears below as Tower8.
        p.Towers.Add(new GameServer.Tower { Id = p.NewId(), Pos = pos, HeroId = h.Id, TableId = 1 + (h.Vocation - 1) * 7, Map = map });
    }

    static void StartFight(Game g)
    {
        // The fight panel opens first. The four-second wait after BattleButton covers loading the
        // battle.
        g.Click("ButtonFight");
        g.Wait(1);
        g.Click("BattleButton");
        g.Wait(4);
    }

    internal static void WaitFor(Game g, Func<bool> done, float seconds)
    {
        // Polls every half second until done or seconds run out, then asserts done. For example,
        // 60 seconds allows up to 120 waits.
        for (float t = 0; t < seconds && !done(); t += 0.5f) g.Wait(0.5f);
        Assert.True(done());
    }

    /// <summary>
    /// Finds every live monster in the scene by its component.
    /// </summary>
    internal static TFMonsterManager[] Monsters() { return UnityEngine.Object.FindObjectsOfType(typeof(TFMonsterManager)).Cast<TFMonsterManager>().ToArray(); }

    // The progress of a day task (DayTaskXML's order) as the day tasks window shows it.
    static string DayTask(Game g, int task)
    {
        // Each call clicks the daily button again.
        g.Click("ButtonDaily_4");
        g.Wait(1);
        return g.Text("DayTask_ui/Panelparent/ClipPanel/Gird/Page_0/item_" + task + "/LabelProgress");
    }

    /// <summary>
    /// Returns the newest request of the given type. LINQ's Last throws if there is none, which
    /// fails the test.
    /// </summary>
    static GameServer.Request Last(Game g, string type) { return g.Server.Received.Last(r => r.Get("type") == type); }

    [Fact]
    public void AHeroPutOnATowerSlotBuildsTheTowerOfItsJob()
    {
        using (Game g = AtMainMenu(13))
        {
            g.Click("TowerParent/TowerNull1");
            g.Wait(1);
            // block0 picks the job-2 hero, so the tower built is table 8.
            g.Click("HeroPanel/Bottom/BottomPanel/Hero/ClipPanel/Gird/Page1/block0");
            Assert.StartsWith("[ffcc00]魔导士:[-][FFFFFF]赵雷", g.Text("HeroInfoPanel/Label"));
            g.Click("HeroInfoPanel/Button");
            g.Wait(1);
            GameServer.Player p = g.Server.Player("hero01");
            GameServer.Tower t = p.Towers.Single();
            Assert.Equal((1, 8, p.Heroes[1].Id), (t.Pos, t.TableId, t.HeroId));
            Assert.True(g.Has("TowerParent/Tower8"));
            Assert.False(g.Has("TowerParent/TowerNull1"));
            // The hero already on a tower is left out of the second slot's list, so only one block
            // remains.
            g.Click("TowerParent/TowerNull2");
            g.Wait(1);
            Assert.Equal("[FFFFFF]林风[-]", g.Text("Page1/block0/nameLabel"));
            Assert.False(g.Has("Page1/block1"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ATowerGoesUpItsLineWhenItsHeroHasAdvancedAndIsRemoved()
    {
        // The tower's hero has job level 2, which allows the next tier.
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 1); p.Heroes[1].VocationLevel = 2; }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("TowerParent/Tower8");
            // The first click on the upgrade icon only shows the tip, and the second click
            // upgrades. Delete below works the same way with two clicks.
            g.Click("Frame/icontower12");
            g.Wait(1);
            Assert.EndsWith("[009900]可以升级为:【弓弩塔】或者【火枪塔】[-]", g.Text("TowerInfoTipPanel/Label"));
            g.Click("Frame/icontower12");
            g.Wait(1);
            Assert.Equal(12, p.Towers.Single().TableId);
            Assert.True(g.Has("TowerParent/Tower12"));
            g.Click("TowerParent/Tower12");
            g.Click("Frame/icontowerdel");
            g.Click("Frame/icontowerdel");
            g.Wait(1);
            Assert.Empty(p.Towers);
            // Removing the tower clears the hero's tower id to an empty string.
            Assert.Equal("", p.Heroes[1].OwnerTowerId);
            Assert.True(g.Has("TowerParent/TowerNull1"));
            Assert.False(g.Has("TowerParent/Tower12"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AnUpgradeBeyondTheHerosJobLevelOpensTheHeroAdvance()
    {
        using (Game g = AtMainMenu(13, p => Tower(p, 1, 1)))
        {
            g.Click("TowerParent/Tower8");
            g.Click("Frame/icontower9");
            g.Wait(1);
            Assert.EndsWith("[cc0000]不可升级,请将魔导士进阶为:中级魔导士[-]", g.Text("TowerInfoTipPanel/Label"));
            // The second click cannot upgrade, so it opens the hero advance window for the tower's
            // hero and leaves the table id at 8.
            g.Click("Frame/icontower9");
            g.Wait(1);
            Assert.Equal("[FFFFFF]赵雷[-] Lv1", g.Text("Advanced_ui/WindowPanel/Center/LabelS/Label_Hero"));
            Assert.False(g.Has("TowerInfoTipPanel"));
            Assert.Equal(8, g.Server.Player("hero01").Towers.Single().TableId);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AFightIsWonByTheTowersAndASkillAndScoredByTheServer()
    {
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 0); Tower(p, 3, 1); }))
        {
            StartFight(g);
            // The fight starts with 20 of 30 energy.
            Assert.Equal("20 / 30", g.Text("SkillPanel/Energy/Label"));
            g.Wait(7);
            g.Click("SkillPanel/Skill/Gird/Skill1");
            // The skill is aimed by a tap at a screen position. The drop to 15 shows that it cost
            // 5 energy.
            g.Host.Execute("tap -200 150");
            g.Wait(1);
            Assert.Equal("15 / 30", g.Text("SkillPanel/Energy/Label"));
            // Single requires exactly one damage label under a MonsterHramEffect parent at this
            // moment.
            UILabel hurt = UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Single(l => l.transform.parent.name.StartsWith("MonsterHramEffect"));
            Assert.True(int.Parse(hurt.text) > 0);
            WaitFor(g, () => g.Has("ScorePanel/AniPanel/Win"), 60);
            g.Wait(2);
            GameServer.Player p = g.Server.Player("hero01");
            // Winning moves the player on from level 13 to 14.
            Assert.Equal(14, p.Num);
            // The rewards on the server must match the 180 gold, 18 exploit and 85 exp shown in
            // the score panel.
            Assert.Equal((1180, 85, 18), (p.Gold, p.Exp, p.Exploit));
            Assert.Equal(new[] { "180", "18", "85" }, new[] { "Gold", "Exploit", "Exp" }.Select(l => g.Text("ScorePanel/AniPanel/" + l)));
            // The number of stars shown must equal the stars the server stored for level 13.
            Assert.Equal(p.Stars[13], new[] { 1, 2, 3 }.Count(i => g.Has("Win/Stars/Star" + i)));
            Assert.Equal("1", g.Text("Grid/ItemGetProp/numLabel"));
            Assert.Equal((1, 19), (p.Count(11, 53), p.Count(11, 58)));
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(2);
            Assert.Equal("第14波", g.Text("Main_ui/WindowPanel/MonsterWave"));
            Assert.Equal("1180", g.Text("TopLeftAnchor/Element/Gold/Label"));
            // One won fight counts one toward day task 0.
            Assert.Equal("1/3", DayTask(g, 0));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EscapesCountDownAtTheGateAndTheTenthLosesTheFight()
    {
        using (Game g = AtMainMenu(40, p => Tower(p, 1, 0, 2)))
        {
            StartFight(g);
            // Once the first escape happens, the gate label must show 10 minus the escapes.
            WaitFor(g, () => TFGameManager.instance.FailNum > 0, 60);
            Assert.Equal((10 - TFGameManager.instance.FailNum).ToString(), g.Text("MagicEnd/Surplus"));
            WaitFor(g, () => g.Has("ScorePanel/AniPanel/Fail"), 90);
            g.Wait(2);
            // The failed gameOver reports ten escapes. The server then keeps the level, the gold
            // at 1000 and no stars.
            Assert.Equal("10", Last(g, "gameOver").Get("failNum"));
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal((40, 1000), (p.Num, p.Gold));
            Assert.Empty(p.Stars);
            Assert.Equal("0", g.Text("ScorePanel/AniPanel/Gold"));
            Assert.False(g.Has("ScorePanel/AniPanel/Win"));
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(2);
            // After the loss, level 40 shows as wave 20 of the second map.
            Assert.Equal("第20波", g.Text("Main_ui/WindowPanel/MonsterWave"));
            Assert.Empty(Monsters());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ATowerHitsOnlyTheMonstersThatComeWithinItsRange()
    {
        using (Game g = AtMainMenu(13, p => Tower(p, 1, 0)))
        {
            StartFight(g);
            // The counts are per sample, not per monster. A monster on way 0 counts once for each
            // half second it is seen hurt.
            int hit = 0, passing = 0;
            for (int i = 0; i < 50; i++)
            {
                g.Wait(0.5f);
                foreach (TFMonsterManager m in Monsters())
                {
                    if (m.wayId == 0) hit += m.Hp < m.monsterData.hp ? 1 : 0;
                    else { passing++; Assert.Equal(m.monsterData.hp, m.Hp); }
                }
            }
            Assert.True(hit > 0 && passing > 0);
        }
    }

    // A monster of the first wave, far from the tower (slot 10) that the rules below are played with.
    static TFMonsterManager InFight(Game g, out TFTowerManager tower)
    {
        StartFight(g);
        WaitFor(g, () => Monsters().Length > 0, 5);
        // Each test using this helper sets up one tower, at slot 10, so lsTower[0] is that tower.
        tower = TFGameManager.instance.lsTower[0];
        // With crit chance at 0 each hit is exact, hp 1000 keeps the monster alive through every
        // hit, and type 2 is the baseline type the tests start from.
        tower.towerData.critProbability = 0;
        TFMonsterManager m = Monsters()[0];
        m.Hp = 1000;
        m.monsterData.monsterType = 2;
        return m;
    }

    static int Hit(TFTowerManager tower, TFMonsterManager m, int buff)
    {
        int hp = m.Hp;
        // The hit value is the tower's own towerHitValue. buff selects the effect under test, and
        // 0 means none.
        TFMonsterHramValue harm = new TFMonsterHramValue { curTowerManager = tower, resultValue = tower.towerHitValue };
        harm.SetCurrentHitValue(m.gameObject, buff);
        // Returns the hp the monster lost to this one hit.
        return hp - m.Hp;
    }

    [Fact]
    public void AHitDoesTheTowersDamageHalvedAgainstItsOwnTypeAndRaisedByACrit()
    {
        using (Game g = AtMainMenu(13, p => Tower(p, 10, 1)))
        {
            TFMonsterManager m = InFight(g, out TFTowerManager tower);
            Assert.Equal(100, tower.towerHitValue);
            Assert.Equal(100, Hit(tower, m, 0));
            m.monsterData.monsterType = 1;
            // Types 1 and 5 both halve the hit, from 100 to 50.
            Assert.Equal(50, Hit(tower, m, 0));
            m.monsterData.monsterType = 5;
            Assert.Equal(50, Hit(tower, m, 0));
            m.monsterData.monsterType = 2;
            tower.towerData.critProbability = 1;
            // A certain crit raises 100 to 150 and shows the crit sprite on the monster.
            Assert.Equal(150, Hit(tower, m, 0));
            Assert.Equal("baoji", g.Host.Find("ElementRoot/MonsterBuffEffect/Image").GetComponent<UISprite>().spriteName);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void BuffsSlowAMonsterBurnItAndStackPoisonOnItsHits()
    {
        using (Game g = AtMainMenu(13, p => Tower(p, 10, 1)))
        {
            TFMonsterManager m = InFight(g, out TFTowerManager tower);
            // Records the monster's x position, waits s seconds and returns how far it moved.
            // Unslowed, that is about 60 units a second.
            Func<float, float> moved = s => { float x = m.transform.localPosition.x; g.Wait(s); return m.transform.localPosition.x - x; };
            Assert.InRange(moved(1), 59, 61);
            Hit(tower, m, 1);
            Assert.True(g.Has(m.name + "/BuffSign1"));
            // After a buff-1 hit the monster covers about 42 units a second, and a sign shows on
            // it.
            Assert.InRange(moved(1), 41, 43);
            g.Wait(1.1f);
            // After 1.1 seconds more, half a second gives about 30 units again, back to full
            // speed, and the sign is gone.
            Assert.InRange(moved(0.5f), 29, 31);
            Assert.False(g.Has(m.name + "/BuffSign1"));
            Assert.Equal(100, Hit(tower, m, 2));
            int hp = m.Hp;
            g.Wait(3.1f);
            // A buff-2 hit does its normal 100, then takes 15 more hp over the next 3.1 seconds.
            Assert.Equal(hp - 15, m.Hp);
            // Each buff-3 hit lands 10 harder than the one before, from 100 up to 130. After the
            // four hits the monster's buffNum reads 3.
            Assert.Equal(new[] { 100, 110, 120, 130 }, new[] { 0, 1, 2, 3 }.Select(i => Hit(tower, m, 3)));
            Assert.Equal(3, m.buffNum);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheWorldMapShowsTheStarsOfEachOpenMapAndEntersALevelOfAnother()
    {
        // Level 25 puts the player on the second map, so that map's tower, Tower8, shows first.
        // Stars of 3 and 2 give the first map 5/60.
        using (Game g = AtMainMenu(25, p => { p.Stars[1] = 3; p.Stars[2] = 2; Tower(p, 4, 0, 1); Tower(p, 2, 1, 2); }))
        {
            Assert.True(g.Has("TowerParent/Tower8"));
            g.Click("ButtonWorldMap");
            g.Wait(1);
            Assert.Equal("5/60", g.Text("Page1/block0/Tip/Label2"));
            Assert.Equal("0/60", g.Text("Page1/block1/Tip/Label2"));
            // The third map is not open, so clicking it throws instead of sending anything.
            Assert.Throws<InvalidOperationException>(() => g.Click("Page1/block2"));
            g.Click("Page1/block0");
            g.Wait(1);
            Assert.Equal("波拉", g.Text("MapLevelPanel/MapName"));
            Assert.Equal(new[] { 3, 2, 0 }, new[] { 0, 1, 2 }.Select(i => TFMainMenuPanel.instance.dicLevelData[i].starnum));
            // block2 is the third level of the first map. It runs as wave 3, with map and level
            // ids counted from 0 on the client.
            g.Click("MapLevelPanel/Levels/ClipPanel/Gird/Page1/block2");
            g.Click("MapLevelPanel/Enter");
            g.Wait(2);
            // The detail request names the map as "1", while the client's map id is 0.
            Assert.Equal("1", Last(g, "detail").Get("mapId"));
            Assert.Equal((0, 2), (TFGameManager.instance.currentLevelMapId, TFGameManager.instance.CurrentLevelId));
            Assert.Equal("第3波", g.Text("Main_ui/WindowPanel/MonsterWave"));
            // Entering the first map shows its tower, Tower1, and drops the second map's Tower8.
            Assert.True(g.Has("TowerParent/Tower1"));
            Assert.False(g.Has("TowerParent/Tower8"));
            Assert.False(g.Has("WorldMapPanel"));
            Assert.Empty(Engine.Errors);
        }
    }

    static void OpenQuickFight(Game g)
    {
        g.Click("ButtonFight");
        g.Wait(1);
        // block11 of Page2 is the level seeded with three stars in the quick-fight tests. The
        // request later carries currBoshu 12.
        g.Click("FightLevelPanel/Panel/Levels/ClipPanel/Gird/Page2/block11");
        g.Click("QuickButton");
    }

    [Fact]
    public void WinningTheLastLevelOfAMapGoesOnToTheNextMap()
    {
        // Level 20 is the last of the first map. Heroes at level 30 let the two towers win it.
        using (Game g = AtMainMenu(20, p => { Tower(p, 1, 0); Tower(p, 3, 1); p.Heroes.ForEach(h => h.Level = 30); }))
        {
            StartFight(g);
            WaitFor(g, () => g.Has("ScorePanel/AniPanel/Win"), 90);
            g.Wait(2);
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(3);
            // After the win the client loads map 2 at wave 1, with empty slots, and the player's
            // level moves to 21.
            Assert.Equal("2", Last(g, "detail").Get("mapId"));
            Assert.Equal("[ffffff]第一章 波拉平原[-]\n[33cc33]青石村[-]", g.Text("Main_ui/WindowPanel/MapInfo"));
            Assert.Equal("第1波", g.Text("Main_ui/WindowPanel/MonsterWave"));
            Assert.True(g.Has("TowerParent/TowerNull1"));
            Assert.False(g.Has("TowerParent/Tower1"));
            Assert.Equal(21, g.Server.Player("hero01").Num);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AQuickFightOfAWonLevelNeedsLevel30OrVip4()
    {
        // Without level 30 or Vip 4 the quick fight is refused and its count input never opens.
        using (Game g = AtMainMenu(13, p => { p.Stars[12] = 3; Tower(p, 1, 0); }))
        {
            OpenQuickFight(g);
            Assert.Equal("等级达到30级或Vip4开启", g.Text("SmallTipPanel/Label"));
            Assert.False(g.Has("InputQuickNum"));
        }
        using (Game g = AtMainMenu(13, p => { p.Stars[12] = 3; Tower(p, 1, 0); p.Vip = 4; }))
        {
            OpenQuickFight(g);
            // Add raises the count to 2, out of a maximum of 20.
            g.Click("InputQuickNum/Add");
            Assert.Equal("2/20", g.Text("InputQuickNum/numLabel"));
            g.Click("InputQuickNum/StartQuickFight");
            WaitFor(g, () => g.Has("ScorePanel/AniPanel/Win"), 5);
            g.Wait(2);
            GameServer.Request quick = Last(g, "quickBattle");
            Assert.Equal(("1", "12", "2"), (quick.Get("mapId"), quick.Get("currBoshu"), quick.Get("battleTimes")));
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal("340", g.Text("ScorePanel/AniPanel/Gold"));
            // Two quick fights pay 340 gold, use two of prop 58 and earn stones. Num stays at 13,
            // since they replay a won level.
            Assert.Equal((1340, 18, 2, 13), (p.Gold, p.Count(11, 58), p.Count(11, 53), p.Num));
            Assert.Equal("18/19", g.Text("FightCards"));
            Assert.True(g.Has("Win/Stars/Star3"));
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(2);
            // Each quick fight counts toward day task 0, which reaches 2/3.
            Assert.Equal("2/3", DayTask(g, 0));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void WithNoFightOrderLeftTicketsBuyOneAndTheFightStarts()
    {
        // Spending 20 of prop 58 leaves none, and two exchange tickets are given.
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 0); p.Spend(11, 58, 20); p.Give(11, 100, 2); }))
        {
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("BattleButton");
            Assert.Equal("战斗令不足", g.Text("SmallTipPanel/Label"));
            // The exchange panel appears about two and a half seconds after the refusal tip.
            g.Wait(2.5f);
            Assert.Equal("将消耗1个广武令,今天已经额外战斗0次", g.Text("FightOrderPanel/Label3"));
            Assert.Equal("剩余:2", g.Text("FightOrderPanel/Label2"));
            g.Click("FightOrderPanel/BtnUse");
            g.Wait(1);
            Assert.Equal("兑换成功", g.Text("SmallTipPanel/Label"));
            Assert.Equal("1/15", g.Text("FightCards"));
            GameServer.Player p = g.Server.Player("hero01");
            // The exchange turns one ticket into one of prop 58.
            Assert.Equal((1, 1), (p.Count(11, 58), p.Count(11, 100)));
            g.Click("BattleButton");
            g.Wait(4);
            Assert.True(g.Has("SkillPanel"));
            // Starting the fight uses that one again, and the battle counter shows 13.
            Assert.Equal((0, 13), (p.Count(11, 58), p.Counters["battle"]));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheDaysExchangesStartAgainAtTheServersMidnight()
    {
        // The server clock starts one minute before midnight, and the Wait(60) below carries it
        // into the next day.
        using (Game g = Game.Veteran(p => { p.Level = 30; p.Stars[12] = 3; Tower(p, 1, 0); p.Spend(11, 58, 20); p.Give(11, 100, 3); },
            s => s.Now = () => DateTime.Today.AddMinutes(-1).AddSeconds(Time.time)))
        {
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            OpenQuickFight(g);
            g.Wait(2.5f);
            Assert.Equal("将消耗1个广武令,今天已经额外战斗0次", g.Text("FightOrderPanel/Label3"));
            g.Click("FightOrderPanel/BtnUse");
            g.Wait(1);
            g.Click("QuickButton");
            g.Click("InputQuickNum/StartQuickFight");
            WaitFor(g, () => g.Has("ScorePanel/AniPanel/Win"), 5);
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(60);
            g.Click("QuickButton");
            g.Wait(2.5f);
            // After midnight the day's extra-fight count shows 0 again.
            Assert.Equal("将消耗1个广武令,今天已经额外战斗0次", g.Text("FightOrderPanel/Label3"));
        }
    }

    [Fact]
    public void WithoutTicketsTheExchangeIsRefused()
    {
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 0); p.Spend(11, 58, 20); }))
        {
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("BattleButton");
            g.Wait(2.5f);
            Assert.Equal("剩余:0", g.Text("FightOrderPanel/Label2"));
            g.Click("FightOrderPanel/BtnUse");
            g.Wait(1);
            // With no tickets the exchange is refused, the panel stays open and nothing is
            // credited.
            Assert.Equal("您的强战符数量不够", g.Text("SmallTipPanel/Label"));
            Assert.True(g.Has("FightOrderPanel"));
            Assert.Equal(0, g.Server.Player("hero01").Count(11, 58));
            Assert.Equal("0/15", g.Text("FightCards"));
        }
    }

    [Fact]
    public void TenStonesBecomeTheEquipmentAndFewerCannotBeExchanged()
    {
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 0); p.Give(11, 53, 12); }))
        {
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("Top/Button2");
            g.Wait(1);
            Assert.Equal("[00f2ff]精钢剑", g.Text("ItemEquip/10078/nameLabel"));
            Assert.Equal("12/10", g.Text("ItemEquip/Label"));
            // Exchanging uses 10 stones. 12 leaves 2, and the equipment lands in the server bag
            // with type 31 and in the client's equipment props.
            g.Click("ItemEquip/10078_53");
            g.Wait(1);
            Assert.Equal("兑换成功!", g.Text("SmallTipPanel/Label"));
            GameServer.Player p = g.Server.Player("hero01");
            Assert.Equal((2, 31), (p.Count(11, 53), p.Bag.Single(b => b.PropId == 10078).Type));
            Assert.NotNull(PropDataManage.GetInstance.GetPropDataByID(PropType.equiptype, 10078));
            Assert.Equal("2/10", g.Text("ItemEquip/Label"));
            int sent = g.Server.Received.Count;
            // With 2 of 10 stones the exchange button cannot be clicked, so Click throws and no
            // request reaches the server.
            Assert.Throws<InvalidOperationException>(() => g.Click("ItemEquip/10078_53"));
            Assert.Equal(sent, g.Server.Received.Count);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ExchangingTheLastTenStonesTakesThemOutOfTheBag()
    {
        using (Game g = AtMainMenu(13, p => { Tower(p, 1, 0); p.Give(11, 53, 10); }))
        {
            g.Click("ButtonFight");
            g.Wait(1);
            g.Click("Top/Button2");
            g.Wait(1);
            g.Click("ItemEquip/10078_53");
            g.Wait(1);
            // Using the last stones removes the client's entry entirely rather than leaving a
            // count of 0.
            Assert.Null(PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 53));
            Assert.Equal("0/10", g.Text("ItemEquip/Label"));
        }
    }

    /// <summary>
    /// Checks whether a bottom-left menu button is present.
    /// </summary>
    static bool Button(Game g, string name) { return g.Has("ButtonLeftBottom/" + name); }

    [Fact]
    public void ANewPlayerPlaysTheOpeningStoryFightThenIsGuidedThroughTheFirstWave()
    {
        // A plain Game has no veteran seeded, so it plays a brand-new player's first run.
        using (Game g = new Game())
        {
            UnityEngine.Random.InitState(1);
            g.Wait(5);
            g.Click("WelcomePanel/StartButton");
            g.Wait(2);
            g.Click("InputNamePanel/LoginGame");
            g.Wait(1);
            g.Click("TipPanel/Panel/Cancel");
            g.Wait(15);
            Assert.Equal("很久以前，波拉是一片宁静的土地。", g.Text("StoryDialog/Anchor/Label"));
            for (int i = 0; i < 3; i++) g.Click("StoryDialog/Anchor/Button");
            g.Wait(5);
            // Time.timeScale is 0 while the story dialog holds the game.
            Assert.Equal(0, Time.timeScale);
            Assert.True(g.Has("TowerParent/Tower21"));
            // The loop runs at most 120 half-second steps, about a minute, until the story text
            // appears. Whenever the skill guide offers its button, the test presses it and taps at
            // the guided spot.
            for (int i = 0; i < 120 && g.Text("GameStoryPanel/SmallDialog") == ""; i++)
            {
                if (g.Has("SkillGuideButtonPanel/Skill6"))
                {
                    g.Click("SkillGuideButtonPanel/Skill6");
                    g.Click("SkillGuideButtonPanel/SkillGuideButton");
                    g.Host.Execute("tap -210 80");
                }
                g.Wait(0.5f);
            }
            Assert.Equal("黑暗工会入侵了波拉……", g.Text("GameStoryPanel/SmallDialog"));
            g.Wait(2);
            Assert.Equal("魔导士们开始了守护之战。", g.Text("GameStoryPanel/SmallDialog"));
            g.Wait(2.5f);
            Assert.False(g.Has("GameStoryPanel") || g.Has("SkillPanel") || g.Has("TowerParent/Tower21"));
            GameServer.Player p = g.Server.Players.Single();
            // The opening fight leaves the new player at level 1 with 20 of prop 58.
            Assert.Equal(1, p.Num);
            Assert.Equal(20, p.Count(11, 58));
            g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
            g.Wait(1);
            Assert.Equal("欢迎来到波拉，我是米拉珍。", g.Text("StoryDialog/Anchor/Label"));
            for (int i = 0; i < 3; i++) g.Click("StoryDialog/Anchor/Button");
            g.Wait(1);
            // After the greeting, one base tower stands at slot 1.
            Assert.Equal((1, 1), (p.Towers.Single().Pos, p.Towers.Single().TableId));
            Assert.Equal("通过第1波解锁", g.Text("TowerNull2/InvalidTowerTip/Label"));
            Assert.True(Button(g, "ButtonCare_0") && Button(g, "ButtonStartegy_7") && !Button(g, "ButtonRecrute_5"));
            g.Click("NewFeaturePanel/Button");
            g.Click("GuideButtonPanel/TowerNull3");
            g.Wait(1);
            g.Click("GuideButtonPanel/block0");
            g.Click("GuideButtonPanel/Button");
            g.Wait(1);
            g.Click("BaseIntroducePanel/Button");
            g.Click("GuideButtonPanel/ButtonFight");
            g.Wait(1);
            g.Click("GuideButtonPanel/BattleButton");
            g.Wait(4);
            g.Click("BaseIntroducePanel/Button");
            WaitFor(g, () => g.Has("StoryDialog"), 60);
            Assert.Equal("干得好，我们守住了第一波！", g.Text("StoryDialog/Anchor/Label"));
            g.Click("StoryDialog/Anchor/Button");
            g.Wait(3);
            g.Click("ScorePanel/AniPanel/CloseButton");
            g.Wait(2);
            Assert.Equal(2, p.Num);
            // The guided build adds the table-8 tower at slot 3 next to the first tower, and the
            // win moves the player to level 2.
            Assert.Equal(new[] { (1, 1), (3, 8) }, p.Towers.Select(t => (t.Pos, t.TableId)).OrderBy(t => t));
            Assert.Equal("第2波", g.Text("Main_ui/WindowPanel/MonsterWave"));
            Assert.True(Button(g, "ButtonRecrute_5") && !Button(g, "ButtonTrain_1"));
            Assert.True(g.Has("NewFeaturePanel"));
            Assert.Equal((1560, 1, 1), (p.Gold, p.Count(11, 55), p.Count(21, 9901)));
            Assert.Empty(Engine.Errors);
        }
    }
}
