// The stand-in server's arena (jingjichang, battleArray): ranking per area and arena tier, the
// line-up, daily tries and the cooldown, records and replays, the reward box of yesterday's
// rank, and the rankings. The day's settlement runs when the server's clock passes midnight.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    /// <summary>A player's arena state.</summary>
    public class ArenaState
    {
        public int Tier, Rank, YesterdayRank, WinStreak, Fought, Added;
        public bool Received;
        public DateTime CoolUntil;
        /// <summary>The hero ids of the PK line-up, in order.</summary>
        public readonly List<int> LineUp = new List<int>();
        public readonly List<Soul> Souls = new List<Soul>();
        /// <summary>The ids of the equipped soul stacks.</summary>
        public readonly List<int> Equipped = new List<int>();
    }

    /// <summary>A fight: the two players, who won, their ranks after it and its replay.</summary>
    public class Fight
    {
        public int Id, LeftRank, RightRank, LeftChange, RightChange;
        public Player Left, Right;
        public bool LeftWon;
        public JsonObject Replay;
    }

    public partial class Server
    {
        public const int FreeTries = 10, CooldownSeconds = 600;
        readonly List<Fight> fights = new List<Fight>();
        DateTime settledDay;

        /// <summary>The arena of a wave: 1 from wave 19, 2 from 199, 3 from 299 (the client's MagicMainMode.ArenaType).</summary>
        public static int Tier(Player p) { int w = p.Num - 1; return w >= 299 ? 3 : w >= 199 ? 2 : w >= 19 ? 1 : 0; }

        // At the first request of a new day, yesterday's ranks are kept, the reward box refills and the tries start again.
        DateTime Settle()
        {
            DateTime now = Now();
            if (settledDay != now.Date)
            {
                if (settledDay != default(DateTime))
                    foreach (Player p in Players)
                    {
                        p.Arena.YesterdayRank = p.Arena.Rank;
                        p.Arena.Received = false;
                        p.Arena.Fought = p.Arena.Added = 0;
                    }
                settledDay = now.Date;
            }
            return now;
        }

        /// <summary>The players of an area's arena tier by rank; a newcomer takes the last rank.</summary>
        List<Player> Ranked(string area, int tier)
        {
            List<Player> all = Players.Where(x => x.Area == area && Tier(x) == tier).OrderBy(x => x.Id).ToList();
            foreach (Player x in all.Where(x => x.Arena.Tier != tier)) { x.Arena.Tier = tier; x.Arena.Rank = 0; }
            foreach (Player x in all.Where(x => x.Arena.Rank == 0)) x.Arena.Rank = all.Max(y => y.Arena.Rank) + 1;
            return all.OrderBy(x => x.Arena.Rank).ToList();
        }

        static int LeftTries(Player p) { return FreeTries + p.Arena.Added - p.Arena.Fought; }
        static bool CanReceive(Player p) { return p.Arena.YesterdayRank > 0 && !p.Arena.Received; }

        static JsonObject Entry(Player x, int rank)
        {
            return new JsonObject { ["rank"] = rank, ["name"] = x.NickName, ["level"] = x.Level, ["vipLevel"] = x.Vip, ["playerId"] = x.Id };
        }

        // enterMagic: the arena hall, with its red dot while tries or the reward box wait.
        [Module("jingjichang", "enterMagic")]
        JsonObject EnterMagic(Player p, Request r)
        {
            Settle();
            bool waiting = Tier(p) > 0 && (LeftTries(p) > 0 || CanReceive(p));
            return Ok(new JsonObject { ["model"] = new JsonObject { ["status"] = waiting ? 1 : 0, ["type"] = 1 } });
        }

        // enter: rank, tries, cooldown, the top three, the five players to challenge (those just ahead first) and the records.
        [Module("jingjichang", "enter")]
        JsonObject EnterArena(Player p, Request r)
        {
            DateTime now = Settle();
            List<Player> ranked = Ranked(p.Area, Tier(p));
            ArenaState a = p.Arena;
            List<Player> rivals = ranked.Where(x => x.Arena.Rank < a.Rank).Reverse().Take(5).ToList();
            rivals.AddRange(ranked.Where(x => x.Arena.Rank > a.Rank).Take(5 - rivals.Count));
            JsonArray records = new JsonArray(fights.Where(f => f.Left == p || f.Right == p).Reverse().Take(10).Select(f => (JsonNode)new JsonObject
            {
                ["playerName"] = (f.Left == p ? f.Right : f.Left).NickName, ["rankChange"] = f.Left == p ? f.LeftChange : f.RightChange,
                ["type"] = f.Left == p ? 1 : 2, ["recordId"] = f.Id, ["rank"] = f.Left == p ? f.LeftRank : f.RightRank,
                ["win"] = (f.Left == p) == f.LeftWon ? 1 : 0,
            }).ToArray());
            return Ok(new JsonObject
            {
                ["continueWinTime"] = a.WinStreak, ["realTimeRank"] = a.Rank, ["partInPeopleNum"] = ranked.Count,
                ["remainTime"] = Math.Max(0, (int)(a.CoolUntil - now).TotalMilliseconds), ["leftTime"] = LeftTries(p),
                ["hasAddTime"] = a.Added, ["isCanReceive"] = CanReceive(p) ? "1" : "0", ["yesterdayRank"] = a.YesterdayRank,
                ["threeRankList"] = new JsonArray(ranked.Take(3).Select(x => (JsonNode)Entry(x, x.Arena.Rank)).ToArray()),
                ["tiaozhanList"] = new JsonArray(rivals.OrderBy(x => x.Arena.Rank).Select(x => (JsonNode)Entry(x, x.Arena.Rank)).ToArray()),
                ["recordList"] = records,
            });
        }

        // search: the replay of a recorded fight of this player.
        [Module("jingjichang", "search")]
        JsonObject Replay(Player p, Request r)
        {
            Fight f = fights.FirstOrDefault(x => x.Id == r.Int("recordId") && (x.Left == p || x.Right == p));
            return f == null ? Result("0") : Ok((JsonObject)f.Replay.DeepClone());
        }

        // receive: the reward box of yesterday's rank (PKRewardXML: the tier's row whose steps hold the rank), once a day.
        [Module("jingjichang", "receive")]
        JsonObject ReceiveArenaReward(Player p, Request r)
        {
            Settle();
            int rank = p.Arena.YesterdayRank;
            XmlElement row = Catalog.Rows("PKRewardXML").FirstOrDefault(x => Catalog.Int(x, "zhangjie") == Tier(p)
                && Catalog.Int(x, "starStep") <= rank && rank <= Catalog.Int(x, "endStep"));
            if (!CanReceive(p) || row == null) return Result("11");
            p.Arena.Received = true;
            Func<string, int> amount = attr => row.GetAttribute(attr).Split(':').Length > 1 ? int.Parse(row.GetAttribute(attr).Split(':')[1]) : 0;
            int gold = amount("coins"), exploit = amount("exploit"), diamond = amount("diamond");
            p.Gold += gold;
            p.Exploit += exploit;
            p.Diamond += diamond;
            JsonArray gain = new JsonArray(), added = new JsonArray();
            string[] item = row.GetAttribute("items").Split(':');
            if (item.Length > 1) Grant(p, 11, int.Parse(item[0]), int.Parse(item[1]), added, gain, false);
            return Ok(new JsonObject
            {
                ["player"] = p.Json(), ["gainProp"] = gain, ["addList"] = added,
                ["diamond"] = diamond, ["gold"] = gold, ["exploit"] = exploit, ["exp"] = 0,
            });
        }

        // enterExchange: how many tickets (prop 51) an extra try takes, while the VIP level's daily extra tries last.
        [Module("jingjichang", "enterExchange")]
        JsonObject EnterExchange(Player p, Request r)
        {
            Settle();
            return p.Arena.Added >= VipValue(p, "pkNum") ? Result("120") : Ok(new JsonObject { ["needNum"] = 1 });
        }

        // addPkTime: one more try for a ticket (prop 51).
        [Module("jingjichang", "addPkTime")]
        JsonObject AddPkTime(Player p, Request r)
        {
            Settle();
            if (p.Arena.Added >= VipValue(p, "pkNum")) return Result("120");
            Prop ticket = p.Item(11, 51);
            string refused = Pay(p, 51, 1);
            if (refused != null) return Result(refused);
            p.Arena.Added++;
            return Ok(new JsonObject
            {
                ["updateProp"] = new JsonObject { ["id"] = ticket?.Id ?? 0, ["stackCount"] = ticket?.StackCount ?? 0 },
                ["resultDiamond"] = p.Diamond,
            });
        }

        // speedUp: a haste charm (prop 52) ends the cooldown.
        [Module("jingjichang", "speedUp")]
        JsonObject ArenaSpeedUp(Player p, Request r)
        {
            if (p.Arena.CoolUntil <= Settle()) return Result("0");
            string refused = Pay(p, 52, 1);
            if (refused != null) return Result(refused);
            p.Arena.CoolUntil = default(DateTime);
            return Ok();
        }

        // yesterdayEnter: the top three of each tier yesterday, and the first twenty of the tier asked.
        [Module("jingjichang", "yesterdayEnter")]
        JsonObject YesterdayEnter(Player p, Request r)
        {
            Settle();
            Func<int, JsonArray> top = tier => new JsonArray(Yesterday(p.Area, tier).Take(3)
                .Select(x => (JsonNode)new JsonObject { ["level"] = x.Level, ["name"] = x.NickName }).ToArray());
            return Ok(new JsonObject
            {
                ["juniorList"] = top(1), ["middleList"] = top(2), ["seniorList"] = top(3),
                ["yesterList"] = YesterList(p.Area, r.Int("rankType"), 0, 20),
            });
        }

        // yesterdayRank: the players from begin to end of a tier's ranking of yesterday.
        [Module("jingjichang", "yesterdayRank")]
        JsonObject YesterdayRank(Player p, Request r)
        {
            Settle();
            return Ok(new JsonObject { ["yesterList"] = YesterList(p.Area, r.Int("rankType"), r.Int("begin"), r.Int("end")) });
        }

        IEnumerable<Player> Yesterday(string area, int tier)
        {
            return Players.Where(x => x.Area == area && Tier(x) == tier && x.Arena.YesterdayRank > 0).OrderBy(x => x.Arena.YesterdayRank);
        }

        JsonArray YesterList(string area, int tier, int begin, int end)
        {
            return new JsonArray(Yesterday(area, tier).Skip(begin).Take(end - begin)
                .Select(x => (JsonNode)Entry(x, x.Arena.YesterdayRank)).ToArray());
        }

        // realTimeRank: the current ranking of the player's tier from begin to end, with each line-up's attack.
        [Module("jingjichang", "realTimeRank")]
        JsonObject RealTimeRank(Player p, Request r)
        {
            Settle();
            List<Player> ranked = Ranked(p.Area, Tier(p));
            return Ok(new JsonObject
            {
                ["realTimeList"] = new JsonArray(ranked.Skip(r.Int("begin")).Take(r.Int("end") - r.Int("begin")).Select(x => (JsonNode)new JsonObject
                {
                    ["name"] = x.NickName, ["level"] = x.Level, ["vip"] = x.Vip, ["sumAtk"] = Cards(x).Sum(c => c.Atk),
                }).ToArray()),
                ["sum"] = ranked.Count, ["myRank"] = Tier(p) > 0 ? p.Arena.Rank.ToString() : "0",
            });
        }

        // battleArray enter: the line-up, "id,id"; update: a new line-up of the player's own heroes.
        [Module("battleArray", "enter")]
        JsonObject EnterLineUp(Player p, Request r) { return Ok(new JsonObject { ["arrayList"] = string.Join(",", p.Arena.LineUp) }); }

        [Module("battleArray", "update")]
        JsonObject UpdateLineUp(Player p, Request r)
        {
            List<int> ids = r.Get("value").Split(',').Where(s => s.Length > 0).Select(int.Parse).ToList();
            if (ids.Count == 0 || ids.Count > 9 || ids.Distinct().Count() != ids.Count || ids.Any(id => p.Heroes.All(h => h.Id != id))) return Result("2");
            p.Arena.LineUp.Clear();
            p.Arena.LineUp.AddRange(ids);
            return Ok();
        }
    }
}
