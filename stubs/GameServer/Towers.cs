// The stand-in server's answers to the towers on a map (tower): a hero put on a tower slot, a tower
// upgraded along its line when its hero's job level allows, and a tower removed.
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        // The tier of a tower in its line of 7: the base tower, then two branches of three.
        static int Tier(int towerTableId) { int k = (towerTableId - 1) % 7; return k == 0 ? 0 : (k - 1) % 3 + 1; }

        int Slots(int map)
        {
            XmlElement m = Catalog.Rows("MapData").ElementAtOrDefault(map - 1);
            return m == null ? 0 : m["towerRoot"].ChildNodes.Count;
        }

        // add: the hero builds the base tower of its job on a free slot of that map.
        [Module("tower", "add")]
        JsonObject AddTower(Player p, Request r)
        {
            int map = r.Int("mapId"), pos = r.Int("pos");
            Hero h = p.Heroes.FirstOrDefault(x => x.Id == r.Int("heroId"));
            if (h == null) return Result("2");
            if (r.Int("tableId") != 1 + (h.Vocation - 1) * 7) return Result("4");
            if (pos < 1 || pos > Slots(map) || p.Towers.Any(t => t.Map == map && (t.Pos == pos || t.HeroId == h.Id))) return Result("0");
            Tower tower = new Tower { Id = p.NewId(), Map = map, Pos = pos, HeroId = h.Id, TableId = r.Int("tableId") };
            p.Towers.Add(tower);
            h.OwnerTowerId = tower.TableId.ToString();
            return Ok(new JsonObject { ["tower"] = tower.Json() });
        }

        // A tower goes one tier up its line (the base tower picks a branch); tier t needs a hero of job level t + 1.
        string UpgradeRefusal(Player p, Request r, out Tower tower)
        {
            int next = r.Int("towerTableId");
            tower = p.Towers.FirstOrDefault(x => x.Id == r.Int("towerId"));
            if (tower == null) return "0";
            int cur = tower.TableId;
            bool inLine = (next - 1) / 7 == (cur - 1) / 7 && Tier(next) == Tier(cur) + 1 && (next == cur + 1 || cur % 7 == 1 && next == cur + 4);
            if (!inLine || !Catalog.Rows("TowerData").Any(x => Catalog.Int(x, "towerId") == next)) return "4";
            int heroId = tower.HeroId;
            Hero h = p.Heroes.FirstOrDefault(x => x.Id == heroId);
            if (h == null) return "2";
            return h.VocationLevel > Tier(next) ? null : "80";
        }

        [Module("tower", "isCanUpgrade")]
        JsonObject CanUpgradeTower(Player p, Request r)
        {
            return Result(UpgradeRefusal(p, r, out Tower tower) ?? "1");
        }

        [Module("tower", "upgrade")]
        JsonObject UpgradeTower(Player p, Request r)
        {
            string refusal = UpgradeRefusal(p, r, out Tower tower);
            if (refusal != null) return Result(refusal);
            tower.TableId = r.Int("towerTableId");
            p.Heroes.First(h => h.Id == tower.HeroId).OwnerTowerId = tower.TableId.ToString();
            return Ok(new JsonObject { ["tower"] = tower.Json() });
        }

        // delete: the slot of that map is free again and its hero too.
        [Module("tower", "delete")]
        JsonObject DeleteTower(Player p, Request r)
        {
            Tower tower = p.Towers.FirstOrDefault(x => x.Id == r.Int("towerId") && x.Map == r.Int("mapId"));
            if (tower == null) return Result("0");
            p.Towers.Remove(tower);
            Hero h = p.Heroes.FirstOrDefault(x => x.Id == tower.HeroId);
            if (h != null) h.OwnerTowerId = "";
            return Ok();
        }
    }
}
