// The stand-in server's answers for the player's items: wear and take off equipment, strengthen it,
// open gift bags, combine pieces, sell, the midas touch and the treasure hunt.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        // What each gift bag holds: (type, id, count); types 1-4 are gold, experience, exploit and diamonds.
        static readonly Dictionary<int, int[][]> GiftBags = new Dictionary<int, int[][]>
        {
            [1] = new[] { new[] { 1, 1, 1000 }, new[] { 11, 58, 5 } },
            [2] = new[] { new[] { 4, 4, 50 }, new[] { 11, 53, 5 } },
            [3] = new[] { new[] { 11, 56, 1 }, new[] { 51, 20201, 1 } },
            [9901] = new[] { new[] { 1, 1, 2000 }, new[] { 51, 20201, 1 }, new[] { 11, 57, 2 }, new[] { 31, 10001, 1 }, new[] { 31, 10002, 1 }, new[] { 31, 10003, 1 } },
        };
        /// <summary>The last treasure hunt prizes of every player, newest last.</summary>
        readonly List<JsonObject> huntRecords = new List<JsonObject>();

        Prop PropOf(Player p, Request r, string key = "id") { return p.Bag.FirstOrDefault(b => b.Id == r.Int(key)); }

        /// <summary>Gives prizes: more of a stack the bag has (updated: id and the count added), new props, hired heroes.</summary>
        (JsonArray updated, JsonArray added, JsonArray heroes) Grant(Player p, IEnumerable<int[]> prizes)
        {
            JsonArray updated = new JsonArray(), added = new JsonArray(), heroes = new JsonArray();
            foreach (int[] g in prizes)
            {
                if (g[0] == 51) heroes.Add(p.Hire(g[1], Catalog).Json(Catalog));
                else Grant(p, g[0], g[1], g[2], added, updated, false);
            }
            return (updated, added, heroes);
        }

        JsonObject Wear(Player p, Hero h, Prop e)
        {
            return Ok(new JsonObject { ["prop"] = e.Json(Catalog), ["hero"] = h.Json(Catalog) });
        }

        [Module("equip", "unload")]
        JsonObject Unload(Player p, Request r)
        {
            Hero h = HeroOf(p, r);
            Prop e = p.Bag.FirstOrDefault(b => b.Id == r.Int("propId") && h != null && b.OwnerHeroId == h.Id);
            if (e == null) return Result("3");
            e.OwnerHeroId = 0;
            h.Equip[Catalog.Int(Catalog.Item(31, e.PropId), "part") - 1] = 0;
            return Wear(p, h, e);
        }

        // use: puts a piece on the hero (its part's slot), taking off what was there; Equip gives its level and vocations.
        [Module("equip", "use")]
        JsonObject Use(Player p, Request r)
        {
            Hero h = HeroOf(p, r);
            Prop e = p.Bag.FirstOrDefault(b => b.Id == r.Int("propId") && b.Type == 31);
            if (h == null) return Result("2");
            if (e == null) return Result("3");
            if (e.OwnerHeroId != 0) return Result("160");
            XmlElement x = Catalog.Item(31, e.PropId);
            if (Catalog.Int(x, "useLevel") > h.Level) return Result("111");
            if (!x.GetAttribute("occurId").Split(':').Contains(h.Vocation.ToString())) return Result("106");
            int part = Catalog.Int(x, "part");
            foreach (Prop old in p.Bag.Where(b => b.Id == h.Equip[part - 1])) old.OwnerHeroId = 0;
            e.OwnerHeroId = h.Id;
            h.Equip[part - 1] = e.Id;
            return Wear(p, h, e);
        }

        [Module("equip", "enter")]
        JsonObject StrengthenEnter(Player p, Request r)
        {
            int cool = Tally(p, "strengthen");
            return Ok(new JsonObject { ["model"] = new JsonObject { ["probability"] = 100, ["chanage"] = 1 }, ["remainTime"] = cool * 1000 });
        }

        // upgrade: one level for Equip's strongPrice + (level-1)*strongPriceArg gold, up to the player's level; each adds to a cooldown.
        // isUseProp=1 also spends a strengthening stone (53).
        [Module("equip", "upgrade")]
        JsonObject Upgrade(Player p, Request r)
        {
            Prop e = PropOf(p, r);
            if (e == null || e.Type != 31) return Result("3");
            if (e.Level >= p.Level) return Result("100");
            int cool = Tally(p, "strengthen");
            if (cool > CooldownLimit) return Result("99");
            XmlElement x = Catalog.Item(31, e.PropId);
            int cost = Catalog.Int(x, "strongPrice") + (e.Level - 1) * Catalog.Int(x, "strongPriceArg");
            if (p.Gold < cost) return Result("5");
            string refused = r.Get("isUseProp") == "1" ? Pay(p, 53, 1) : null;
            if (refused != null) return Result(refused);
            p.Gold -= cost;
            e.Level++;
            p.Counters["strengthen"] = cool + Cooldown;
            return Ok(new JsonObject
            {
                ["level"] = new JsonObject { ["id"] = e.Id, ["stackCount"] = e.Level }, ["resultDiamond"] = p.Diamond,
                ["resultGold"] = p.Gold, ["remainTime"] = (cool + Cooldown) * 1000,
            });
        }

        [Module("equip", "speedUp")]
        JsonObject EquipSpeedUp(Player p, Request r) { return SpeedUp(p, "strengthen"); }

        // upstar: a piece of Equip's materialId (ids, in the query) is used up; needNum of them turn the piece into its upId.
        [Module("equip", "upstar")]
        JsonObject Upstar(Player p, Request r)
        {
            Prop e = PropOf(p, r);
            if (e == null || e.Type != 31) return Result("3");
            XmlElement x = Catalog.Item(31, e.PropId);
            if (Catalog.Int(x, "upId") == 0) return Result("102");
            Prop m = PropOf(p, r, "ids");
            if (m == null || m == e || m.Type != 31 || m.PropId != Catalog.Int(x, "materialId") || m.OwnerHeroId != 0) return Result("103");
            p.Bag.Remove(m);
            if (++e.CurChip >= Catalog.Int(x, "needNum"))
            {
                e.PropId = Catalog.Int(x, "upId");
                e.CurChip = 0;
                e.Star++;
            }
            return Ok(new JsonObject { ["addProp"] = e.Json(Catalog) });
        }

        // open: a gift bag (GiftBag's useLevel and vipLevel) gives what GiftBags lists.
        [Module("equip", "open")]
        JsonObject Open(Player p, Request r)
        {
            Prop bag = PropOf(p, r);
            if (bag == null || bag.Type != 21 || !GiftBags.ContainsKey(bag.PropId)) return Result("3");
            XmlElement x = Catalog.Item(21, bag.PropId);
            if (Catalog.Int(x, "useLevel") > p.Level) return Result("111");
            if (Catalog.Int(x, "vipLevel") > p.Vip) return Result("9");
            p.Spend(21, bag.PropId, 1);
            int[][] all = GiftBags[bag.PropId];
            int Basic(int type) { return all.Where(g => g[0] == type).Sum(g => g[2]); }
            p.Gold += Basic(1);
            p.Exp += Basic(2);
            p.Exploit += Basic(3);
            p.Diamond += Basic(4);
            var (updated, added, heroes) = Grant(p, all.Where(g => g[0] > 4));
            return Ok(new JsonObject
            {
                ["randType"] = all.Any(g => g[0] <= 4) ? "1" : "0", ["player"] = p.Json(), ["gold"] = Basic(1), ["exp"] = Basic(2),
                ["exploit"] = Basic(3), ["diamond"] = Basic(4), ["gainProp"] = updated, ["addList"] = added, ["resultHero"] = heroes,
                ["openProp"] = new JsonObject { ["id"] = bag.Id, ["stackCount"] = bag.StackCount },
            });
        }

        // chipHecheng: needNum pieces (EquipChip / HeroChip) make their compoundId.
        [Module("equip", "chipHecheng")]
        JsonObject Combine(Player p, Request r)
        {
            Prop chip = PropOf(p, r);
            if (chip == null || (chip.Type != 41 && chip.Type != 61)) return Result("3");
            XmlElement x = Catalog.Item(chip.Type, chip.PropId);
            if (!p.Spend(chip.Type, chip.PropId, Catalog.Int(x, "needNum"))) return Result(chip.Type == 41 ? "107" : "108");
            JsonObject o = new JsonObject { ["updateProp"] = new JsonObject { ["id"] = chip.Id, ["stackCount"] = p.Bag.Contains(chip) ? chip.StackCount : 0 } };
            int made = Catalog.Int(x, "compoundId");
            if (chip.Type == 61) o["hero"] = p.Hire(made, Catalog).Json(Catalog);
            else o["addProp"] = p.Give(31, made, 1).Json(Catalog);
            return Ok(o);
        }

        // sale: the whole stack goes for its sailPrice each; what has none cannot be sold.
        [Module("sale")]
        JsonObject Sell(Player p, Request r)
        {
            Prop b = PropOf(p, r);
            if (b == null) return Result("3");
            int price = Catalog.Int(Catalog.Item(b.Type, b.PropId), "sailPrice");
            if (price <= 0 || b.OwnerHeroId != 0) return Result("110");
            p.Bag.Remove(b);
            p.Gold += price * b.StackCount;
            return Ok(new JsonObject { ["resultGold"] = p.Gold });
        }

        // The midas touch: ten common collects a day, and VipData's masterNum + 10 special ones for midas stones (59),
        // one more stone every second time; every fifth special collect is lucky and gives double.
        int MidasGold(Player p) { return 1000 + 100 * p.Level; }
        // A touch counts for the day's task (midas) and the main task (clickStoneNum).
        void Touched(Player p) { Add(p, Daily("midas")); Add(p, "clickStoneNum"); }
        int StonesFor(Player p) { return Tally(p, Daily("special")) / 2 + 1; }

        [Module("collect", "enter")]
        JsonObject MidasEnter(Player p, Request r)
        {
            return Ok(new JsonObject
            {
                ["commonCollectTimes"] = Tally(p, Daily("common")), ["consumePropNum"] = StonesFor(p).ToString(),
                ["gainGold"] = MidasGold(p).ToString(), ["specialCollectTimes"] = Tally(p, Daily("special")),
            });
        }

        [Module("collect", "commonCollect")]
        JsonObject CommonCollect(Player p, Request r)
        {
            if (Tally(p, Daily("common")) >= 10) return Result("120");
            Add(p, Daily("common"));
            Touched(p);
            p.Gold += MidasGold(p);
            return Ok(new JsonObject { ["gainGold"] = MidasGold(p) });
        }

        [Module("collect", "specialCollect")]
        JsonObject SpecialCollect(Player p, Request r)
        {
            int times = Tally(p, Daily("special"));
            if (times >= VipValue(p, "masterNum") + 10) return Result("120");
            Prop stones = p.Item(11, 59);
            string refused = Pay(p, 59, StonesFor(p));
            if (refused != null) return Result(refused);
            Add(p, Daily("special"));
            Touched(p);
            bool lucky = ++times % 5 == 0;
            int gold = MidasGold(p) * (lucky ? 4 : 2);
            p.Gold += gold;
            return Ok(new JsonObject
            {
                ["gainGold"] = gold, ["isDouble"] = lucky ? "1" : "0", ["nextConsumePropNum"] = StonesFor(p), ["resultDiamond"] = p.Diamond,
                ["updateProp"] = stones == null ? null : new JsonObject { ["id"] = stones.Id, ["stackCount"] = p.Bag.Contains(stones) ? stones.StackCount : 0 },
            });
        }

        [Module("choujiang", "enter")]
        JsonObject HuntEnter(Player p, Request r) { return Ok(new JsonObject { ["msgList"] = new JsonArray(huntRecords.Select(m => m.DeepClone()).ToArray()) }); }

        // search: searchNum draws in box 1001/1002/1003 (from VIP 0/1/4) for as many hunt tokens (61/62/63);
        // the prizes are HuntXML's rows of that box in turn.
        [Module("choujiang", "search")]
        JsonObject Search(Player p, Request r)
        {
            int box = r.Int("id") - 1000, count = r.Int("searchNum");
            if (box < 1 || box > 3 || count < 1) return Result("4");
            if (p.Vip < new[] { 0, 1, 4 }[box - 1]) return Result("9");
            Prop tokens = p.Item(11, 60 + box);
            string refused = Pay(p, 60 + box, count);
            if (refused != null) return Result(refused);
            Add(p, Daily("hunt"), count);
            List<XmlElement> pool = Catalog.Rows("HuntXML").Where(x => Catalog.Int(x, new[] { "junior", "middle", "senior" }[box - 1]) == 1).ToList();
            List<int[]> prizes = new List<int[]>();
            for (int i = 0; i < count; i++)
            {
                XmlElement x = pool[Tally(p, "hunt") % pool.Count];
                Add(p, "hunt");
                int type = Catalog.Int(x, "itemsType"), id = Catalog.Int(x, "items");
                prizes.Add(new[] { type, id, 1 });
                XmlElement item = Catalog.Item(type, id);
                huntRecords.Add(new JsonObject
                {
                    ["itemName"] = item.GetAttribute("name"), ["name"] = p.NickName, ["typeId"] = 1000 + box,
                    ["color"] = Catalog.Int(item, type == 51 ? "color" : "quality"),
                });
            }
            var (updated, added, heroes) = Grant(p, prizes);
            return Ok(new JsonObject
            {
                ["removeprop"] = tokens == null ? null : new JsonObject { ["id"] = tokens.Id, ["stackCount"] = p.Bag.Contains(tokens) ? tokens.StackCount : 0 },
                ["updateList"] = updated, ["addList"] = added, ["heroList"] = heroes, ["resultDiamond"] = p.Diamond,
            });
        }
    }
}
