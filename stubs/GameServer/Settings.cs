// The stand-in server's answers to the player's settings.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // autoBuy: value 1 buys a missing item with diamonds without asking, 0 asks first.
        [Module("autoBuy")]
        JsonObject AutoBuy(Player p, Request r)
        {
            p.IsAutoBuy = r.Get("value") == "1" ? "1" : "0";
            return Ok();
        }

        // modifyPassword: the player's own account, when the old password matches, takes the new one.
        [Module("modifyPassword")]
        JsonObject ModifyPassword(Player p, Request r)
        {
            string name = r.Get("username");
            if (name != p.Username || !accounts.TryGetValue(name, out string old) || old != r.Get("oldPassword")) return Result("0");
            accounts[name] = r.Get("newPassword");
            return Ok();
        }

        /// <summary>Every feedback text the players sent, in order.</summary>
        public readonly List<string> Feedback = new List<string>();

        // feedBack: the player's text is kept for the game's staff.
        [Module("feedBack")]
        JsonObject FeedBack(Player p, Request r)
        {
            Feedback.Add(r.Get("content"));
            return Ok();
        }
    }
}
