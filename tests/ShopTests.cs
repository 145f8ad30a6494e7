/*
 * Drives the shop, quick-buy, recharge and first-charge screens of a veteran player through clicks
 * and waits on the Game harness. Each test then checks both the fake server's player record and
 * the client's labels and data managers. Each test builds its own Game and disposes it at the end
 * of its using block. The server player is fetched before the clicks and read after them, because
 * its fields change as the client's requests arrive. Several tests end by asserting that
 * Engine.Errors is empty, so a logged error fails a run whose visible results look right.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Reads the client's own stack count for a prop through PropDataManage, so a test can compare
    /// it with the server's count; a prop the client doesn't hold gives 0 instead of failing on
    /// null.
    /// </summary>
    internal static int Bag(int propId)
    {
        return PropDataManage.GetInstance.GetPropDataByID(PropType.propType, propId)?.propStackCount ?? 0;
    }

    [Fact]
    public void BuyingGoodsSpendsDiamondsAndFillsTheBag()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("ButtonShop_1");
            g.Wait(1);
            // Two Add clicks raise the quantity, so the price label must show the total, 30, which
            // the Buy below takes from the purse.
            g.Click("Page1/58/Add");
            g.Click("Page1/58/Add");
            Assert.Equal("30", g.Text("Page1/58/Price1"));
            g.Click("Page1/58/Buy");
            g.Wait(1);
            // A veteran starts with 100 diamonds (the unpaid-recharge test reads that), so 70
            // means exactly the shown price of 30 was spent.
            Assert.Equal(70, p.Diamond);
            Assert.Equal(23, p.Count(11, 58));
            // The client's bag must agree with the server record once the buy reply arrives, not
            // just the server.
            Assert.Equal(23, Bag(58));
            Assert.Equal("70", g.Text("ShopPanel/Diamond"));
            Assert.Equal("23/15", g.Text("FightCards"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AGoodsIconShowsItsTip()
    {
        using (Game g = Game.Veteran())
        {
            g.Click("ButtonShop_1");
            g.Wait(1);
            g.Click("Page1/58/Icon");
            Assert.Equal("[FFFFFF]征战令[-]\n10\n发起一次征战", g.Text("Dialog/LabelDesc"));
        }
    }

    [Fact]
    public void GoodsAboveThePlayersVipLevelOrPurseAreRefusedAndOfferTheRechargeTab()
    {
        using (Game g = Game.Veteran(p => p.Vip = 2))
        {
            GameServer.Player p = g.Server.Player("hero01");
            g.Click("ButtonShop_1");
            g.Wait(1);
            // At VIP 2, goods 56 are refused with a VIP-level tip; the VIP-four test buys the same
            // goods at VIP 4.
            g.Click("Page1/56/Buy");
            g.Wait(1);
            Assert.Equal("VIP等级不够", g.Text("TipPanel/Panel/Label1"));
            g.Click("TipPanel/Panel/Cancel");
            // The first Buy on goods 63 succeeds and spends all 100 diamonds (count 1, diamonds
            // 0); after Add, the second Buy is tried with nothing left and is refused.
            g.Click("Page2/63/Buy");
            g.Click("Page2/63/Add");
            g.Click("Page2/63/Buy");
            g.Wait(1);
            Assert.Equal("您的钻石不足", g.Text("TipPanel/Panel/Label1"));
            Assert.Equal(0, p.Diamond);
            Assert.Equal(1, p.Count(11, 63));
            // Confirming the diamond tip switches the shop to its Recharge tab, which is read from
            // the toggle's value.
            g.Click("TipPanel/Panel/Sure");
            Assert.True(g.Host.Find("ShopPanel/Tabs/Recharge").GetComponent<UIToggle>().value);
        }
    }

    [Fact]
    public void FromVipFourTheShopChargesTheVipFourPrice()
    {
        using (Game g = Game.Veteran(p => { p.Vip = 4; p.RechargeDiamond = 1200; }))
        {
            g.Click("ButtonShop_1");
            g.Wait(1);
            // Price2 is the price this VIP 4 player pays; the Buy below takes it: 100 − 80 = 20
            // diamonds.
            Assert.Equal("80", g.Text("Page1/56/Price2"));
            g.Click("Page1/56/Buy");
            g.Wait(1);
            Assert.Equal(20, g.Server.Player("hero01").Diamond);
            Assert.Equal(1, Bag(56));
            // The VIP bar shows the RechargeDiamond set up above, 1200, against 2000.
            Assert.Equal("1200/2000", g.Text("ShopPanel/Vip/Slider/Label"));
        }
    }

    [Fact]
    public void QuickBuyingAMissingItemAndSwitchingToAutoBuy()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            // IsBuyProp is called directly on a new TWFunctionClass; for a prop the player lacks,
            // it returns false and opens the BuyDialog.
            TWFunctionClass game = new TWFunctionClass();
            Assert.False(game.IsBuyProp(52, 1, null));
            g.Wait(1);
            Assert.Equal("[-][ffffff]单价：[-][ffe300]10", g.Text("BuyDialog/LabelElement/UnitPrice"));
            // Buying from the dialog costs the unit price shown, 10: 100 − 10 = 90 diamonds, and
            // the dialog closes.
            g.Click("BuyDialog/BtnBuy");
            g.Wait(1);
            Assert.False(g.Has("BuyDialog"));
            Assert.Equal(90, p.Diamond);
            // Now that 52 is held, the same call returns true; 53 is still missing, so the dialog
            // opens again.
            Assert.True(game.IsBuyProp(52, 1, null));
            Assert.False(game.IsBuyProp(53, 1, null));
            g.Wait(1);
            // Ticking AutoBuy and closing the dialog stores the setting on the server as the
            // string "1".
            g.Click("BuyDialog/AutoBuy");
            g.Click("BuyDialog/CloseBtn");
            g.Wait(1);
            Assert.False(g.Has("BuyDialog"));
            Assert.Equal("1", p.IsAutoBuy);
            // With auto-buy on, a missing prop 54 makes IsBuyProp return true with no dialog
            // shown.
            Assert.True(game.IsBuyProp(54, 1, null));
            Assert.False(g.Has("BuyDialog"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ARechargeOrdersGoodsForThePayBridgeAndStaysUnpaid()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            // The Android bridge's recorded calls are cleared so the check below sees only this
            // test's MessagePay.
            AndroidJavaObject.Calls.Clear();
            g.Click("ButtonShop_1");
            g.Wait(1);
            // Button3 picks a recharge goods priced at 98元 and opens the PayWindow.
            g.Click("Button3");
            Assert.Equal("[424242]应付金额: [CD2626]98元", g.Text("PayWindow/Left/LabelAmount"));
            g.Click("PayWindow/ButtonUnion");
            g.Wait(1);
            // The union pay button places exactly one order on the server; Single fails if there
            // are none or several, and its key is the order number handed to the bridge.
            string tn = g.Server.Orders.Keys.Single();
            Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".MessagePay(" + tn + ")"));
            // SuccessBuyGoods is sent as a Unity message, which makes the client ask the server
            // for the pay result.
            g.Host.Find("PayWindow").SendMessage("SuccessBuyGoods");
            g.Wait(1);
            Assert.Equal("payResult", g.Server.Received.Last().Get("type"));
            // The order was never marked paid, so diamonds, VIP level and the VIP bar all keep
            // their starting values.
            Assert.Equal("16", TFNetWorkManager.instance.GetResult);
            Assert.Equal(100, p.Diamond);
            Assert.Equal(0, p.Vip);
            Assert.Equal(100, HeroDataManage.GetInstance.playerBasicData.diamond);
            Assert.Equal("0/100", g.Text("ShopPanel/Vip/Slider/Label"));
        }
    }

    [Fact]
    public void APaidRechargeBringsItsDiamondsAndTheVipLevelTheyReach()
    {
        using (Game g = Game.Veteran())
        {
            g.Click("ButtonShop_1");
            g.Wait(1);
            g.Click("Button3");
            g.Click("PayWindow/ButtonUnion");
            g.Wait(1);
            // Paid settles the order before the client asks, so the result brings 1080 diamonds on
            // top of the starting 100, giving 1180, and VIP level 3.
            g.Server.Paid(g.Server.Orders.Keys.Single());
            g.Host.Find("PayWindow").SendMessage("SuccessBuyGoods");
            g.Wait(1);
            Assert.Equal(1180, HeroDataManage.GetInstance.playerBasicData.diamond);
            Assert.Equal(3, HeroDataManage.GetInstance.playerBasicData.VIPLevel);
            // The VIP bar and the main screen's VIP badge both refresh from the new level.
            Assert.Equal("980/1000", g.Text("ShopPanel/Vip/Slider/Label"));
            Assert.Equal("3", g.Text("ButtonVIP_2/VIPLevel"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheFirstChargeGiftLeadsToRechargeUntilARechargeIsPaid()
    {
        using (Game g = Game.Veteran())
        {
            GameServer.Player p = g.Server.Player("hero01");
            // With no paid recharge yet, the gift's button reads 充 值 and leads to the shop's
            // Recharge tab, closing the gift UI.
            g.Click("ButtonFirstCharge_0");
            g.Wait(1);
            g.Click("FirstIndex/HandBtn");
            g.Wait(1);
            Assert.Equal("充 值", g.Text("FirstPayPanel/ButtonPay/Label"));
            Assert.Contains("豪华宝箱", g.Text("FirstPayPanel/Equip3/Label"));
            g.Click("FirstPayPanel/ButtonPay");
            g.Wait(1);
            Assert.False(g.Has("FirstCharge_ui"));
            Assert.True(g.Host.Find("ShopPanel/Tabs/Recharge").GetComponent<UIToggle>().value);
            // Button1's order is paid on the server before the pay window closes.
            g.Click("Button1");
            g.Click("PayWindow/ButtonUnion");
            g.Wait(1);
            g.Server.Paid(g.Server.Orders.Keys.Single());
            g.Click("PayWindow/ButtonClose");
            // Reopening the gift from the shop's VIP area now offers 领 取, the claim.
            g.Click("ShopPanel/Vip/FirstRecharge");
            g.Wait(1);
            Assert.Equal("领 取", g.Text("FirstPayPanel/ButtonPay/Label"));
            // Gold is read just before the claim, so the +20000 check doesn't depend on the
            // veteran's starting gold.
            int gold = p.Gold;
            g.Click("FirstPayPanel/ButtonPay");
            g.Wait(1);
            Assert.Equal((40501, gold + 20000), (p.Heroes.Last().TableId, p.Gold));
            // Exactly two bag entries of type 31 must exist, 10078 then 10698, and the reward
            // dialog shows the first one.
            Assert.Equal(new[] { 10078, 10698 }, p.Bag.Where(b => b.Type == 31).Select(b => b.PropId));
            Assert.Equal("[00f2ff]精钢剑", g.Text("SignInDialog/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0/Bottom_name"));
            g.Click("SignInDialog/CloseBtn");
            g.Click("FirstPayPanel/CloseButton");
            // After the claim, the main screen's first-charge button is gone.
            Assert.False(g.Has("ButtonFirstCharge_0"));
            g.Click("ButtonShop_1");
            g.Wait(1);
            g.Click("ShopPanel/Vip/FirstRecharge");
            g.Wait(1);
            // Reopening shows the claimed state, 已领取 on a disabled button, so the gift can't be
            // claimed again.
            Assert.Equal("已领取", g.Text("FirstPayPanel/ButtonPay/Label"));
            Assert.False(g.Host.Find("FirstPayPanel/ButtonPay").GetComponent<UIButton>().isEnabled);
            Assert.Equal(3, p.Heroes.Count);
            Assert.Empty(Engine.Errors);
        }
    }
}
