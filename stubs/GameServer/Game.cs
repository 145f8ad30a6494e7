using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        bool HasPlayer(Area a, string mac, string username) { return false; }
        JsonObject Register(Request req) { return null; }
        JsonObject Game(Request req) { return null; }
    }
}
