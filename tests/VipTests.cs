/*
 * Opens the VIP panel of a veteran set to a VIP level and recharge total. Each test checks the
 * panel's progress bar, its award buttons' labels and enabled state after a claim, its privilege
 * pages and skill tips, and its link to the shop's Recharge tab. ClaimAndReopen closes and reopens
 * the panel after each claim, so the assertions read the labels of a newly opened panel.
 */
using UnityEngine;
using Xunit;

public class VipTests
{
    // Claims the award of that button, closes the reward and the VIP panel, and opens the panel again.
    static void ClaimAndReopen(Game g, string button)
    {
        g.Click(button);
        g.Wait(1);
        g.Click("SignInDialog/BtnSure");
        g.Click("VipPanel/Panel/Close");
        g.Click("ButtonVIP_2");
        g.Wait(1);
    }

    [Fact]
    public void TheVipPanelShowsProgressClaimsAnAwardOnceAndShowsThePrivileges()
    {
        // VIP 1 with 150 recharged shows 150/300 on the bar, and block2/103, of the next level,
        // offers an upgrade instead of a claim.
        using (Game g = Game.Veteran(p => { p.Vip = 1; p.RechargeDiamond = 150; }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("ButtonVIP_2");
            g.Wait(1);
            Assert.Equal("VIP1", g.Text("VipPanel/Panel/Vip"));
            Assert.Equal("150/300", g.Text("VipPanel/Panel/Slider/Label"));
            Assert.Equal("升级VIP", g.Text("block2/103/Label"));
            ClaimAndReopen(g, "block1/102");
            Assert.Equal(150, p.Diamond);
            Assert.Equal(5, p.Count(61, 30001));
            // The claimed award's button reads 已领奖 and is disabled, so the award is given once.
            Assert.Equal("已领奖", g.Text("block1/102/Label"));
            Assert.False(g.Host.Find("block1/102").GetComponent<UIButton>().isEnabled);
            // The privilege page replaces the VIP panel; its toggles pick a level's text, and Back
            // returns to the VIP panel.
            g.Click("VipPanel/Panel/Privilege");
            Assert.False(g.Has("VipPanel"));
            Assert.StartsWith("VIP1特权\n1.伙伴上限+1", g.Text("PrivilegePanel/Content"));
            g.Click("PrivilegePanel/Toggles/3");
            Assert.StartsWith("VIP3特权", g.Text("PrivilegePanel/Content"));
            g.Click("PrivilegePanel/Back");
            Assert.True(g.Has("VipPanel"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheVipHerosSkillIconsShowTheTowerAndArenaSkills()
    {
        using (Game g = Game.Veteran())
        {
            g.Click("ButtonVIP_2");
            g.Wait(1);
            // Button1 and Button2 show the VIP hero's tower-defence skill and its extra-damage
            // skill.
            g.Click("VipPanel/Panel/Button1");
            Assert.StartsWith("冰封术\n塔防技能", g.Text("VipPanel/Dialog/LabelDesc"));
            g.Click("VipPanel/Panel/Button2");
            Assert.StartsWith("冰锥\n额外伤害", g.Text("VipPanel/Dialog/LabelDesc"));
        }
    }

    [Fact]
    public void OnlyTheDailyAwardOfThePlayersOwnLevelIsGivenAndOnceADay()
    {
        using (Game g = Game.Veteran(p => p.Vip = 2))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("ButtonVIP_2");
            g.Wait(1);
            // At VIP 2, block1/2 can't be claimed, but block2/3 can; after the claim it reads
            // 明日领奖.
            Assert.Equal("不可领取", g.Text("block1/2/Label"));
            ClaimAndReopen(g, "block2/3");
            Assert.Equal(4000, p.Gold);
            Assert.Equal(24, p.Count(11, 58));
            Assert.Equal("明日领奖", g.Text("block2/3/Label"));
            // block3/104 leads to the shop's Recharge tab, read from the toggle's value.
            g.Click("block3/104");
            g.Wait(1);
            Assert.True(g.Host.Find("ShopPanel/Tabs/Recharge").GetComponent<UIToggle>().value);
        }
    }
}
