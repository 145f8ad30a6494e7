// Stand-in for Unity's WWW and WWWForm: real HTTP GET and POST (System.Net.Http), and reads of
// file:// and the Android jar:file://<dataPath>!/assets/ paths from disk. The frame loop waits
// for every transfer in flight before the next frame, so a request ends when its real transfer does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task task;
        byte[] data;
        bool isArt;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                task = Fetch(url, form);
                pending.Add(this);
            }
            else { ReadFile(url); task = Task.CompletedTask; }
        }

        async Task Fetch(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null ? await client.GetAsync(address)
                    : await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
        }

        void ReadFile(string address)
        {
            string path = LocalPath(address);
            isArt = IsArt(path);
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else if (!isArt || !path.StartsWith(Application.streamingAssetsPath)) error = "Couldn't open file " + path;
        }

        // file:///<path>, or jar:file://<dataPath>!/assets/<path> read from StreamingAssets.
        static string LocalPath(string address)
        {
            int jar = address.IndexOf("!/assets/", StringComparison.Ordinal);
            if (address.StartsWith("jar:") && jar >= 0) return Path.Combine(Application.streamingAssetsPath, address.Substring(jar + 9));
            if (address.StartsWith("file://")) address = address.Substring(7);
            return address.Replace("//", "/");
        }

        // Art bundles (textures, models, effects) are not shipped: each stands in StreamingAssets as a blank placeholder,
        // or as a plain text file naming its frames, one a line, when the game reads them by name or count.
        static bool IsArt(string path)
        {
            return path.Replace('\\', '/').Contains("/ExternalRes/") && !path.Contains("/Document/") && path.EndsWith(".assetbundle");
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || error != null) return null;
                string name = Path.GetFileNameWithoutExtension(url);
                if (!isArt) return new AssetBundle { mainAsset = new TextAsset(text) { name = name }, name = name };
                Object[] frames = (data == null ? name : text).Split('\n').Where(f => f.Trim().Length > 0)
                    .Select(f => (Object)new Texture2D(1, 1) { name = f.Trim() }).ToArray();
                return new AssetBundle { mainAsset = frames[0], frames = frames, name = name };
            }
        }

        public Texture2D texture { get { return new Texture2D(1, 1); } }

        public void Dispose() { }

        /// <summary>Waits for every transfer in flight (the frame loop calls it before each frame).</summary>
        public static void WaitPending()
        {
            WWW[] all = pending.ToArray();
            pending.Clear();
            foreach (WWW w in all) w.task.Wait();
        }
    }
}
