using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroesAndItemsTests
{
    // A player past the tutorial, logged in at the main menu; set lets a test give what it needs first.
    static Game Veteran(Action<GameServer.Player, GameServer.Server> set)
    {
        Game g = new Game(s =>
        {
            GameServer.Player p = s.AddPlayer("s2", "hero01", "pass01", "老玩家");
            p.Num = 13;
            p.Level = 30;
            set(p, s);
        });
        g.Wait(5);
        g.Click("WelcomePanel/LoginButton");
        g.Host.Type("LoginPanel/InputName", "hero01");
        g.Host.Type("LoginPanel/InputPassword", "pass01");
        g.Click("LoginPanel/LoginButton");
        g.Wait(12);
        g.Click("NoticePanel/AnchorTop/Panel/CloseButton");
        g.Wait(3);
        return g;
    }

    static GameServer.Player P(Game g) { return g.Server.Player("hero01"); }

    // The hero, or item, grid cell showing the object of that server id.
    static string Cell(Game g, string window, int id)
    {
        string line = g.Show().Split('\n').First(l => l.StartsWith("UI/" + window + "/") && l.EndsWith("/" + id));
        return line.Substring(3, line.LastIndexOf('/') - 3);
    }

    static void Menu(Game g, string button)
    {
        g.Click(button);
        g.Wait(1);
    }

    [Fact]
    public void AHeroWearsAndTakesOffEquipmentAndIsDismissed()
    {
        using (Game g = Veteran((p, s) => { p.Give(31, 10001, 1); p.Hire(20201, s.Catalog); }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes.Last();
            Menu(g, "ButtonCare_0");
            g.Click(Cell(g, "Hero_ui", h.Id));
            Assert.Equal("[00e003]赵霆【C级】", g.Text("HeroElement/Role_Name"));
            g.Click("EquipList/equip1");
            g.Wait(1);
            g.Click("EquipWindow/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0");
            g.Click("Dialog/ButtonS/BtnEquip");
            g.Wait(1);
            GameServer.Prop sword = p.Bag.Single(b => b.Type == 31);
            Assert.Equal(h.Id, sword.OwnerHeroId);
            Assert.Equal(sword.Id, h.Equip[0]);
            Assert.True(g.Has("EquipList/equip1/" + sword.Id));
            Assert.False(g.Has("EquipWindow"));

            g.Click("ButtonFire");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(1);
            Assert.Equal("该魔导士身上有装备不能解雇", g.Text("WarnWords/LabelText"));
            Assert.Contains(h, p.Heroes);

            g.Click("EquipList/equip1");
            g.Click("Dialog/ButtonS/BtnUnlod");
            g.Wait(1);
            Assert.Equal(0, sword.OwnerHeroId);
            Assert.Equal("ground_1", g.Host.Find("EquipList/equip1/Background").GetComponent<UISprite>().spriteName);

            g.Click("ButtonFire");
            g.Click("Dialog/ButtonS/BtnSure");
            g.Wait(1);
            Assert.DoesNotContain(h, p.Heroes);
            Assert.Equal(2, HeroDataManage.GetInstance.GetAllHeroData().Count);
            Assert.Equal("[ffc400]2/11", g.Text("Center/Label_Count"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AStartingHeroCannotBeDismissed()
    {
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
        using (Game g = Veteran((p, s) => { p.Exploit = 1000; p.Heroes[0].Level = 12; }))
        {
            GameServer.Hero h = P(g).Heroes[0];
            OpenAdvance(g, h);
            Assert.Equal("中阶魔导士 进阶条件\n魔导士等级达到 10 级，消耗 100点 功勋", g.Text("LabelS/Label_Bottom"));
            g.Click("Center/ButtonAdvance");
            g.Wait(1);
            Assert.Equal(2, h.VocationLevel);
            Assert.Equal(900, P(g).Exploit);
            Assert.Equal("900", g.Text("TopLeftAnchor/Element/Exploit/Label"));
            Assert.Equal("高阶魔导士 进阶条件\n魔导士等级达到 25 级，消耗 300点 功勋", g.Text("LabelS/Label_Bottom"));
            Assert.Empty(Engine.Errors);

            g.Click("Center/ButtonAdvance");
            g.Wait(1);
            Assert.Equal("魔导士未达到进阶等级", g.Text("WarnWords/LabelText"));
            Assert.Equal(2, h.VocationLevel);
        }
    }

    [Fact]
    public void AdvancingWithoutTheExploitIsRefused()
    {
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
        p.Heroes[0].Level = 12;
        p.Exploit = 100;
        for (int i = 0; i < 3; i++) { p.Hire(10301, s.Catalog); p.Hire(10201, s.Catalog); }
    }

    static void OpenEvolution(Game g)
    {
        Menu(g, "ButtonCare_0");
        g.Click(Cell(g, "Hero_ui", P(g).Heroes[0].Id));
        Menu(g, "ButtonEvolution");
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
            Assert.Equal(new[] { 20101, 10201 }, p.Heroes.Select(h => h.TableId));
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
        using (Game g = Veteran((p, s) => { p.Heroes[0].Level = 12; p.Gold = 5000; }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes[0];
            OpenTraining(g, h);
            g.Click("Toggle8H");
            g.Click("TrainingWindow/StartTraining");
            g.Wait(1);
            Assert.Equal(3800, p.Gold);
            Assert.Equal("[ffd800]1/2", g.Text("TrainingWindow/BottomRightQueue"));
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
        using (Game g = Veteran((p, s) => { p.Heroes[0].Level = 12; p.Give(11, 57, 4); p.Give(11, 52, 1); }))
        {
            GameServer.Player p = P(g);
            GameServer.Hero h = p.Heroes[0];
            OpenTraining(g, h);
            g.Click("GenerallyToggle");
            for (int i = 0; i < 3; i++)
            {
                g.Click("TrainingWindow/StartTraining");
                g.Wait(1);
            }
            Assert.Equal(15, h.Level);
            Assert.Equal("1", g.Text("TrainingInfo/Item/Number_Value"));
            Assert.True(g.Has("TrainingWindow/ButtonSpeed"));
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
}
