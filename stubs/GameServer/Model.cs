// The stand-in server's in-memory state: accounts, and per game area the players with their
// heroes, bag and towers, written out in the JSON shapes the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public class Hero
    {
        public int Id, TableId, Exp, Level = 1, Vocation = 1, VocationLevel = 1, Star = 1, Color = 1;
        public string OwnerTowerId = "";
        public readonly int[] Equip = new int[6];

        public JsonObject Json(Catalog c)
        {
            XmlElement x = c.Hero(TableId);
            Func<string, string, int> stat = (b, a) => x == null ? 0 : Catalog.Int(x, b) + (Level - 1) * Catalog.Int(x, a);
            return new JsonObject
            {
                ["id"] = Id, ["tableId"] = TableId, ["curExp"] = Exp, ["curLevel"] = Level, ["vocation"] = Vocation,
                ["vocationLevel"] = VocationLevel, ["atk"] = stat("attack", "attackArg"), ["atkSpeed"] = stat("speed", "speedArg"),
                ["range"] = stat("rang", "rangArg"), ["hp"] = stat("hp", "hpArg"), ["star"] = Star, ["color"] = Color,
                ["ownerTowerId"] = OwnerTowerId, ["weapon"] = Equip[0], ["armet"] = Equip[1], ["plastron"] = Equip[2],
                ["bracer"] = Equip[3], ["shoes"] = Equip[4], ["jewelry"] = Equip[5],
            };
        }
    }

    public class Prop
    {
        public int Id, Type, PropId, Level, Star, StackCount = 1, Part, OwnerHeroId, CurChip;

        public JsonObject Json(Catalog c)
        {
            XmlElement x = c.Item(Type, PropId);
            JsonObject o = new JsonObject
            {
                ["id"] = Id, ["type"] = Type, ["propId"] = PropId, ["name"] = x?.GetAttribute("name") ?? "",
                ["level"] = Level, ["star"] = Star, ["quality"] = x == null ? 1 : Catalog.Int(x, "quality"),
                ["stackCount"] = StackCount, ["bindType"] = 0, ["price"] = x == null ? 0 : Catalog.Int(x, "sailPrice"),
                ["part"] = x == null ? Part : Catalog.Int(x, "part"), ["ownerHeroId"] = OwnerHeroId, ["useLevel"] = 1,
                ["vacation"] = Type == 31 && x != null ? x.GetAttribute("occurId") : "0", ["itemIcon"] = x == null ? PropId : Catalog.Int(x, "itemIcon"), ["curChip"] = CurChip,
            };
            if (Type == 31) o["properString"] = x == null ? "" : x.GetAttribute("attribute").Split(':').Where(a => a.Length > 0)
                .Aggregate("", (s, a) => s + (s.Length > 0 ? "|" : "") + a + "," + Catalog.Int(x, Catalog.StatOf(a)) + "," + Catalog.Int(x, Catalog.StatOf(a) + "Arg"));
            return o;
        }
    }

    public class Tower
    {
        public int Id, Pos, HeroId, TableId, Map = 1;
        public JsonObject Json() { return new JsonObject { ["id"] = Id, ["pos"] = Pos, ["heroId"] = HeroId, ["towerTableId"] = TableId }; }
    }

    public class Player
    {
        public int Id;
        public string Area, Mac, Username, NickName;
        public int Level = 1, Exp, Gold = 1000, Diamond = 100, Exploit, RechargeDiamond, Vip, VipAdd;
        public int Num = 1;                                   // the server's level id: the client's CurrentLevelId + 1
        public string IsAutoBuy = "0";
        public readonly List<Hero> Heroes = new List<Hero>();
        public readonly List<Prop> Bag = new List<Prop>();
        public readonly List<Tower> Towers = new List<Tower>();
        public readonly Dictionary<int, int> Stars = new Dictionary<int, int>();    // the stars won at each level id
        public readonly Dictionary<string, int> Counters = new Dictionary<string, int>();
        public readonly HashSet<string> Claimed = new HashSet<string>();   // rewards claimed, days signed and days logged in
        public readonly ArenaState Arena = new ArenaState();
        static int nextId = 100;                              // ids are unique server-wide, as a fight shows both players' heroes

        public int NewId() { return ++nextId; }

        public Prop Item(int type, int propId) { return Bag.FirstOrDefault(p => p.Type == type && p.PropId == propId && p.OwnerHeroId == 0); }
        public int Count(int type, int propId) { return Item(type, propId)?.StackCount ?? 0; }

        /// <summary>Adds to a stack, or a new piece of equipment; returns the prop that changed.</summary>
        public Prop Give(int type, int propId, int count)
        {
            Prop p = type == 31 ? null : Item(type, propId);
            if (p == null) Bag.Add(p = new Prop { Id = NewId(), Type = type, PropId = propId, StackCount = 0, Level = type == 31 ? 1 : 0 });
            p.StackCount += count;
            return p;
        }

        /// <summary>Spends from a stack; false (and nothing spent) when there are too few.</summary>
        public bool Spend(int type, int propId, int count)
        {
            Prop p = Item(type, propId);
            if (p == null || p.StackCount < count) return false;
            p.StackCount -= count;
            if (p.StackCount == 0) Bag.Remove(p);
            return true;
        }

        public Hero Hire(int tableId, Catalog c)
        {
            Hero h = new Hero { Id = NewId(), TableId = tableId, Vocation = c.Vocation(tableId) };
            XmlElement x = c.Hero(tableId);
            if (x != null) { h.Star = Catalog.Int(x, "star"); h.Color = Catalog.Int(x, "color"); }
            Heroes.Add(h);
            return h;
        }

        public JsonObject Json()
        {
            return new JsonObject
            {
                ["id"] = Id, ["diamond"] = Diamond, ["exp"] = Exp, ["exploit"] = Exploit, ["gold"] = Gold, ["imgId"] = "1",
                ["lastLoginTime"] = "", ["level"] = Level, ["loginNumOfDays"] = "1", ["nickName"] = NickName,
                ["rechargeDiamond"] = RechargeDiamond, ["rechargeRMB"] = "0", ["regTime"] = "", ["rewardDate"] = "", ["sex"] = "0",
            };
        }
    }

    /// <summary>The game's item and hero tables, read from the same data files the client ships.</summary>
    public class Catalog
    {
        readonly string dir;
        readonly Dictionary<string, List<XmlElement>> files = new Dictionary<string, List<XmlElement>>();
        static readonly Dictionary<int, int> vocations = new Dictionary<int, int>
        {
            [10101] = 1, [10201] = 2, [10301] = 3, [20101] = 1, [20201] = 2, [30604] = 3, [40501] = 1,
        };

        public Catalog(string dir) { this.dir = dir; }

        public List<XmlElement> Rows(string file)
        {
            if (!files.TryGetValue(file, out List<XmlElement> rows))
            {
                rows = new List<XmlElement>();
                string path = Path.Combine(dir, "Document", file + ".assetbundle");
                if (File.Exists(path))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(File.ReadAllText(path));
                    rows = doc.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
                }
                files[file] = rows;
            }
            return rows;
        }

        public static int Int(XmlElement x, string attr)
        {
            string v = x.HasAttribute(attr) ? x.GetAttribute(attr) : x[attr]?.InnerText;
            return int.TryParse(v, out int n) ? n : 0;
        }

        public static string StatOf(string attribute)
        {
            switch (attribute) { case "1": return "attack"; case "2": return "speed"; case "3": return "rang"; default: return "hp"; }
        }

        XmlElement ById(string file, int id) { return Rows(file).FirstOrDefault(x => Int(x, "id") == id); }

        public XmlElement Hero(int tableId) { return ById("HeroXML", tableId); }
        public int Vocation(int tableId) { return vocations.TryGetValue(tableId, out int v) ? v : 1; }

        public XmlElement Item(int type, int id)
        {
            switch (type)
            {
                case 21: return ById("GiftBag", id);
                case 31: return ById("Equip", id);
                case 41: return ById("EquipChip", id);
                case 61: return ById("HeroChip", id);
                case 51: return Hero(id);
                default: return ById("Consume", id);
            }
        }
    }

    public partial class Server
    {
        /// <summary>The game tables the answers are built from.</summary>
        public readonly Catalog Catalog;
        readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        /// <summary>Every player of every area.</summary>
        public readonly List<Player> Players = new List<Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        readonly Dictionary<string, DateTime> lastSeen = new Dictionary<string, DateTime>();   // each session's last request of the player
        int nextPlayerId;

        /// <summary>The player who is logged in with that name, or on that device as a guest.</summary>
        public Player Player(string name) { return Players.FirstOrDefault(p => p.Username == name || p.NickName == name || p.Mac == name); }
    }
}
