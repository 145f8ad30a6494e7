// The stand-in server's shop: goods bought with diamonds, recharge orders (payment is a billing
// service: an order stays unpaid until its notification, Paid, arrives), VIP levels that follow
// the recharged diamonds, and the first-charge gift.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    /// <summary>A recharge order: goods id of PriceData (normal prices first, then the special ones).</summary>
    public class Order
    {
        public Player Player;
        public int Goods;
        public bool Paid;
    }

    public partial class Server
    {
        /// <summary>Every recharge order by its serial number (tn).</summary>
        public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();

        int Today { get { return (int)(Now().Date.Ticks / TimeSpan.TicksPerDay); } }

        List<XmlElement> Prices(string kind)
        {
            return Catalog.Rows("PriceData").First(x => x.Name == kind).ChildNodes.OfType<XmlElement>().ToList();
        }

        // A goods' price in diamonds: VIP4 and above pay vip4Diamond.
        int UnitPrice(Player p, XmlElement goods) { return Catalog.Int(goods, p.Vip >= 4 ? "vip4Diamond" : "diamond"); }

        // buy: id of ShopData, num; 9 below the goods' VIP level, 6 too few diamonds (VIP4 pays vip4Diamond).
        [Module("shop", "buy")]
        JsonObject Buy(Player p, Request r)
        {
            XmlElement goods = Row("ShopData", "id", r.Int("id"));
            int num = r.Int("num");
            if (goods == null || num < 1 || num > 100) return Result("4");
            if (p.Vip < Catalog.Int(goods, "vipLevel")) return Result("9");
            int price = num * UnitPrice(p, goods);
            if (p.Diamond < price) return Result("6");
            p.Diamond -= price;
            JsonArray add = new JsonArray(), update = new JsonArray();
            Grant(p, Catalog.Int(goods, "type"), Catalog.Int(goods, "items"), num, add, update, false);
            return Ok(new JsonObject
            {
                ["resultDiamond"] = p.Diamond,
                ["updateList"] = update,
                ["addList"] = add,
                ["heroList"] = new JsonArray(),
            });
        }

        // orderGoods: a new unpaid order for a recharge goods id; its serial number goes to the pay bridge.
        [Module("shop", "orderGoods")]
        JsonObject OrderGoods(Player p, Request r)
        {
            int goods = r.Int("id");
            if (goods < 1 || goods > Prices("normalprice").Count + Prices("specialprice").Count) return Result("13");
            string tn = Now().ToString("yyyyMMdd") + (Orders.Count + 1).ToString("D7");
            Orders[tn] = new Order { Player = p, Goods = goods };
            return Ok(new JsonObject { ["tn"] = tn });
        }

        // payResult: 14 unknown order, 16 not paid; a paid order reports the diamonds and VIP level it brought.
        [Module("shop", "payResult")]
        JsonObject PayResult(Player p, Request r)
        {
            if (!Orders.TryGetValue(r.Get("tn"), out Order o) || o.Player != p) return Result("14");
            if (!o.Paid) return Result("16");
            return Ok(new JsonObject { ["resultDiamond"] = p.Diamond, ["vipLevel"] = p.Vip, ["rechargeDiamond"] = p.RechargeDiamond });
        }

        /// <summary>The billing service's notification that an order is paid: its diamonds (and month card) go to the player.</summary>
        public void Paid(string tn)
        {
            lock (gate)
            {
                Order o = Orders[tn];
                if (o.Paid) return;
                o.Paid = true;
                Player p = o.Player;
                int normal = Prices("normalprice").Count;
                XmlElement price = o.Goods <= normal ? Prices("normalprice")[o.Goods - 1] : Prices("specialprice")[o.Goods - normal - 1];
                p.Diamond += Catalog.Int(price, "diamond") + Catalog.Int(price, "present");
                p.RechargeDiamond += Catalog.Int(price, "diamond");
                string card = "monthCard" + (o.Goods - normal);
                if (o.Goods > normal) Add(p, card, Catalog.Int(price, "times"));
                int total = p.RechargeDiamond + p.VipAdd;
                p.Vip = Math.Max(p.Vip, Catalog.Rows("VipData").Where(v => Catalog.Int(v, "buyDiamond") <= total).Max(v => Catalog.Int(v, "vipLevel")));
                if (Tally(p, "firstRecharge") == 0) p.Counters["firstRecharge"] = 1;
            }
        }

        // firstRechargeEnter: 0 before any paid recharge, 1 the gift waits, 2 taken.
        [Module("shop", "firstRechargeEnter")]
        JsonObject FirstRechargeEnter(Player p, Request r)
        {
            return Ok(new JsonObject { ["firstRechargeGiftStatus"] = Tally(p, "firstRecharge") });
        }

        // The first-charge gift as its window shows it: hero 40501, equipment 10078 and 10698, and the luxury box of gold (Consume 1).
        static readonly int[][] FirstChargeGift = { new[] { 51, 40501, 1 }, new[] { 31, 10078, 1 }, new[] { 31, 10698, 1 } };
        const int FirstChargeGold = 20000;

        // firstRechargeReceive: the gift once, after a paid recharge; the answer shows its first new piece of equipment.
        [Module("shop", "firstRechargeReceive")]
        JsonObject FirstRechargeReceive(Player p, Request r)
        {
            int status = Tally(p, "firstRecharge");
            if (status != 1) return Result(status == 0 ? "137" : "138");
            p.Counters["firstRecharge"] = 2;
            p.Gold += FirstChargeGold;
            return Ok(new JsonObject { ["addBase"] = Grant(p, FirstChargeGift).added[0].DeepClone(), ["updateBase"] = null });
        }
    }
}
