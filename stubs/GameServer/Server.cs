// Stand-in for the game's servers (a game server is not rebuilt): one HTTP listener on
// 127.0.0.1 that answers the start-up requests (resource list, version files, server list),
// registration, and every operator.do request of the game areas from a small in-memory state
// that the requests change. Every answer is built from the request and that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>One request: its area, module, session and the fields of its query string and form.</summary>
    public class Request
    {
        public string Area, Module, Session;
        public readonly Dictionary<string, string> Args = new Dictionary<string, string>();
        public string Get(string key) { return Args.TryGetValue(key, out string v) ? v : ""; }
        public int Int(string key) { return int.TryParse(Get(key), out int v) ? v : 0; }
    }

    /// <summary>A game area of the server list.</summary>
    public class Area
    {
        public int Id;
        public string Name, Path, Status = "1", Note = "";
    }

    public partial class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;
        readonly object gate = new object();
        readonly string resourceDir;
        readonly Dictionary<string, string> resourceTags = new Dictionary<string, string>();
        readonly List<string> packageVersions = new List<string>();

        public string Url { get; private set; }
        /// <summary>The server's clock: every rule that depends on the date or the hour reads it here.</summary>
        public Func<DateTime> Now = () => DateTime.Now;
        /// <summary>Every operator.do request received, in order.</summary>
        public readonly List<Request> Received = new List<Request>();
        public readonly List<Area> Areas = new List<Area>
        {
            new Area { Id = 1, Name = "Local 1", Path = "s1" },
            new Area { Id = 2, Name = "Local 2", Path = "s2" },
        };

        public Server(string resourceDir)
        {
            this.resourceDir = resourceDir;
            Catalog = new Catalog(resourceDir);
            string version = Path.Combine(resourceDir, "Version.txt");
            if (File.Exists(version))
                foreach (string entry in File.ReadAllText(version).Split(';'))
                {
                    string[] v = entry.Trim().Split('|');
                    if (v.Length == 3) resourceTags[v[0]] = v[1];
                }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>Offers a newer version of a resource file (its Version.txt entry changes).</summary>
        public void Publish(string path)
        {
            resourceTags[path] = resourceTags.TryGetValue(path, out string tag) && int.TryParse(tag, out int n) ? (n + 1).ToString() : "2";
        }

        /// <summary>PackageVersion.txt marks that app version as retired (0) and names where the new one is.</summary>
        public void RetireVersion(string version)
        {
            packageVersions.Add(version + "|0");
            packageVersions.Add("1|" + Url + "download/client.apk");
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                byte[] body;
                try
                {
                    lock (gate) body = Answer(ctx.Request);
                    if (body == null) ctx.Response.StatusCode = 404;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("stand-in server: " + e);
                    ctx.Response.StatusCode = 500;
                    body = Encoding.UTF8.GetBytes(e.Message);
                }
                try
                {
                    if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        byte[] Answer(HttpListenerRequest http)
        {
            string path = http.Url.AbsolutePath;
            if (path.StartsWith("/res/")) return Resource(path.Substring(5));
            Request req = Parse(http);
            if (req == null) return null;
            Received.Add(req);
            JsonObject answer = req.Area == "tongji" ? Root(req) : Game(req);
            return answer == null ? null : Encoding.UTF8.GetBytes(answer.ToJsonString());
        }

        // <area>/<module>/operator.do[;jsessionid=<id>][?query], with the form in the body.
        static Request Parse(HttpListenerRequest http)
        {
            string[] segs = http.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length < 3 || !segs[segs.Length - 1].StartsWith("operator.do")) return null;
            Request req = new Request { Area = segs[0], Module = segs[segs.Length - 2] };
            int sid = segs[segs.Length - 1].IndexOf("jsessionid=", StringComparison.Ordinal);
            if (sid >= 0) req.Session = segs[segs.Length - 1].Substring(sid + 11);
            var query = HttpUtility.ParseQueryString(http.Url.Query);
            foreach (string k in query.AllKeys) if (k != null) req.Args[k] = query[k];
            if (http.HasEntityBody)
            {
                string body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                foreach (string k in form.AllKeys) if (k != null) req.Args[k] = form[k];
            }
            return req;
        }

        byte[] Resource(string path)
        {
            if (path == "PackageVersion.txt") return Encoding.UTF8.GetBytes(string.Concat(packageVersions.Select(v => v + ";\n")));
            if (path == "Version.txt")
                return Encoding.UTF8.GetBytes(string.Concat(resourceTags.Select(r => r.Key + "|" + r.Value + "|" + SizeKb(r.Key) + ";\n")));
            string file = Path.Combine(resourceDir, path);
            return resourceTags.ContainsKey(path) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        int SizeKb(string path)
        {
            string file = Path.Combine(resourceDir, path);
            return File.Exists(file) ? (int)Math.Ceiling(new FileInfo(file).Length / 1024.0) : 0;
        }

        // The central server (tongji): resource list, server list, registration.
        JsonObject Root(Request req)
        {
            switch (req.Module)
            {
                case "requestResource":
                    return Ok(new JsonObject
                    {
                        ["resourceList"] = new JsonArray(
                            new JsonObject { ["type"] = "android", ["url"] = Url + "res/" },
                            new JsonObject { ["type"] = "ios", ["url"] = Url + "res/" }),
                    });
                case "serverInfo":
                    JsonArray list = new JsonArray();
                    foreach (Area a in Areas) list.Add(AreaJson(a));
                    JsonArray last = new JsonArray();
                    foreach (Area a in Areas.Where(a => HasPlayer(a, req.Get("macAddress"), req.Get("username")))) last.Add(a.Id);
                    return Ok(new JsonObject
                    {
                        ["testServer"] = AreaJson(new Area { Id = 0, Name = "test", Path = "test" }, "0"),
                        ["serverList"] = list,
                        ["lastServerIdList"] = last,
                    });
                case "registerUser":
                    return Register(req);
            }
            return null;
        }

        JsonObject AreaJson(Area a, string version = "")
        {
            Uri u = new Uri(Url);
            JsonObject o = new JsonObject
            {
                ["id"] = a.Id, ["servername"] = a.Name, ["server_ip"] = u.Host, ["fyport"] = u.Port.ToString(),
                ["server_info"] = a.Path, ["status"] = a.Status, ["serverarea"] = a.Note,
            };
            if (version.Length > 0) o["version"] = version;
            return o;
        }

        public static JsonObject Ok(JsonObject o = null) { return Result("1", o); }

        public static JsonObject Result(string code, JsonObject o = null)
        {
            JsonObject r = new JsonObject { ["result"] = code };
            if (o != null) foreach (var kv in o.ToList()) { o.Remove(kv.Key); r[kv.Key] = kv.Value; }
            return r;
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }
    }
}
