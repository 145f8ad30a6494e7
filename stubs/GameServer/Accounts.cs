// The stand-in server's accounts: registration and binding (central server), guest and account
// login with character creation, sessions, and the dispatch of a game area's requests to the
// handler of their module.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>Marks the handler of an operator.do module, or of one request type of it: JsonObject Handler(Player, Request).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ModuleAttribute : System.Attribute
    {
        public readonly string Name;
        public ModuleAttribute(string name, string type = null) { Name = type == null ? name : name + ":" + type; }
    }

    public partial class Server
    {
        /// <summary>A session ends after 30 minutes without a request of the player; the client's ten-minute job does not keep it.</summary>
        static readonly TimeSpan SessionTimeout = TimeSpan.FromMinutes(30);

        static readonly Dictionary<string, MethodInfo> modules = typeof(Server)
            .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(m => m.GetCustomAttribute<ModuleAttribute>() != null)
            .ToDictionary(m => m.GetCustomAttribute<ModuleAttribute>().Name);

        Area AreaOf(string path) { return Areas.FirstOrDefault(a => a.Path == path); }

        bool HasPlayer(Area a, string mac, string username)
        {
            return Players.Any(p => p.Area == a.Path && (username.Length > 0 ? p.Username == username : p.Mac == mac && p.Username == null));
        }

        // registerUser: a new account; a guest character of this device on that area becomes the account's.
        JsonObject Register(Request req)
        {
            string name = req.Get("username");
            if (name.Length == 0 || accounts.ContainsKey(name)) return Result("21");
            accounts[name] = req.Get("password");
            Area area = Areas.FirstOrDefault(a => a.Id == req.Int("serverId"));
            Player guest = area == null ? null : Players.FirstOrDefault(p => p.Area == area.Path && p.Mac == req.Get("macAddress") && p.Username == null);
            if (guest != null) guest.Username = name;
            return Ok();
        }

        JsonObject Game(Request req)
        {
            Area area = AreaOf(req.Area);
            if (area == null) return null;
            if (req.Module == "login") return Login(area, req);
            if (req.Session == null || !sessions.TryGetValue(req.Session, out Player player)) return Result("-1");
            if (Now() - lastSeen[req.Session] >= SessionTimeout) { sessions.Remove(req.Session); lastSeen.Remove(req.Session); return Result("-1"); }
            if (req.Module != "clientJob" || req.Get("type") != "upgrade") lastSeen[req.Session] = Now();
            if (!modules.TryGetValue(req.Module + ":" + req.Get("type"), out MethodInfo handler) && !modules.TryGetValue(req.Module, out handler)) return null;
            return (JsonObject)handler.Invoke(this, new object[] { player, req });
        }

        // login: type=tryPlay with macAddress for a guest, or username/password; nickName creates the character.
        JsonObject Login(Area area, Request req)
        {
            bool guest = req.Get("type") == "tryPlay";
            string name = req.Get("username"), mac = req.Get("macAddress");
            if (!guest)
            {
                if (!accounts.TryGetValue(name, out string password)) return Result("22");
                if (password != req.Get("password")) return Result("23");
            }
            Player p = Players.FirstOrDefault(x => x.Area == area.Path && (guest ? x.Mac == mac && x.Username == null : x.Username == name));
            if (p == null)
            {
                string nick = req.Get("nickName");
                if (nick.Length == 0) return Result("24");
                if (Players.Any(x => x.Area == area.Path && x.NickName == nick)) return Result("25");
                p = NewPlayer(area, guest ? mac : null, guest ? null : name, nick);
                p.Gold += 500; p.Give(11, 55, 1); p.Give(21, 9901, 1);   // the tutorial's gifts: a mid recruit order and its price (second wave), the newcomer's box (fourth)
            }
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = p;
            lastSeen[session] = Now();
            p.Claimed.Add(Daily("login"));
            return Ok(LoginAnswer(p, session));
        }

        // A new character starts with what the game's first minutes need: two heroes, fight orders, gold.
        Player NewPlayer(Area area, string mac, string username, string nick)
        {
            Player p = new Player { Id = ++nextPlayerId, Area = area.Path, Mac = mac, Username = username, NickName = nick };
            p.Hire(10101, Catalog);
            p.Hire(10201, Catalog);
            p.Give(11, 58, 20);
            Players.Add(p);
            return p;
        }

        JsonObject LoginAnswer(Player p, string session)
        {
            JsonArray Each<T>(IEnumerable<T> items, Func<T, JsonNode> json) { JsonArray a = new JsonArray(); foreach (T i in items) a.Add(json(i)); return a; }
            return new JsonObject
            {
                ["jsessionid"] = session,
                ["player"] = p.Json(),
                ["bag"] = Each(p.Bag.Where(b => b.OwnerHeroId == 0), b => b.Json(Catalog)),
                ["hideBag"] = Each(p.Bag.Where(b => b.OwnerHeroId != 0), b => b.Json(Catalog)),
                ["heroList"] = Each(p.Heroes, h => h.Json(Catalog)),
                ["towerList"] = Each(p.Towers.Where(t => t.Map == (p.Num - 1) / 20 + 1), t => t.Json()),
                ["trainList"] = new JsonArray(), ["activityConfigList"] = ActivityConfigs(), ["activityRecruitConfigList"] = RecruitActivityConfigs(),
                ["xinshouList"] = SevenDayGifts(), ["marqueueList"] = new JsonArray(), ["msgList"] = new JsonArray(),
                ["flickerList"] = new JsonArray(), ["pkMsgList"] = new JsonArray(),
                ["chengzhangList"] = Each(GrowthFund, g => new JsonObject { ["lv"] = g[0], ["diamond"] = g[1] }),
                ["magic"] = 0, ["isZhaocaiEnd"] = Tally(p, "zhaocai") >= CatTimes ? 1 : 0,
                ["xinshouReceiveDays"] = p.Claimed.Count(c => c.StartsWith("xinshou ")),
                ["firstRechargeGiftStatus"] = Tally(p, "firstRecharge"),
                ["vipAdd"] = p.VipAdd, ["vip"] = p.Vip, ["isAutoBuy"] = p.IsAutoBuy, ["needExploit"] = NeedExploit,
                ["midReceive"] = MealTaken(p, "midReceive"), ["nightReceive"] = MealTaken(p, "nightReceive"),
                ["isBind"] = p.Username == null ? 0 : 1, ["num"] = p.Num, ["annouContent"] = Announcement,
            };
        }

        /// <summary>An account made beforehand (as if registered on another device).</summary>
        public void AddAccount(string name, string password) { accounts[name] = password; }

        /// <summary>An account that already has a character on that area (as if played on another device).</summary>
        public Player AddPlayer(string area, string name, string password, string nick)
        {
            AddAccount(name, password);
            return NewPlayer(AreaOf(area), null, name, nick);
        }

        /// <summary>Players of earlier days, from the JSON that the README shows: each made as AddPlayer makes it, then given its progress
        /// (heroes are hired besides the two every new character has; equipment comes a piece each).</summary>
        public void AddPlayers(string json)
        {
            lock (gate)
                foreach (JsonNode a in JsonNode.Parse(json).AsArray())
                {
                    Player p = AddPlayer((string)a["area"], (string)a["name"], (string)a["password"], (string)a["nickName"]);
                    p.Level = (int?)a["level"] ?? p.Level;
                    p.Exp = (int?)a["exp"] ?? p.Exp;
                    p.Num = (int?)a["num"] ?? p.Num;
                    p.Gold = (int?)a["gold"] ?? p.Gold;
                    p.Exploit = (int?)a["exploit"] ?? p.Exploit;
                    foreach (var s in a["stars"]?.AsObject() ?? new JsonObject()) p.Stars[int.Parse(s.Key)] = (int)s.Value;
                    foreach (JsonNode h in a["heroes"]?.AsArray() ?? new JsonArray())
                    {
                        Hero hero = p.Hire((int)h["tableId"], Catalog);
                        hero.Level = (int?)h["level"] ?? hero.Level;
                        hero.VocationLevel = (int?)h["jobLevel"] ?? hero.VocationLevel;
                    }
                    foreach (JsonNode b in a["bag"]?.AsArray() ?? new JsonArray())
                    {
                        int type = (int)b["type"], count = (int)b["count"];
                        for (int i = 0; i < (type == 31 ? count : 1); i++) p.Give(type, (int)b["propId"], type == 31 ? 1 : count);
                    }
                }
        }

        /// <summary>The announcement that the login answer carries: "title_text|title_text".</summary>
        public string Announcement = "公告_欢迎来到魔导士守塔！|活动_每日登录即可领取奖励";
    }
}
