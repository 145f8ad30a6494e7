// The stand-in server's daily play: the monthly sign-in, daily and main tasks, map-star rewards,
// activities, the seven-day newcomer gifts and the leaderboards. Rewards come from the data files
// the client shows them from; what a player claimed or signed stays in Player.Claimed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        static readonly string[] rewardKinds = { "coins", "exp", "exploit", "diamond", "items", "gift", "equip", "equipChip", "hero", "heroChip" };
        static readonly int[] rewardTypes = { 1, 2, 3, 4, 11, 21, 31, 41, 51, 61 };

        class Activity { public int Id, Type, HeroId, HeroGift; public string Name, Name2, Desc, Gift, Target; }

        // Type 1 is the daily login gift (target 0); a recruitment activity counts the recruitments of its type.
        static readonly Activity[] activities =
        {
            new Activity { Id = 1, Type = 1, Name = "登录有礼", Name2 = "每日登录礼包", Desc = "活动期间每天登录即可领取一个礼包", Gift = "1", Target = "0" },
        };
        static readonly Activity[] recruitActivities =
        {
            new Activity { Id = 1, Type = 1, Name = "招募有礼", Name2 = "中级招募送礼", Desc = "活动期间中级招募达到次数即可领取礼包，招到赵霆另有一份",
                Gift = "2:3", Target = "5:10", HeroId = 20201, HeroGift = 3 },
        };

        static int Tally(Player p, string key) { return p.Counters.TryGetValue(key, out int n) ? n : 0; }

        static void Add(Player p, string key, int n = 1) { p.Counters[key] = Tally(p, key) + n; }

        /// <summary>Today's counter of that name, "<name> <yyyy-MM-dd>" by the server's clock (a daily task counts its taskType).</summary>
        string Daily(string name) { return name + " " + Now().ToString("yyyy-MM-dd"); }

        /// <summary>Those of the ids that the player claimed under that name, as "1,2,3".</summary>
        static string Claims(Player p, string name, IEnumerable<int> ids) { return string.Join(",", ids.Where(i => p.Claimed.Contains(name + " " + i))); }

        XmlElement Row(string file, string key, int value) { return Catalog.Rows(file).FirstOrDefault(x => Catalog.Int(x, key) == value); }

        // A data row's reward (coins exp exploit diamond items gift equip equipChip hero heroChip, as attributes or
        // elements, each "id:base:ratio|...", a count of base + (level-1)*ratio): the REWARD block the client reads.
        JsonObject Reward(Player p, XmlElement row)
        {
            int[] basics = new int[4];
            JsonArray gain = new JsonArray(), add = new JsonArray(), heroes = new JsonArray();
            for (int k = 0; k < rewardKinds.Length; k++)
                foreach (string part in (row.HasAttribute(rewardKinds[k]) ? row.GetAttribute(rewardKinds[k]) : row[rewardKinds[k]]?.InnerText ?? "").Split('|').Where(e => e.Length > 1))
                {
                    string[] v = part.Split(':');
                    int id = int.Parse(v[0]), type = rewardTypes[k];
                    int n = int.Parse(v[1]) + (int)((p.Level - 1) * float.Parse(v[2], System.Globalization.CultureInfo.InvariantCulture));
                    if (type <= 4) basics[type - 1] += n;
                    else if (type == 51) for (int i = 0; i < n; i++) heroes.Add(p.Hire(id, Catalog).Json(Catalog));
                    else if (type == 31) for (int i = 0; i < n; i++) add.Add(p.Give(31, id, 1).Json(Catalog));
                    else Grant(p, type, id, n, add, gain, false);
                }
            p.Gold += basics[0];
            p.Exp += basics[1];
            p.Exploit += basics[2];
            p.Diamond += basics[3];
            return new JsonObject
            {
                ["player"] = p.Json(), ["gainProp"] = gain, ["addList"] = add, ["resultHero"] = heroes,
                ["gold"] = basics[0], ["exp"] = basics[1], ["exploit"] = basics[2],
            };
        }

        // Into the bag: a new prop goes to add, a stack that grew to gain as {id, stackCount} (what was added, or the new total).
        // An answer carries each stack once: a later prize of the same stack adds to its entry.
        void Grant(Player p, int type, int id, int n, JsonArray add, JsonArray gain, bool total)
        {
            bool had = type != 31 && p.Item(type, id) != null;
            Prop prop = p.Give(type, id, n);
            JsonNode added = add.FirstOrDefault(a => (int)a["id"] == prop.Id), grown = gain.FirstOrDefault(g => (int)g["id"] == prop.Id);
            if (added != null) added["stackCount"] = prop.StackCount;
            else if (grown != null) grown["stackCount"] = total ? prop.StackCount : (int)grown["stackCount"] + n;
            else if (had) gain.Add(new JsonObject { ["id"] = prop.Id, ["stackCount"] = total ? prop.StackCount : n });
            else add.Add(prop.Json(Catalog));
        }

        // sign enter: the days signed this month, the boxes claimed, and the make-up signs used.
        [Module("sign", "enter")]
        JsonObject SignEnter(Player p, Request r)
        {
            DateTime now = Now();
            string month = now.ToString("yyyy-MM");
            return Ok(new JsonObject
            {
                ["heepReward"] = Claims(p, "signBox " + month, Enumerable.Range(101, 5)), ["hasSignDays"] = Claims(p, "sign " + month, Enumerable.Range(1, 31)),
                ["fillCheckTimes"] = Tally(p, "fillCheck " + month), ["hasFreeTimes"] = Tally(p, "freeFill " + month), ["dayFreeTimes"] = FreeFill(p, now) ? 0 : 1,
            });
        }

        // A make-up sign is free once a day, five times a month; past that each costs a make-up card (prop 60), ten a month.
        bool FreeFill(Player p, DateTime now)
        {
            return !p.Claimed.Contains(Daily("freeFill")) && Tally(p, "freeFill " + now.ToString("yyyy-MM")) < 5;
        }

        // sign sign: today, or with buqian=1 a missed day of this month; a day signed stays signed.
        [Module("sign", "sign")]
        JsonObject Sign(Player p, Request r)
        {
            DateTime now = Now();
            int day = r.Int("day");
            string month = now.ToString("yyyy-MM"), uses = FreeFill(p, now) ? "freeFill " : "fillCheck ";
            if (day < 1 || day > now.Day || (day < now.Day) != (r.Get("buqian") == "1")) return Result("127");
            if (p.Claimed.Contains("sign " + month + " " + day)) return Result("12");
            if (day < now.Day)
            {
                if (uses == "freeFill ") p.Claimed.Add(Daily("freeFill"));
                else if (Tally(p, uses + month) >= 10) return Result("126");
                else if (!p.Spend(11, 60, 1)) return Result("10");
                Add(p, uses + month);
            }
            p.Claimed.Add("sign " + month + " " + day);
            return Ok(Reward(p, Row("SignInXML", "date", day)));
        }

        // sign receive: the box for 2, 5, 10 or 20 days signed this month, or for the whole month; each once.
        [Module("sign", "receive")]
        JsonObject SignBox(Player p, Request r)
        {
            DateTime now = Now();
            string month = now.ToString("yyyy-MM");
            int box = r.Int("tableId");
            int[] need = { 2, 5, 10, 20, DateTime.DaysInMonth(now.Year, now.Month) };
            if (box < 101 || box > 105) return Result("4");
            if (p.Claimed.Count(c => c.StartsWith("sign " + month + " ")) < need[box - 101]) return Result("11");
            if (!p.Claimed.Add("signBox " + month + " " + box)) return Result("12");
            JsonObject answer = Reward(p, Row("SignInXML", "date", box));
            answer["heepReward"] = Claims(p, "signBox " + month, Enumerable.Range(101, 5));
            return Ok(answer);
        }

        // Today's tally of a daily task is the counter Daily(taskType) that its action adds to.
        int DailyScore(Player p)
        {
            return Catalog.Rows("DayTaskXML").Where(t => Tally(p, Daily(t.GetAttribute("taskType"))) >= Catalog.Int(t, "taskTarget")).Sum(t => Catalog.Int(t, "taskScore"));
        }

        [Module("dailyTask", "enter")]
        JsonObject DailyEnter(Player p, Request r)
        {
            JsonArray tasks = new JsonArray();
            foreach (XmlElement t in Catalog.Rows("DayTaskXML"))
            {
                int value = Tally(p, Daily(t.GetAttribute("taskType")));
                tasks.Add(new JsonObject { ["status"] = value >= Catalog.Int(t, "taskTarget") ? 1 : 0, ["tableId"] = Catalog.Int(t, "id"), ["taskValue"] = value });
            }
            return Ok(new JsonObject { ["dailyTaskList"] = tasks, ["hasReceive"] = Claims(p, Daily("daily"), Catalog.Rows("DayTaskRewardXML").Select(b => Catalog.Int(b, "taskScore"))) });
        }

        // dailyTask receive: a score box once the day's finished tasks reach its score; each once a day.
        [Module("dailyTask", "receive")]
        JsonObject DailyReceive(Player p, Request r)
        {
            XmlElement box = Row("DayTaskRewardXML", "taskScore", r.Int("taskScore"));
            if (box == null) return Result("4");
            if (DailyScore(p) < r.Int("taskScore")) return Result("11");
            if (!p.Claimed.Add(Daily("daily") + " " + r.Int("taskScore"))) return Result("12");
            return Ok(Reward(p, box));
        }

        // The main tasks shown: of each chain (nextId) the first one not claimed, status 1 once its target is reached.
        JsonArray MainTasks(Player p)
        {
            List<XmlElement> rows = Catalog.Rows("GeneralTaskXML");
            JsonArray list = new JsonArray();
            foreach (XmlElement head in rows.Where(x => !rows.Any(y => Catalog.Int(y, "nextId") == Catalog.Int(x, "id"))))
            {
                XmlElement t = head;
                while (t != null && p.Claimed.Contains("mainTask " + Catalog.Int(t, "id"))) t = Row("GeneralTaskXML", "id", Catalog.Int(t, "nextId"));
                if (t != null) list.Add(new JsonObject { ["status"] = MainTaskValue(p, t.GetAttribute("targetType")) >= Catalog.Int(t, "taskTarget") ? 1 : 0, ["tableId"] = Catalog.Int(t, "id"), ["type"] = 1 });
            }
            return list;
        }

        // What a main task measures; a kind the player state does not hold is a counter of that name.
        int MainTaskValue(Player p, string targetType)
        {
            switch (targetType)
            {
                case "monsterWave": return p.Num - 1;
                case "palyerLv": return p.Level;
                case "heroMaxLv": return p.Heroes.Select(h => h.Level).DefaultIfEmpty().Max();
                case "heroNum": return p.Heroes.Count;
                default: return Tally(p, targetType);
            }
        }

        [Module("mainTask", "enter")]
        JsonObject MainTaskEnter(Player p, Request r) { return Ok(new JsonObject { ["mainTaskList"] = MainTasks(p) }); }

        // mainTask receive: a task shown whose target is reached; its chain then shows the next one.
        [Module("mainTask", "receive")]
        JsonObject MainTaskReceive(Player p, Request r)
        {
            int id = r.Int("id");
            JsonNode shown = MainTasks(p).FirstOrDefault(t => (int)t["tableId"] == id);
            if (shown == null || (int)shown["status"] != 1) return Result(p.Claimed.Contains("mainTask " + id) ? "12" : "11");
            p.Claimed.Add("mainTask " + id);
            JsonObject answer = Reward(p, Row("GeneralTaskXML", "id", id));
            answer["mainTaskList"] = MainTasks(p);
            return Ok(answer);
        }

        // The stars won on a map: its 20 levels (server level ids 20*map+1 .. 20*map+20).

        // integration enter: the maps the player has reached with their stars, and the map rewards claimed.
        [Module("integration", "enter")]
        JsonObject PointEnter(Player p, Request r)
        {
            JsonArray maps = new JsonArray(), claimed = new JsonArray();
            foreach (XmlElement m in Catalog.Rows("PointForXml").Where(m => Catalog.Int(m, "mapId") <= (p.Num - 1) / 20))
            {
                int id = Catalog.Int(m, "mapId"), stars = MapStars(p, id + 1);
                bool has = p.Claimed.Contains("integration " + id);
                maps.Add(new JsonObject { ["status"] = has ? 2 : stars >= Catalog.Int(m, "score") ? 1 : 0, ["mapId"] = id, ["starNum"] = stars });
                if (has) claimed.Add(id);
            }
            return Ok(new JsonObject { ["mapList"] = maps, ["hasReceiveList"] = claimed });
        }

        // integration receive: a reached map's reward once its stars reach the score; once.
        [Module("integration", "receive")]
        JsonObject PointReceive(Player p, Request r)
        {
            int id = r.Int("mapId");
            XmlElement m = Row("PointForXml", "mapId", id);
            if (m == null || id > (p.Num - 1) / 20 || MapStars(p, id + 1) < Catalog.Int(m, "score")) return Result("11");
            if (!p.Claimed.Add("integration " + id)) return Result("12");
            JsonObject answer = Reward(p, m);
            answer["diamond"] = 0;
            return Ok(answer);
        }

        /// <summary>The activities as the login answer carries them.</summary>
        JsonArray ActivityConfigs()
        {
            return new JsonArray(activities.Select(a => (JsonNode)new JsonObject
            {
                ["des"] = a.Desc, ["gift"] = a.Gift, ["name"] = a.Name, ["name2"] = a.Name2, ["target"] = a.Target,
                ["id"] = a.Id, ["itemId"] = 0, ["sort"] = a.Id, ["type"] = a.Type,
            }).ToArray());
        }

        JsonArray RecruitActivityConfigs()
        {
            return new JsonArray(recruitActivities.Select(a => (JsonNode)new JsonObject
            {
                ["coin"] = 0, ["gainGift"] = a.HeroGift, ["heroId"] = a.HeroId, ["probability"] = 0, ["id"] = a.Id, ["itemId"] = 0, ["type"] = a.Type,
                ["target"] = a.Target, ["gift"] = a.Gift, ["name"] = a.Name, ["name2"] = a.Name2, ["desc"] = a.Desc,
            }).ToArray());
        }

        // activity enter: this month's activities with what the player reached and claimed.
        [Module("activity", "enter")]
        JsonObject ActivityEnter(Player p, Request r)
        {
            DateTime now = Now(), start = new DateTime(now.Year, now.Month, 1);
            int days = DateTime.DaysInMonth(now.Year, now.Month);
            JsonArray list = new JsonArray(), recruits = new JsonArray();
            foreach (Activity a in activities)
                list.Add(new JsonObject
                {
                    ["activityType"] = a.Type, ["duration"] = days, ["hasArrive"] = 0, ["hasReceive"] = "",
                    ["receiveStatus"] = p.Claimed.Contains(Daily("activity " + a.Type) + " " + a.Target) ? 1 : 0,
                });
            foreach (Activity a in recruitActivities)
                recruits.Add(new JsonObject
                {
                    ["id"] = a.Id, ["type"] = a.Type, ["duration"] = days, ["hasArrive"] = Tally(p, "recruit " + a.Type),
                    ["heroGiftReceiveStatus"] = p.Claimed.Contains("activityHero " + a.Id) ? 2 : p.Heroes.Any(h => h.TableId == a.HeroId) ? 1 : 0,
                    ["hasReceive"] = Claims(p, "activityRecruit " + a.Id, a.Target.Split(':').Select(int.Parse)),
                });
            return Ok(new JsonObject { ["activityList"] = list, ["recruitList"] = recruits, ["startTime"] = new DateTimeOffset(start).ToUnixTimeMilliseconds().ToString() });
        }

        // activity receive: the daily login gift, once a day.
        [Module("activity", "receive")]
        JsonObject ActivityReceive(Player p, Request r)
        {
            Activity a = activities.FirstOrDefault(x => x.Type == r.Int("id"));
            if (a == null) return Result("135");
            return ActivityGift(p, Daily("activity " + a.Type), a.Gift, a.Target, r.Int("targetNum"), 0);
        }

        // activity receiveHeroReward: targetNum 0 is the gift for having recruited the activity's hero, else a recruitment count's gift.
        [Module("activity", "receiveHeroReward")]
        JsonObject RecruitActivityReceive(Player p, Request r)
        {
            Activity a = recruitActivities.FirstOrDefault(x => x.Type == r.Int("recruitType"));
            if (a == null) return Result("135");
            if (r.Int("targetNum") == 0)
                return ActivityGift(p, "activityHero " + a.Id, a.HeroGift.ToString(), "0", 0, p.Heroes.Any(h => h.TableId == a.HeroId) ? 0 : -1);
            return ActivityGift(p, "activityRecruit " + a.Id, a.Gift, a.Target, r.Int("targetNum"), Tally(p, "recruit " + a.Type));
        }

        // The gift bag at that target of an activity once the player reached it; each once.
        JsonObject ActivityGift(Player p, string name, string gifts, string targets, int target, int reached)
        {
            int at = Array.IndexOf(targets.Split(':'), target.ToString());
            if (at < 0) return Result("135");
            if (reached < target || !p.Claimed.Add(name + " " + target)) return Result("134");
            JsonArray add = new JsonArray(), gain = new JsonArray();
            Grant(p, 21, int.Parse(gifts.Split(':')[at]), 1, add, gain, true);
            return Ok(new JsonObject { ["addBase"] = add.Count > 0 ? add[0].DeepClone() : new Prop().Json(Catalog), ["updateBase"] = gain.Count > 0 ? gain[0].DeepClone() : null });
        }

        // The seven-day newcomer gifts: day d gives gift bag (d-1)%3+1 and 5*d chips of hero 30001.
        JsonArray SevenDayGifts()
        {
            return new JsonArray(Enumerable.Range(1, 7).Select(d => (JsonNode)new JsonObject { ["days"] = d, ["gift"] = ((d - 1) % 3 + 1) + ":1", ["heroChip"] = "30001:" + 5 * d }).ToArray());
        }

        // The newcomer can claim one more day for each day on which the player logged in, up to seven.
        int SevenDays(Player p) { return Math.Min(7, p.Claimed.Count(c => c.StartsWith("login "))); }

        [Module("xinshouReward", "enter")]
        JsonObject SevenDaysEnter(Player p, Request r)
        {
            return Ok(new JsonObject { ["canReceiveDays"] = SevenDays(p), ["hasReceive"] = Claims(p, "xinshou", Enumerable.Range(1, 7)) });
        }

        // xinshouReward receive: the gifts of a day reached, once; gainProp holds the new totals.
        [Module("xinshouReward", "receive")]
        JsonObject SevenDaysReceive(Player p, Request r)
        {
            int day = r.Int("day");
            if (day < 1 || day > SevenDays(p)) return Result("131");
            if (!p.Claimed.Add("xinshou " + day)) return Result("132");
            JsonArray add = new JsonArray(), gain = new JsonArray();
            Grant(p, 21, (day - 1) % 3 + 1, 1, add, gain, true);
            Grant(p, 61, 30001, 5 * day, add, gain, true);
            return Ok(new JsonObject { ["addList"] = add, ["gainProp"] = gain, ["hasReceive"] = Claims(p, "xinshou", Enumerable.Range(1, 7)) });
        }

        // rank levelRank | heroRank: the area's players from start to end (from 1), and the asker's place.
        [Module("rank")]
        JsonObject Rank(Player p, Request r)
        {
            bool hero = r.Get("type") == "heroRank";
            Func<Player, int> orange = x => x.Heroes.Count(h => h.Color == 5), purple = x => x.Heroes.Count(h => h.Color == 4);
            IEnumerable<Player> area = Players.Where(x => x.Area == p.Area);
            List<Player> all = (hero ? area.OrderByDescending(orange).ThenByDescending(purple) : area.OrderByDescending(x => x.Num).ThenByDescending(x => x.Stars.Values.Sum())).ToList();
            JsonArray list = new JsonArray();
            foreach (Player x in all.Skip(r.Int("start") - 1).Take(r.Int("end") - r.Int("start") + 1))
                list.Add(hero ? new JsonObject { ["name"] = x.NickName, ["vipLevel"] = x.Vip, ["orangeNum"] = orange(x), ["purpleNum"] = purple(x) }
                    : new JsonObject { ["name"] = x.NickName, ["level"] = x.Num, ["vipLevel"] = x.Vip, ["starNum"] = x.Stars.Values.Sum() });
            return Ok(new JsonObject { ["allNum"] = all.Count, ["playerRank"] = (all.IndexOf(p) + 1).ToString(), [hero ? "heroRankList" : "levelRankList"] = list });
        }
    }
}
