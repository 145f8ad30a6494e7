/*
 * Exercises the reward panels opened from ButtonReward_1: growth fund, month card, lucky cat and
 * fight-order handout. Each test starts from Game.Veteran, whose callback sets the server player's
 * level, diamonds or counters, reaches a part through OpenPart and compares the server player's
 * balances with the client's HeroDataManage copy. Reopen closes a dialog and opens its part again,
 * so the buttons are rebuilt from whatever the earlier claims left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTests
{
    static void OpenPart(Game g, string part)
    {
        // The reward panel can still be open after a dialog closes, so it is clicked only when it
        // is missing.
        if (!g.Has("Reward_ui")) g.Click("ButtonReward_1");
        g.Wait(1);
        g.Click("Reward_ui/ItemS/" + part);
        g.Wait(1);
    }

    static void Reopen(Game g, string dialog, string part)
    {
        g.Click(dialog + "/CloseBtn");
        g.Wait(1);
        OpenPart(g, part);
    }

    [Fact]
    public void TheGrowthFundIsBoughtOnceAndPaysAtEachLevelReached()
    {
        // Level 15 and 1500 diamonds: buying at 1000 leaves 500, and the first tier then pays 200,
        // giving 700 on both server and client.
        using (Game g = Game.Veteran(p => { p.Level = 15; p.Diamond = 1500; }))
        {
            GameServer.Player p = g.Server.Player("hero01");
            OpenPart(g, "GrowthBtn");
            // No tier can be claimed before the fund is bought.
            Assert.False(g.Host.Find("item_0/Button").GetComponent<UIButton>().isEnabled);
            g.Click("GrowthDialog/BuyButton");
            g.Wait(1);
            Assert.Equal(500, p.Diamond);
            Assert.Equal("已购买", g.Text("GrowthDialog/BuyButton/Label"));
            g.Click("item_0/Button");
            g.Wait(1);
            Assert.Equal(700, p.Diamond);
            Assert.Equal(700, HeroDataManage.GetInstance.playerBasicData.diamond);
            Assert.Equal("已领取", g.Text("item_0/Button/Label"));
            Reopen(g, "GrowthDialog", "GrowthBtn");
            // After reopening, the buy button and the claimed first tier are off, the second tier
            // is claimable and the third stays off.
            Assert.False(g.Host.Find("BuyButton").GetComponent<BoxCollider>().enabled);
            Assert.False(g.Host.Find("item_0/Button").GetComponent<BoxCollider>().enabled);
            Assert.True(g.Host.Find("item_1/Button").GetComponent<BoxCollider>().enabled);
            Assert.False(g.Host.Find("item_2/Button").GetComponent<BoxCollider>().enabled);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheGrowthFundCostsItsPriceInDiamonds()
    {
        // The default balance of 100 is below the 1000 price, so the purchase is refused with the
        // shortage tip and the balance and button label stay unchanged.
        using (Game g = Game.Veteran(p => p.Level = 15))
        {
            OpenPart(g, "GrowthBtn");
            g.Click("GrowthDialog/BuyButton");
            g.Wait(1);
            Assert.Equal("您的钻石不足", g.Text("TipPanel/Panel/Label1"));
            Assert.Equal(100, g.Server.Player("hero01").Diamond);
            Assert.Equal("购买", g.Text("GrowthDialog/BuyButton/Label"));
        }
    }

    [Fact]
    public void AMonthCardPaysItsDailyDiamondsOnlyAfterAPaidRecharge()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            OpenPart(g, "MonthBtn");
            // Without a card the daily claim is off.
            Assert.False(g.Host.Find("item_1/Button").GetComponent<BoxCollider>().enabled);
            g.Click("item_1/ButtonBuy");
            g.Wait(1);
            // Buys the card through the shop's pay window; no diamonds arrive until the server is
            // told the single order was paid, which raises 100 to 350.
            g.Click("Button7");
            g.Click("PayWindow/ButtonUnion");
            g.Wait(1);
            Assert.Equal(100, p.Diamond);
            g.Server.Paid(g.Server.Orders.Keys.Single());
            Assert.Equal(350, p.Diamond);
            g.Click("PayWindow/ButtonClose");
            g.Click("ShopPanel/Close");
            OpenPart(g, "MonthBtn");
            // The card starts at 30 days; one claim pays 100 (350 to 450), leaves 29 and switches
            // the button to its next-day label, and after reopening both items stay off.
            Assert.Equal("剩余天数: 30", g.Text("item_1/Times"));
            g.Click("item_1/Button");
            g.Wait(1);
            Assert.Equal(450, p.Diamond);
            Assert.Equal("明日领取", g.Text("item_1/Button/Label"));
            Assert.Equal("剩余天数: 29", g.Text("item_1/Times"));
            Reopen(g, "MonthDialog", "MonthBtn");
            Assert.False(g.Host.Find("item_1/Button").GetComponent<BoxCollider>().enabled);
            Assert.False(g.Host.Find("item_2/Button").GetComponent<BoxCollider>().enabled);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheLuckyCatReturnsTwiceTheDiamondsUntilItsLastExchange()
    {
        // With the zhaocai counter at 48, two exchanges take the default 100 diamonds to 200 and a
        // third is refused with the daily-limit warning, leaving 200.
        using (Game g = Game.Veteran(p => p.Counters["zhaocai"] = 48))
        {
            GameServer.Player p = g.Server.Player("hero01");
            OpenPart(g, "CatBtn");
            Assert.Equal("[-][00f2ff]50", g.Text("CatDialog/Item0/Number"));
            Assert.Equal("[-][00f2ff]100", g.Text("CatDialog/Item1/Number"));
            g.Click("CatDialog/RewButton");
            g.Wait(1);
            g.Click("CatDialog/RewButton");
            g.Wait(1);
            Assert.Equal(200, p.Diamond);
            Assert.Equal(200, HeroDataManage.GetInstance.playerBasicData.diamond);
            g.Click("CatDialog/RewButton");
            g.Wait(1);
            Assert.Equal(200, p.Diamond);
            Assert.Equal("今日次数已用完，请明日再来", g.Text("WarnWords/LabelText"));
            // After a restart and a fresh login the cat's entry is gone from the reward panel.
            g.Restart();
            g.Wait(5);
            g.LogIn("hero01", "pass01");
            g.Wait(10);
            g.Click("ButtonReward_1");
            g.Wait(1);
            Assert.False(g.Has("Reward_ui/ItemS/CatBtn"));
        }
    }

    [Fact]
    public void FightOrdersAreGivenOnceAMealTime()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            // Whether the handout is open depends on the clock, so the client's own answer is read
            // first and the test checks whichever case holds.
            bool mealTime = MainUpdateOpenModel.Instance.IsRewardEffect();
            OpenPart(g, "PassionBtn");
            Assert.Equal(mealTime, g.Host.Find("RewardDialog/RewButton").GetComponent<BoxCollider>().enabled);
            if (mealTime)
            {
                g.Click("RewardDialog/RewButton");
                g.Wait(1);
            }
            // Item 58 starts at 20 and a claim adds 5, on the server and in the client bag alike.
            Assert.Equal(mealTime ? 25 : 20, p.Count(11, 58));
            Assert.Equal(mealTime ? 25 : 20, ShopTests.Bag(58));
            Reopen(g, "RewardDialog", "PassionBtn");
            // Reopened, the button is off in both cases: already claimed, or outside the window.
            Assert.False(g.Host.Find("RewardDialog/RewButton").GetComponent<BoxCollider>().enabled);
            Assert.Empty(Engine.Errors);
        }
    }
}
