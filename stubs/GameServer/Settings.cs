// The stand-in server's answers to the player's settings.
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
    }
}
