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
}
