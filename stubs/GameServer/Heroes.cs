// The stand-in server's answers for the player's heroes: dismiss, advance, evolve, train, level up,
// recruit, and the ten-minute job that moves training on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>What a player has going besides the model: the recruit offer and the training queue.</summary>
        class Stable
        {
            public readonly List<int> Offer = new List<int>();
            public readonly Dictionary<int, int[]> Training = new Dictionary<int, int[]>();   // hero id → trainId, remaining ms
        }

        readonly Dictionary<Player, Stable> stables = new Dictionary<Player, Stable>();
        Stable StableOf(Player p) { if (!stables.TryGetValue(p, out Stable s)) stables[p] = s = new Stable(); return s; }

        // Advancing a vocation level: the hero level it needs and the exploit it costs (levels 1→2, 2→3, 3→4).
        static readonly int[] AdvanceLevel = { 10, 25, 45 }, AdvanceExploit = { 100, 300, 600 };
        /// <summary>The login answer's needExploit: "vocationLevel:exploit" for each advance.</summary>
        public static string NeedExploit { get { return string.Join(",", AdvanceExploit.Select((e, i) => (i + 2) + ":" + e)); } }
        // Training: hours and experience gained each ten minutes, for trainId 1001..1003.
        static readonly int[] TrainHours = { 8, 12, 24 }, TrainExp = { 20, 30, 50 };
        const int Cooldown = 600, CooldownLimit = 1800;

        Hero HeroOf(Player p, Request r, string key = "heroId") { return p.Heroes.FirstOrDefault(h => h.Id == r.Int(key)); }
        int VipValue(Player p, string field) { XmlElement v = Row("VipData", "vipLevel", p.Vip); return v == null ? 0 : Catalog.Int(v, field); }

        /// <summary>Spends a consumable, buying the missing ones with diamonds when the player chose auto-buy; the refusal code, or null.</summary>
        string Pay(Player p, int propId, int count)
        {
            int have = p.Count(11, propId);
            if (have >= count) { p.Spend(11, propId, count); return null; }
            if (p.IsAutoBuy != "1") return "10";
            XmlElement g = Catalog.Rows("ShopData").FirstOrDefault(x => Catalog.Int(x, "items") == propId && Catalog.Int(x, "type") == 11);
            int cost = g == null ? int.MaxValue : (count - have) * UnitPrice(p, g);
            if (g == null || p.Diamond < cost) return "6";
            p.Diamond -= cost;
            if (have > 0) p.Spend(11, propId, have);
            return null;
        }

        // Takes a hero off: its equipment goes back to the bag, it leaves training.
        void Release(Player p, Hero h)
        {
            foreach (Prop e in p.Bag.Where(b => b.OwnerHeroId == h.Id)) e.OwnerHeroId = 0;
            StableOf(p).Training.Remove(h.Id);
            p.Heroes.Remove(h);
        }

        [Module("hero", "fire")]
        JsonObject Fire(Player p, Request r)
        {
            Hero h = HeroOf(p, r, "id");
            if (h == null) return Result("2");
            if (Catalog.Int(Catalog.Hero(h.TableId), "fire") == 0) return Result("44");
            if (h.Equip.Any(e => e != 0)) return Result("45");
            Release(p, h);
            return Ok();
        }

        // upstep: the next vocation level (advance); with chooseIds in the query it is an evolution.
        [Module("hero", "upstep")]
        JsonObject Upstep(Player p, Request r)
        {
            Hero h = HeroOf(p, r);
            if (h == null) return Result("2");
            if (r.Args.ContainsKey("chooseIds")) return Evolve(p, h, r);
            if (h.VocationLevel > AdvanceLevel.Length) return Result("41");
            if (h.Level < AdvanceLevel[h.VocationLevel - 1]) return Result("40");
            int cost = AdvanceExploit[h.VocationLevel - 1];
            if (p.Exploit < cost) return Result("7");
            p.Exploit -= cost;
            h.VocationLevel++;
            return Ok(new JsonObject { ["resultExploit"] = p.Exploit, ["hero"] = h.Json(Catalog) });
        }

        // Evolution: needHero's heroes (specifyIds) and one hero of each randHero star (chooseIds) are used up.
        JsonObject Evolve(Player p, Hero h, Request r)
        {
            XmlElement x = Catalog.Hero(h.TableId);
            if (x == null || Catalog.Int(x, "upHero") == 0) return Result("42");
            if (h.Level < Catalog.Int(x, "upLevel")) return Result("48");
            if (p.Gold < Catalog.Int(x, "needCoin")) return Result("5");
            if (p.Exploit < Catalog.Int(x, "needExploit")) return Result("7");
            List<Hero> Pick(string key) { return r.Get(key).Split(',').Select(id => p.Heroes.FirstOrDefault(o => o.Id.ToString() == id && o != h)).ToList(); }
            List<Hero> named = Pick("specifyIds"), chosen = Pick("chooseIds");
            string[] need = x.GetAttribute("needHero").Split(':'), stars = x.GetAttribute("randHero").Split(':');
            bool fits = named.All(o => o != null) && chosen.All(o => o != null) && named.Concat(chosen).Distinct().Count() == named.Count + chosen.Count
                && named.Select(o => o.TableId.ToString()).OrderBy(s => s).SequenceEqual(need.OrderBy(s => s))
                && chosen.Select(o => o.Star.ToString()).OrderBy(s => s).SequenceEqual(stars.OrderBy(s => s));
            if (!fits) return Result("1000");
            foreach (Hero o in named.Concat(chosen)) Release(p, o);
            p.Gold -= Catalog.Int(x, "needCoin");
            p.Exploit -= Catalog.Int(x, "needExploit");
            h.TableId = Catalog.Int(x, "upHero");
            XmlElement up = Catalog.Hero(h.TableId);
            h.Star = Catalog.Int(up, "star");
            h.Color = Catalog.Int(up, "color");
            return Ok(new JsonObject { ["hero"] = h.Json(Catalog), ["resultGold"] = p.Gold, ["resultExploit"] = p.Exploit });
        }

        // Experience in levels: HeroLevel gives what each level needs; a hero stays at or below the player's level.
        void GainExp(Player p, Hero h, int exp)
        {
            h.Exp += exp;
            for (XmlElement l; h.Level < p.Level && (l = Row("HeroLevel", "heroLevel", h.Level)) != null && h.Exp >= Catalog.Int(l, "exp");)
            {
                h.Exp -= Catalog.Int(l, "exp");
                h.Level++;
            }
        }

        // fastAdd: a level-up card (prop 57) raises the hero one level; each use adds to a cooldown.
        [Module("hero", "fastAdd")]
        JsonObject FastAdd(Player p, Request r)
        {
            Hero h = HeroOf(p, r);
            if (h == null) return Result("2");
            if (h.Level >= p.Level) return Result("46");
            int cool = Tally(p, "fastAdd");
            if (cool > CooldownLimit) return Result("99");
            string refused = Pay(p, 57, 1);
            if (refused != null) return Result(refused);
            XmlElement l = Row("HeroLevel", "heroLevel", h.Level);
            GainExp(p, h, Catalog.Int(l, "exp") - h.Exp);
            p.Counters["fastAdd"] = cool + Cooldown;
            return Ok(new JsonObject { ["resultHero"] = h.Json(Catalog), ["resultDiamond"] = p.Diamond, ["remainTime"] = (cool + Cooldown) * 1000 });
        }

        // speedUp: a speed-up charm (prop 52) clears the level-up cooldown; resultDiamond -1 when the charm paid.
        [Module("hero", "speedUp")]
        JsonObject HeroSpeedUp(Player p, Request r) { return SpeedUp(p, "fastAdd"); }

        JsonObject SpeedUp(Player p, string cooldown)
        {
            bool charm = p.Count(11, 52) > 0;
            string refused = Pay(p, 52, 1);
            if (refused != null) return Result(refused);
            p.Counters[cooldown] = 0;
            return Ok(new JsonObject { ["resultDiamond"] = charm ? -1 : p.Diamond });
        }

        JsonObject TrainJson(int heroId, int[] t) { return new JsonObject { ["heroId"] = heroId, ["remainTime"] = t[1], ["trainId"] = t[0] }; }

        [Module("train", "enter")]
        JsonObject TrainEnter(Player p, Request r)
        {
            Stable s = StableOf(p);
            int cool = Tally(p, "fastAdd");
            JsonArray list = new JsonArray();
            foreach (var t in s.Training) list.Add(TrainJson(t.Key, t.Value));
            return Ok(new JsonObject
            {
                ["trainSize"] = s.Training.Count, ["maxTrainNum"] = Catalog.Int(Row("PlayerXML", "playerLevel", p.Level), "trainNum"),
                ["trainList"] = list, ["remainTime"] = cool * 1000,
            });
        }

        // add: trains a hero for 8, 12 or 24 hours (trainId 1001..1003; 24 hours from VIP 3) for LevelMoneyXML's gold.
        [Module("train", "add")]
        JsonObject TrainAdd(Player p, Request r)
        {
            Hero h = HeroOf(p, r);
            Stable s = StableOf(p);
            int kind = r.Int("trainId") - 1001;
            if (h == null) return Result("2");
            if (kind < 0 || kind > 2) return Result("4");
            if (kind == 2 && p.Vip < 3) return Result("9");
            if (s.Training.ContainsKey(h.Id) || s.Training.Count >= Catalog.Int(Row("PlayerXML", "playerLevel", p.Level), "trainNum") + VipValue(p, "trainNum"))
                return Result("47");
            int cost = Catalog.Int(Row("LevelMoneyXML", "heroLevel", h.Level), new[] { "junior", "middle", "senior" }[kind]);
            if (p.Gold < cost) return Result("5");
            p.Gold -= cost;
            Add(p, Daily("train"));
            int[] t = s.Training[h.Id] = new[] { 1001 + kind, TrainHours[kind] * 3600 * 1000 };
            return Ok(new JsonObject { ["trainSize"] = s.Training.Count, ["trainModel"] = TrainJson(h.Id, t), ["resultGold"] = p.Gold });
        }

        [Module("train", "delete")]
        JsonObject TrainDelete(Player p, Request r)
        {
            Stable s = StableOf(p);
            s.Training.Remove(r.Int("heroId"));
            return Ok(new JsonObject { ["trainSize"] = s.Training.Count });
        }

        // The client's ten-minute job (query type=trainAndFightNum, form type=upgrade): training heroes gain
        // that much training's experience, cooldowns run down, and the fight orders are sent back.
        [Module("clientJob", "upgrade")]
        JsonObject TrainAndFightNum(Player p, Request r)
        {
            Stable s = StableOf(p);
            JsonArray heroes = new JsonArray();
            foreach (var t in s.Training.ToList())
            {
                Hero h = p.Heroes.First(o => o.Id == t.Key);
                GainExp(p, h, TrainExp[t.Value[0] - 1001]);
                heroes.Add(h.Json(Catalog));
                if ((t.Value[1] -= Cooldown * 1000) <= 0) s.Training.Remove(t.Key);
            }
            foreach (string c in new[] { "fastAdd", "strengthen" }) if (p.Counters.ContainsKey(c)) p.Counters[c] = Math.Max(0, p.Counters[c] - Cooldown);
            Prop orders = p.Item(11, 58) ?? new Prop { Type = 11, PropId = 58, StackCount = 0 };
            return Ok(new JsonObject { ["heroList"] = heroes, ["propBase"] = orders.Json(Catalog) });
        }

        JsonArray OfferJson(Player p)
        {
            JsonArray a = new JsonArray();
            foreach (int id in StableOf(p).Offer) a.Add(new JsonObject { ["coins"] = Coins(id), ["items"] = id });
            return a;
        }

        int Coins(int tableId) { return 500 * Catalog.Int(Catalog.Hero(tableId), "color"); }

        [Module("hero", "enterZhaomu")]
        JsonObject EnterRecruit(Player p, Request r) { return Ok(new JsonObject { ["lastList"] = OfferJson(p) }); }

        // employee: a recruit order (prop 54/55/56 for id 1001/1002/1003; the third from VIP 3) brings the tavern's
        // heroes of that tier: the dismissable heroes up to green, blue, or any colour.
        [Module("hero", "employee")]
        JsonObject Employee(Player p, Request r)
        {
            int tier = r.Int("id") - 1000;
            if (tier < 1 || tier > 3) return Result("4");
            if (tier == 3 && p.Vip < 3) return Result("9");
            Prop key = p.Item(11, 53 + tier);
            string refused = Pay(p, 53 + tier, 1);
            if (refused != null) return Result(refused);
            if (tier > 1) Add(p, "recruit " + (tier - 1));   // the recruitment activities count the mid (1) and high (2) tavern
            Stable s = StableOf(p);
            s.Offer.Clear();
            s.Offer.AddRange(Catalog.Rows("HeroXML").Where(x => Catalog.Int(x, "fire") == 1 && (tier == 3 || Catalog.Int(x, "color") <= tier + 1))
                .Select(x => Catalog.Int(x, "id")));
            bool left = key != null && p.Bag.Contains(key);
            return Ok(new JsonObject
            {
                ["updateProp"] = left ? new JsonArray(new JsonObject { ["id"] = key.Id, ["stackCount"] = key.StackCount }) : null,
                ["addProp"] = null, ["deleteProp"] = key != null && !left ? new JsonObject { ["id"] = key.Id } : null,
                ["employees"] = OfferJson(p), ["resultDiamond"] = p.Diamond,
            });
        }

        // recruit: hires a hero of the offer for its coins, within PlayerXML's and VipData's hero limit.
        [Module("hero", "recruit")]
        JsonObject Recruit(Player p, Request r)
        {
            Stable s = StableOf(p);
            int id = r.Int("id");
            if (!s.Offer.Contains(id)) return Result("4");
            if (p.Heroes.Count >= Catalog.Int(Row("PlayerXML", "playerLevel", p.Level), "heroNum") + VipValue(p, "heroNum")) return Result("109");
            if (p.Gold < Coins(id)) return Result("5");
            p.Gold -= Coins(id);
            s.Offer.Remove(id);
            Hero h = p.Hire(id, Catalog);
            return Ok(new JsonObject { ["lastList"] = OfferJson(p), ["hero"] = h.Json(Catalog), ["resultGold"] = p.Gold });
        }
    }
}
