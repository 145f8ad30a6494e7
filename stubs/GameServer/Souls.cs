// The stand-in server's war souls (zhanhun) and medal exchange (pkExchange): a player's soul
// stacks, three souls of a level combining into one of the next level of the same type
// (FightSpiritData), the up to five equipped souls (one of a type), and the medals (props 101,
// 102) spent on the rows of ExchangeXml.
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    /// <summary>A stack of war souls: its id, FightSpiritData id and count (an equipped soul counts in it).</summary>
    public class Soul
    {
        public int Id, TableId, Count;
    }

    public partial class Server
    {
        JsonObject SoulJson(Soul s)
        {
            return new JsonObject { ["id"] = s.Id, ["tableId"] = s.TableId, ["type"] = Catalog.Int(Row("FightSpiritData", "id", s.TableId), "type"), ["count"] = s.Count };
        }

        JsonArray SoulList(Player p) { return new JsonArray(p.Arena.Souls.Select(s => (JsonNode)SoulJson(s)).ToArray()); }

        public Soul AddSouls(Player p, int tableId, int count)
        {
            Soul s = p.Arena.Souls.FirstOrDefault(x => x.TableId == tableId);
            if (s == null) p.Arena.Souls.Add(s = new Soul { Id = p.NewId(), TableId = tableId });
            s.Count += count;
            return s;
        }

        // The soul of the same type one level up, or null at the top level.
        XmlElement NextSoul(Soul s)
        {
            XmlElement row = Row("FightSpiritData", "id", s.TableId);
            return Catalog.Rows("FightSpiritData").FirstOrDefault(x => Catalog.Int(x, "type") == Catalog.Int(row, "type")
                && Catalog.Int(x, "level") == Catalog.Int(row, "level") + 1);
        }

        // Every three unequipped souls of the stack become one of the next level; the stack gained, or null.
        Soul Combine(Player p, Soul s)
        {
            XmlElement next = NextSoul(s);
            int three = (s.Count - (p.Arena.Equipped.Contains(s.Id) ? 1 : 0)) / 3;
            if (next == null || three == 0) return null;
            s.Count -= 3 * three;
            if (s.Count == 0) p.Arena.Souls.Remove(s);
            return AddSouls(p, Catalog.Int(next, "id"), three);
        }

        [Module("jingjichang", "zhanhunEnter")]
        JsonObject EnterSouls(Player p, Request r) { return Ok(new JsonObject { ["zhanList"] = SoulList(p) }); }

        [Module("zhanhun", "enter")]
        JsonObject EquippedSouls(Player p, Request r) { return Ok(new JsonObject { ["chuzhanHun"] = string.Join(",", p.Arena.Equipped) }); }

        // hecheng: combines one stack. 121: no such soul, 122: fewer than three, 123: the top level.
        [Module("zhanhun", "hecheng")]
        JsonObject CombineSoul(Player p, Request r)
        {
            Soul s = p.Arena.Souls.FirstOrDefault(x => x.Id == r.Int("id"));
            if (s == null) return Result("121");
            if (NextSoul(s) == null) return Result("123");
            Soul gained = Combine(p, s);
            if (gained == null) return Result("122");
            return Ok(new JsonObject { ["delModel"] = new JsonObject { ["id"] = s.Count == 0 ? s.Id : 0 }, ["gainZhanhun"] = SoulJson(gained) });
        }

        // yijianhecheng: combines every stack it can, the lower levels first.
        [Module("zhanhun", "yijianhecheng")]
        JsonObject CombineAllSouls(Player p, Request r)
        {
            while (p.Arena.Souls.OrderBy(s => Catalog.Int(Row("FightSpiritData", "id", s.TableId), "level")).ToList().Any(s => Combine(p, s) != null)) { }
            return Ok(new JsonObject { ["zhanhunList"] = SoulList(p) });
        }

        // use: the equipped stacks, "id,id" (at most five, one of a type; 146: two of a type).
        [Module("zhanhun", "use")]
        JsonObject EquipSouls(Player p, Request r)
        {
            Soul[] souls = r.Get("value").Split(',').Where(v => v.Length > 0).Select(v => p.Arena.Souls.FirstOrDefault(s => s.Id.ToString() == v)).ToArray();
            if (souls.Length > 5 || souls.Any(s => s == null || s.Count == 0)) return Result("121");
            if (souls.Select(s => Catalog.Int(Row("FightSpiritData", "id", s.TableId), "type")).Distinct().Count() != souls.Length) return Result("146");
            p.Arena.Equipped.Clear();
            p.Arena.Equipped.AddRange(souls.Select(s => s.Id));
            return Ok();
        }

        // pkExchange exchange: num times an ExchangeXml row, paid with its medals (117: too few).
        [Module("pkExchange", "exchange")]
        JsonObject ExchangeMedals(Player p, Request r)
        {
            XmlElement row = Row("ExchangeXml", "id", r.Int("id"));
            int num = r.Int("num");
            if (row == null || num < 1) return Result("4");
            if (!p.Spend(11, Catalog.Int(row, "material"), Catalog.Int(row, "materialNum") * num)) return Result("117");
            int type = Catalog.Int(row, "itemsType"), id = Catalog.Int(row, "itemsId");
            if (type == 71) return Ok(new JsonObject { ["zhanhun"] = SoulJson(AddSouls(p, id, num)) });
            bool had = type != 31 && p.Item(type, id) != null;
            Prop prop = p.Give(type, id, num);
            JsonObject answer = new JsonObject { ["updateProp"] = new JsonObject { ["id"] = had ? prop.Id : 0, ["stackCount"] = prop.StackCount } };
            if (!had) answer["addPropBase"] = prop.Json(Catalog);
            return Ok(answer);
        }
    }
}
