// The stand-in server's reward centre: fight orders at meal times, the growth fund, the month
// cards that a paid special recharge starts, and the lucky cat that turns diamonds into more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // The growth fund: its price, and the diamonds it returns at each player level.
        const int GrowthFundPrice = 1000;
        static readonly int[][] GrowthFund = { new[] { 10, 200 }, new[] { 15, 300 }, new[] { 20, 400 }, new[] { 25, 500 }, new[] { 30, 600 }, new[] { 40, 800 }, new[] { 50, 1000 } };
        const int CatTimes = 50;

        // "1" when the meal's fight orders (mid 12-14h, night 18-23h) are taken today.
        string MealTaken(Player p, string meal) { return Tally(p, meal) == Today ? "1" : "0"; }

        // gainZhandouLing: five fight orders once a meal; 140 outside meal times, 141 taken.
        [Module("clientJob", "gainZhandouLing")]
        JsonObject GainFightOrders(Player p, Request r)
        {
            int hour = Now().Hour;
            string meal = hour >= 12 && hour < 14 ? "midReceive" : hour >= 18 ? "nightReceive" : null;
            if (meal == null) return Result("140");
            if (MealTaken(p, meal) == "1") return Result("141");
            p.Counters[meal] = Today;
            return Ok(new JsonObject { ["propBase"] = p.Give(11, 58, 5).Json(Catalog) });
        }

        [Module("chengzhang", "enter")]
        JsonObject GrowthEnter(Player p, Request r)
        {
            string taken = string.Join(",", GrowthFund.Where(g => p.Counters.ContainsKey("growth" + g[0])).Select(g => g[0]));
            return Ok(new JsonObject { ["hasReceive"] = taken, ["hasBuy"] = Tally(p, "growthFund").ToString() });
        }

        // buy: 142 bought already, 6 too few diamonds.
        [Module("chengzhang", "buy")]
        JsonObject GrowthBuy(Player p, Request r)
        {
            if (p.Counters.ContainsKey("growthFund")) return Result("142");
            if (p.Diamond < GrowthFundPrice) return Result("6");
            p.Diamond -= GrowthFundPrice;
            p.Counters["growthFund"] = 1;
            return Ok();
        }

        // receive: level; 11 not bought, 143 the player's level is lower, 12 taken.
        [Module("chengzhang", "receive")]
        JsonObject GrowthReceive(Player p, Request r)
        {
            int[] step = GrowthFund.FirstOrDefault(g => g[0] == r.Int("level"));
            if (step == null) return Result("4");
            if (!p.Counters.ContainsKey("growthFund")) return Result("11");
            if (p.Level < step[0]) return Result("143");
            if (!p.Counters.TryAdd("growth" + step[0], 1)) return Result("12");
            p.Diamond += step[1];
            return Ok(new JsonObject { ["resultDiamond"] = p.Diamond });
        }

        // enter: the cards the player holds (status 1 today's diamonds wait, 2 taken), and each card's daily diamonds.
        [Module("monthCard", "enter")]
        JsonObject MonthCardEnter(Player p, Request r)
        {
            JsonArray cards = new JsonArray();
            var kinds = Prices("specialprice");
            for (int k = 1; k <= kinds.Count; k++)
                if (Tally(p, "monthCard" + k) > 0)
                    cards.Add(new JsonObject
                    {
                        ["gainDiamond"] = Catalog.Int(kinds[k - 1], "dayDiamond"), ["times"] = p.Counters["monthCard" + k], ["type"] = k,
                        ["status"] = Tally(p, "monthCardDay" + k) == Today ? 2 : 1,
                    });
            return Ok(new JsonObject { ["monthCardList"] = cards, ["dayDiamond"] = string.Join(",", kinds.Select(x => Catalog.Int(x, "dayDiamond"))) });
        }

        // receive: id = the card's recharge goods id; 144 no such card, 145 taken today.
        [Module("monthCard", "receive")]
        JsonObject MonthCardReceive(Player p, Request r)
        {
            int k = r.Int("id") - Prices("normalprice").Count;
            if (k < 1 || k > Prices("specialprice").Count) return Result("4");
            if (Tally(p, "monthCard" + k) == 0) return Result("144");
            if (Tally(p, "monthCardDay" + k) == Today) return Result("145");
            p.Counters["monthCardDay" + k] = Today;
            p.Counters["monthCard" + k]--;
            p.Diamond += Catalog.Int(Prices("specialprice")[k - 1], "dayDiamond");
            return Ok(new JsonObject { ["resultDiamond"] = p.Diamond });
        }

        // The lucky cat: an exchange takes 10 diamonds more each ten times and gives back twice as many.
        static int CatCost(int times) { return 10 * (1 + times / 10); }

        JsonObject CatConfig(Player p)
        {
            int times = Tally(p, "zhaocai");
            return new JsonObject
            {
                ["times"] = times, ["config"] = new JsonObject { ["diamond"] = CatCost(times).ToString(), ["returnDiamond"] = (2 * CatCost(times)).ToString() },
                ["currentTime"] = Now().ToString("HH-mm"), ["day"] = (DateTime.DaysInMonth(Now().Year, Now().Month) - Now().Day).ToString(),
            };
        }

        [Module("zhaocai", "enter")]
        JsonObject CatEnter(Player p, Request r) { return Ok(CatConfig(p)); }

        // exchange: 120 after the last exchange, 6 too few diamonds.
        [Module("zhaocai", "exchange")]
        JsonObject CatExchange(Player p, Request r)
        {
            int times = Tally(p, "zhaocai");
            if (times >= CatTimes) return Result("120");
            if (p.Diamond < CatCost(times)) return Result("6");
            p.Diamond += CatCost(times);
            p.Counters["zhaocai"] = times + 1;
            JsonObject o = CatConfig(p);
            o["resultDiamond"] = p.Diamond;
            return Ok(o);
        }
    }
}
