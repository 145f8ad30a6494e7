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
            return Ok(new JsonObject { ["hasReceive"] = Tally(p, "vipDay") == Today ? 1 : 0, ["hasReceiveGift"] = gifts });
        }

        // receive: tableId of VipAwardData; 9 above the player's level, 11 a daily award of another level, 12 taken.
        [Module("vip", "receive")]
        JsonObject VipReceive(Player p, Request r)
        {
            XmlElement award = Row("VipAwardData", "id", r.Int("tableId"));
            if (award == null) return Result("4");
            int level = Catalog.Int(award, "vipLevel");
            bool daily = Catalog.Int(award, "type") == 1;
            if (level > p.Vip) return Result("9");
            if (daily && level != p.Vip) return Result("11");
            string key = daily ? "vipDay" : "vipGift" + r.Get("tableId");
            if (Tally(p, key) == (daily ? Today : 1)) return Result("12");
            p.Counters[key] = daily ? Today : 1;
            return Ok(Reward(p, award));
        }
    }
}
