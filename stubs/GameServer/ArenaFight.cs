// The stand-in server's arena fight (battleDemo): the challenger's line-up (left) against the
// defender's (right), card by card, built from the heroes, their PK skills (PKSkillData) and the
// equipped war souls (FightSpiritData). The rules:
// - the front cards fight until one dies, then the next card of that side steps up;
// - when two cards meet, the faster strikes first (then the longer range, then the challenger),
//   and they take turns;
// - a strike deals the attacker's attack; its skill multiplies it by hurtArg, a critical hit
//   doubles it, a block halves it, a dodge voids it (at least 1 when it lands);
// - skill, critical hit, dodge and block come as often as their rates say, each on a meter that
//   fills by its rate at every strike and fires at 1: a skill rate of 0.2 fires every fifth strike;
//   the rates are the skill's skillPer and the souls' changes: dodge = evade - the attacker's hit,
//   critical = crit - the defender's tenacity, block = parry - the attacker's wreck;
// - the side whose cards all die loses; the challenger loses if the fight lasts 200 strikes;
// - a win over a better-ranked player swaps the two ranks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    /// <summary>A hero card of a fight: its stats with the souls' changes, its rates and their meters.</summary>
    class Card
    {
        public Hero Hero;
        public int Atk, Hp, Speed, Range, Skill;
        public double SkillPer, SkillArg, Hit, Evade, Crit, Tenacity, Wreck, Parry;
        public double SkillMeter, CritMeter, DodgeMeter, BlockMeter;

        public JsonObject Json()
        {
            return new JsonObject
            {
                ["atk"] = Atk, ["hp"] = Hp, ["id"] = Hero.Id, ["range"] = Range, ["speed"] = Speed,
                ["tableId"] = Hero.TableId, ["level"] = Hero.Level, ["vocationLevel"] = Hero.VocationLevel,
            };
        }
    }

    public partial class Server
    {
        public const int MaxStrikes = 200;

        static double Float(XmlElement x, string name)
        {
            string v = x == null ? null : x.HasAttribute(name) ? x.GetAttribute(name) : x[name]?.InnerText;
            return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }


        /// <summary>The cards of a player's line-up, in its order.</summary>
        List<Card> Cards(Player p)
        {
            Func<string, double> soul = stat => p.Arena.Souls.Where(s => p.Arena.Equipped.Contains(s.Id)).Sum(s => Float(Row("FightSpiritData", "id", s.TableId), stat));
            List<Card> cards = new List<Card>();
            foreach (Hero h in p.Arena.LineUp.Select(id => p.Heroes.FirstOrDefault(x => x.Id == id)).Where(h => h != null))
            {
                JsonObject stats = h.Json(Catalog);
                Func<string, string, int> stat = (key, change) => (int)((int)stats[key] * (1 + soul(change)));
                XmlElement x = Catalog.Hero(h.TableId), skill = Row("PKSkillData", "id", x == null ? 0 : Catalog.Int(x, "pkSkill1"));
                cards.Add(new Card
                {
                    Hero = h, Atk = stat("atk", "attackChange"), Hp = stat("hp", "hpChange"), Speed = stat("atkSpeed", "speedChange"),
                    Range = stat("range", "rangeChange"), Skill = skill == null ? 0 : Catalog.Int(skill, "id"),
                    SkillPer = skill == null ? 0 : Float(skill, "skillPer") + soul("skillPerChange"),
                    SkillArg = Float(skill, "hurtArg") + soul("skillArgChange"), Hit = soul("hitRateChange"), Evade = soul("evadeRateChange"),
                    Crit = soul("critChange"), Tenacity = soul("tenacityChange"), Wreck = soul("wreckChange"), Parry = soul("parryChange"),
                });
            }
            return cards;
        }

        // A meter fills by its rate and fires when it reaches 1.
        static bool Fires(ref double meter, double rate)
        {
            if (rate <= 0) return false;
            meter += rate;
            if (meter < 1 - 1e-9) return false;
            meter -= 1;
            return true;
        }

        static JsonObject Strike(Card a, Card d)
        {
            bool skill = Fires(ref a.SkillMeter, a.SkillPer);
            bool dodge = Fires(ref d.DodgeMeter, d.Evade - a.Hit);
            bool crit = !dodge && Fires(ref a.CritMeter, a.Crit - d.Tenacity);
            bool block = !dodge && Fires(ref d.BlockMeter, d.Parry - a.Wreck);
            int hp = dodge ? 0 : Math.Max(1, (int)(a.Atk * (skill ? a.SkillArg : 1) * (crit ? 2 : 1) * (block ? 0.5 : 1)));
            d.Hp -= hp;
            return new JsonObject
            {
                ["leftHeroId"] = a.Hero.Id, ["atkType"] = skill ? 2 : 1, ["skillId"] = skill ? a.Skill : 0, ["rightHeroId"] = d.Hero.Id,
                ["shanbi"] = dodge ? 1 : 0, ["baoji"] = crit ? 1 : 0, ["gedang"] = block ? 1 : 0, ["atkHp"] = hp,
                ["rightSiwang"] = d.Hp <= 0 ? 1 : 0, ["boom"] = 0, ["boomHp"] = 0, ["leftSiwang"] = 0,
                ["leftBuffEffect"] = "", ["rightBuffEffect"] = "",
            };
        }

        /// <summary>The fight of two line-ups: both card lists and every strike; the left side wins when the right's cards all die.</summary>
        JsonObject Battle(Player left, Player right, out bool leftWon)
        {
            List<Card> l = Cards(left), r = Cards(right);
            JsonObject fight = new JsonObject
            {
                ["leftList"] = new JsonArray(l.Select(c => (JsonNode)c.Json()).ToArray()),
                ["rightList"] = new JsonArray(r.Select(c => (JsonNode)c.Json()).ToArray()),
            };
            JsonArray strikes = new JsonArray();
            int li = 0, ri = 0;
            bool leftTurn = false, meet = true;
            while (li < l.Count && ri < r.Count && strikes.Count < MaxStrikes)
            {
                if (meet) leftTurn = l[li].Speed != r[ri].Speed ? l[li].Speed > r[ri].Speed : l[li].Range >= r[ri].Range;
                Card a = leftTurn ? l[li] : r[ri], d = leftTurn ? r[ri] : l[li];
                strikes.Add(Strike(a, d));
                meet = d.Hp <= 0;
                if (meet && leftTurn) ri++;
                else if (meet) li++;
                leftTurn = !leftTurn;
            }
            fight["battleProgressList"] = strikes;
            leftWon = ri == r.Count;
            return fight;
        }

        static JsonObject Fighter(Player p, int rank, bool won)
        {
            List<int> souls = p.Arena.Souls.Where(s => p.Arena.Equipped.Contains(s.Id)).Select(s => s.TableId).ToList();
            return new JsonObject
            {
                ["playerName"] = p.NickName, ["playerLevel"] = p.Level, ["vipLevel"] = p.Vip, ["currentRank"] = rank,
                ["zhanhunIds"] = souls.Count == 0 ? "0" : string.Join("_", souls), ["win"] = won ? 1 : 0,
            };
        }

        // battleDemo: the player (playerId1) challenges playerId2 of the same arena: a try and the cooldown are spent,
        // the winner's streak grows, and gold and exploit are won (more for a win). 151: settlement hour, 150: no line-up.
        [Module("battleDemo")]
        JsonObject Challenge(Player p, Request r)
        {
            DateTime now = Settle();
            if (now.Hour == 21 && now.Minute < 30) return Result("151");
            Player o = Tier(p) == 0 ? null : Ranked(p.Area, Tier(p)).FirstOrDefault(x => x.Id == r.Int("playerId2") && x != p);
            if (o == null || p.Arena.LineUp.Count == 0 || LeftTries(p) <= 0) return Result("0");
            if (o.Arena.LineUp.Count == 0) return Result("150");
            if (p.Arena.CoolUntil > now) return Result("99");
            int mine = p.Arena.Rank, his = o.Arena.Rank;
            JsonObject fight = Battle(p, o, out bool won);
            fight["leftFighter"] = Fighter(p, mine, won);
            fight["rightFighter"] = Fighter(o, his, !won);
            if (won && his < mine) { p.Arena.Rank = his; o.Arena.Rank = mine; }
            p.Arena.Fought++;
            Add(p, Daily("pk"));
            p.Arena.CoolUntil = now.AddSeconds(CooldownSeconds);
            p.Arena.WinStreak = won ? p.Arena.WinStreak + 1 : 0;
            Func<int, int, int> change = (before, after) => after < before ? 1 : after == before ? 2 : 3;
            fights.Add(new Fight
            {
                Id = fights.Count + 1, Left = p, Right = o, LeftWon = won, LeftRank = p.Arena.Rank, RightRank = o.Arena.Rank,
                LeftChange = change(mine, p.Arena.Rank), RightChange = change(his, o.Arena.Rank), Replay = (JsonObject)fight.DeepClone(),
            });
            int gold = won ? 1000 : 300, exploit = won ? 20 : 5;
            p.Gold += gold;
            p.Exploit += exploit;
            fight["gold"] = gold;
            fight["exploit"] = exploit;
            fight["exp"] = 0;
            fight["player"] = p.Json();
            fight["addList"] = new JsonArray();
            fight["gainProp"] = new JsonArray();
            return Ok(fight);
        }
    }
}
