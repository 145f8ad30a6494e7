// The stand-in server's answers to the levels (guanqia): 20 levels a map, each level id opened by winning
// the one before it (Player.Num). A level's monsters and rewards are built from its id; a fight spends a
// fight order (prop 58), and its end is scored by the monsters that escaped.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        const int FightOrder = 58, OrderTicket = 100, Escapes = 10;    // Escapes: failNum of MapLevelData

        static int MapOf(int level) { return (level - 1) / 20 + 1; }
        static int MapStars(Player p, int map) { return p.Stars.Where(s => MapOf(s.Key) == map).Sum(s => s.Value); }
        static int Stars(Player p, int level) { return p.Stars.TryGetValue(level, out int s) ? s : 0; }

        // A level's rewards as the client reads them, "propId:base:ratio" (base + (player level - 1) * ratio):
        // gold, exp, exploit, then items.
        static string[] Rewards(int level)
        {
            return new[] { "1:" + (50 + 10 * level) + ":5", "2:" + (20 + 5 * level) + ":1", "3:" + (5 + level) + ":0", "53:1:0" };
        }

        static int Count(string reward, int playerLevel)
        {
            string[] v = reward.Split(':');
            return int.Parse(v[1]) + (int)((playerLevel - 1) * float.Parse(v[2], System.Globalization.CultureInfo.InvariantCulture));
        }

        // searchone: the stars of each opened level of the map ("wave_stars_status") and every level's rewards.
        [Module("guanqia", "searchone")]
        JsonObject SearchLevels(Player p, Request r)
        {
            JsonArray stars = new JsonArray(), rewards = new JsonArray();
            for (int wave = 1; wave <= 20; wave++)
            {
                int level = (r.Int("mapId") - 1) * 20 + wave;
                if (level <= p.Num) stars.Add(wave + "_" + Stars(p, level) + "_" + (Stars(p, level) > 0 ? 1 : 0));
                rewards.Add(new JsonArray(Rewards(level).Select(s => (JsonNode)s).ToArray()));
            }
            return Ok(new JsonObject { ["guanqiaStarList"] = stars, ["guanqiaRewardList"] = rewards });
        }

        // worldMap: the stars won on each opened map.
        [Module("guanqia", "worldMap")]
        JsonObject WorldMap(Player p, Request r)
        {
            JsonArray maps = new JsonArray();
            for (int map = 1; map <= MapOf(p.Num); map++)
                maps.Add(new JsonObject { ["num"] = map, ["star"] = MapStars(p, map) });
            return Ok(new JsonObject { ["guanqiaStarList"] = maps });
        }

        // detail: the towers of an opened map.
        [Module("guanqia", "detail")]
        JsonObject MapTowers(Player p, Request r)
        {
            int map = r.Int("mapId");
            if (map < 1 || map > MapOf(p.Num)) return Result("0");
            JsonArray towers = new JsonArray();
            foreach (Tower t in p.Towers.Where(t => t.Map == map)) towers.Add(t.Json());
            return Ok(new JsonObject { ["towerList"] = towers });
        }

        // startBattle: an opened level costs a fight order; its monsters come in three waves, a boss every tenth level.
        [Module("guanqia", "startBattle")]
        JsonObject StartBattle(Player p, Request r)
        {
            int level = r.Int("monsterWave");
            if (level < 1 || level > p.Num) return Result("0");
            if (!p.Spend(11, FightOrder, 1)) return Result("10");
            p.Counters["battle"] = level;
            JsonArray kinds = new JsonArray(Monster(1, level % 4 + 1, 60 + 20 * level, "60", "1"));
            JsonArray waves = new JsonArray(Wave(1, 1, 1, 1, 4 + level / 5), Wave(2, 10, 2, 1, 3 + level / 10));
            if (level % 10 == 0)
            {
                kinds.Add(Monster(2, 5, 300 + 100 * level, "40", "1.5"));
                waves.Add(Wave(3, 12, 1, 2, 1));
            }
            return Ok(new JsonObject { ["monsterDataList"] = kinds, ["monsterLevelDataList"] = waves });
        }

        static JsonObject Monster(int id, int type, int hp, string speed, string size)
        {
            return new JsonObject { ["id"] = id, ["img"] = "monster" + type, ["hp"] = hp, ["speed"] = speed, ["monsterType"] = type, ["size"] = size };
        }

        static JsonObject Wave(int wave, int start, int road, int monster, int count)
        {
            return new JsonObject
            {
                ["monsterWave"] = wave, ["startTime"] = start.ToString(), ["road_num"] = road, ["cdTime"] = "1.5", ["monsterId"] = monster, ["monsterNum"] = count,
            };
        }

        // gameOver: the level fought is won when fewer than Escapes monsters escaped (3 stars with none, 2 up to 3, else 1),
        // which opens the next level and gives the level's rewards.
        [Module("guanqia", "gameOver")]
        JsonObject GameOver(Player p, Request r)
        {
            int level = (r.Int("mapId") - 1) * 20 + r.Int("num"), fail = r.Int("failNum");
            if (!p.Counters.TryGetValue("battle", out int fought) || fought != level) return Result("0");
            p.Counters.Remove("battle");
            Add(p, Daily("fight"));
            int stars = fail >= Escapes ? 0 : fail == 0 ? 3 : fail <= 3 ? 2 : 1;
            if (stars > 0)
            {
                p.Stars[level] = Math.Max(stars, Stars(p, level));
                if (level == p.Num) p.Num++;
            }
            return Ok(Reward(p, level, stars > 0 ? 1 : 0, stars));
        }

        // quickBattle: a won level fought again at once, battleTimes times (level 30 or VIP 4), for its stars and rewards.
        [Module("guanqia", "quickBattle")]
        JsonObject QuickBattle(Player p, Request r)
        {
            int level = (r.Int("mapId") - 1) * 20 + r.Int("currBoshu"), times = r.Int("battleTimes");
            if (p.Level < 30 && p.Vip < 4) return Result("9");
            if (Stars(p, level) == 0 || times < 1) return Result("0");
            if (!p.Spend(11, FightOrder, times)) return Result("10");
            Add(p, Daily("fight"), times);
            return Ok(Reward(p, level, times, Stars(p, level)));
        }

        // The score of a fight: gold, exp (the player levels up by PlayerXML), exploit and items, given times over.
        JsonObject Reward(Player p, int level, int times, int stars)
        {
            string[] rewards = Rewards(level);
            int gold = Count(rewards[0], p.Level) * times, exp = Count(rewards[1], p.Level) * times, exploit = Count(rewards[2], p.Level) * times;
            p.Gold += gold;
            p.Exploit += exploit;
            p.Exp += exp;
            for (XmlElement row; (row = Row("PlayerXML", "playerLevel", p.Level)) != null && p.Exp >= Catalog.Int(row, "exp");)
            {
                p.Exp -= Catalog.Int(row, "exp");
                p.Level++;
            }
            JsonArray added = new JsonArray(), gained = new JsonArray();
            foreach (string item in rewards.Skip(3).Where(_ => times > 0))
            {
                Grant(p, 11, int.Parse(item.Split(':')[0]), Count(item, p.Level) * times, added, gained, false);
            }
            return new JsonObject
            {
                ["gold"] = gold, ["exp"] = exp, ["exploit"] = exploit, ["starNum"] = stars, ["player"] = p.Json(), ["addList"] = added, ["gainProp"] = gained,
            };
        }

        // exchange / use: with no fight order left, fight-order tickets (prop 100) buy one: the n-th of the day
        // costs n tickets, up to 5 a day and VipData's buyFightNum more.
        [Module("guanqia", "exchange")]
        JsonObject FightOrderExchange(Player p, Request r)
        {
            int done = Tally(p, Daily("orderExchange"));
            return Ok(new JsonObject { ["needNum"] = done + 1, ["hasExchangeTimes"] = done });
        }

        [Module("guanqia", "use")]
        JsonObject UseFightOrderTickets(Player p, Request r)
        {
            int done = Tally(p, Daily("orderExchange"));
            if (done >= 5 + VipValue(p, "buyFightNum")) return Result("60");
            if (!p.Spend(11, OrderTicket, done + 1)) return Result("61");
            Add(p, Daily("orderExchange"));
            return Ok(new JsonObject { ["propBase"] = p.Give(11, FightOrder, 1).Json(Catalog) });
        }
    }
}
