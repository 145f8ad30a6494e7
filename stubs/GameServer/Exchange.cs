// The stand-in server's equipment exchange (equip exchange): the materials an EquipExchange row asks
// for become that piece of equipment.
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        [Module("equip", "exchange")]
        JsonObject ExchangeEquip(Player p, Request r)
        {
            int equipId = r.Int("equipId");
            XmlElement row = Row("EquipExchange", "equipId", equipId);
            if (row == null) return Result("4");
            if (!p.Spend(11, Catalog.Int(row, "material"), Catalog.Int(row, "materialNum"))) return Result("117");
            return Ok(new JsonObject { ["pBase"] = p.Give(31, equipId, 1).Json(Catalog) });
        }
    }
}
