// The stand-in server's VIP awards (VipAwardData): the daily award of the player's own VIP level,
// once a day, and each privilege gift up to that level, once.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        // enter: hasReceive 1 when today's award is taken; hasReceiveGift the privilege gifts taken (strings).
        [Module("vip", "enter")]
        JsonObject VipEnter(Player p, Request r)
        {
            JsonArray gifts = new JsonArray();
            foreach (string k in p.Counters.Keys.Where(k => k.StartsWith("vipGift"))) gifts.Add(k.Substring(7));
            return Ok(new JsonObject { ["hasReceive"] = p.Counters.GetValueOrDefault("vipDay") == Today ? 1 : 0, ["hasReceiveGift"] = gifts });
        }

        // receive: tableId of VipAwardData; 9 above the player's level, 11 a daily award of another level, 12 taken.
        [Module("vip", "receive")]
        JsonObject VipReceive(Player p, Request r)
        {
            XmlElement award = Catalog.Rows("VipAwardData").FirstOrDefault(x => Catalog.Int(x, "id") == r.Int("tableId"));
            if (award == null) return Result("4");
            int level = Catalog.Int(award, "vipLevel");
            bool daily = Catalog.Int(award, "type") == 1;
            if (level > p.Vip) return Result("9");
            if (daily && level != p.Vip) return Result("11");
            string key = daily ? "vipDay" : "vipGift" + r.Get("tableId");
            if (p.Counters.GetValueOrDefault(key) == (daily ? Today : 1)) return Result("12");
            p.Counters[key] = daily ? Today : 1;
            return Ok(Reward(p, award));
        }

        // The REWARD block of an award row (coins exp exploit diamond items gift equip equipChip hero heroChip,
        // each "id:base:ratio|...", a count of base + (level-1)*ratio): player, gainProp, addList, resultHero, gold, exploit, exp.
        JsonObject Reward(Player p, XmlElement row)
        {
            JsonArray gain = new JsonArray(), added = new JsonArray(), heroes = new JsonArray();
            int gold = 0, exp = 0, exploit = 0;
            string[] kinds = { "coins", "exp", "exploit", "diamond", "items", "gift", "equip", "equipChip", "hero", "heroChip" };
            int[] types = { 1, 2, 3, 4, 11, 21, 31, 41, 51, 61 };
            for (int i = 0; i < kinds.Length; i++)
                foreach (string entry in (row[kinds[i]]?.InnerText ?? "").Split('|').Where(e => e.Length > 1))
                {
                    string[] v = entry.Split(':');
                    int id = int.Parse(v[0]), n = int.Parse(v[1]) + (int)((p.Level - 1) * float.Parse(v[2], System.Globalization.CultureInfo.InvariantCulture));
                    if (types[i] == 1) gold += n;
                    else if (types[i] == 2) exp += n;
                    else if (types[i] == 3) exploit += n;
                    else if (types[i] == 4) p.Diamond += n;
                    else if (types[i] == 51) for (int h = 0; h < n; h++) heroes.Add(p.Hire(id, Catalog).Json(Catalog));
                    else if (types[i] == 31) for (int e = 0; e < n; e++) added.Add(p.Give(31, id, 1).Json(Catalog));
                    else if (p.Item(types[i], id) != null) gain.Add(new JsonObject { ["id"] = p.Give(types[i], id, n).Id, ["stackCount"] = n });
                    else added.Add(p.Give(types[i], id, n).Json(Catalog));
                }
            p.Gold += gold;
            p.Exp += exp;
            p.Exploit += exploit;
            return new JsonObject
            {
                ["player"] = p.Json(), ["gainProp"] = gain, ["addList"] = added, ["resultHero"] = heroes,
                ["gold"] = gold, ["exploit"] = exploit, ["exp"] = exp,
            };
        }
    }
}
