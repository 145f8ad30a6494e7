// Stand-in for the Unity player's platform services: Application, PlayerPrefs (in memory),
// Time on the simulated clock, Input that the host sets, Screen, Debug (prints),
// SystemInfo, physics queries, cameras, colliders, audio and the Android bridge (a device
// stand-in that records each call and returns defaults).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        internal static bool isQuit;
        /// <summary>Set by the host: the game's writable folder.</summary>
        public static string persistentDataPath = System.IO.Path.GetTempPath();
        /// <summary>Set by the host: the folder that holds StreamingAssets.</summary>
        public static string dataPath = "";
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>
        /// This stub always reports Android, whatever machine the host runs on, while Unity reports
        /// the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>Every URL the game asked the device to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool IsQuitting { get { return isQuit; } }
        public static void Quit() { isQuit = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int def) { return prefs.TryGetValue(key, out object v) && v is int i ? i : def; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { return prefs.TryGetValue(key, out object v) && v is string s ? s : def; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = 0; deltaTime = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { None, Escape, Home, Menu, Return, Space, Backspace, A }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Input that the host sets for the next frame (a key, a press at a point).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool buttonDown, buttonUp, buttonHeld;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
        public static bool GetMouseButton(int button) { return button == 0 && buttonHeld; }
        public static int touchCount { get { return buttonHeld ? 1 : 0; } }
        public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }

        /// <summary>Host: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        /// <summary>Host: a tap at that screen point during the next frame.</summary>
        public static void Tap(Vector3 position) { mousePosition = position; buttonDown = buttonUp = buttonHeld = true; }
        internal static void EndFrame() { keysDown.Clear(); buttonDown = buttonUp = buttonHeld = false; }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "device-0001";
    }

    public static class Debug
    {
        /// <summary>When false, Log and LogWarning print nothing (errors always print).</summary>
        public static bool Verbose = true;
        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point;
    }

    /// <summary>Physics queries: a ray hits the topmost active collider whose box holds the point.</summary>
    public static class Physics
    {
        /// <summary>
        /// This overload ignores distance, and it checks the layer mask only after the topmost
        /// collider is chosen, so a masked-out collider hides the ones under it. Unity stops at
        /// maxDistance and skips masked layers while it searches.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            return Raycast(ray, out hit) && (layerMask & (1 << hit.collider.gameObject.layer)) != 0;
        }

        /// <summary>
        /// The ray's direction is ignored here. Only the origin's x and y are tested against each
        /// active object's first enabled BoxCollider, and the last object listed wins. Unity casts
        /// along the ray in 3D and returns the nearest hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { point = ray.origin };
            Vector2 p = ray.origin;
            foreach (GameObject go in Engine.AllObjects().Reverse())
            {
                if (!go.activeInHierarchy) continue;
                BoxCollider box = go.components.OfType<BoxCollider>().FirstOrDefault(b => b.enabled && !b.destroyed);
                if (box == null) continue;
                Vector3 c = go.transform.position + box.center;
                Vector3 s = Vector3.Scale(box.size, go.transform.lossyScale) / 2;
                if (Mathf.Abs(p.x - c.x) <= s.x && Mathf.Abs(p.y - c.y) <= s.y) { hit.collider = box; return true; }
            }
            return false;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>
        /// A name that is not in the table gives 8 in this stub, unlike Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string name) { int i = Array.IndexOf(names, name); return i < 0 ? 8 : i; }
        public static implicit operator int(LayerMask m) { return m.value; }
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        /// <summary>An orthographic UI camera of size 1 at the origin: the screen's height is two world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * (2f / Screen.height); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public class Collider : Component { public bool enabled = true; }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal Vector3 Center(Vector2 offset) { return transform.position + Vector3.Scale(offset, transform.lossyScale); }
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one; public Vector2 center;
        internal override Vector2 Half { get { return new Vector2(size.x * Scale.x, size.y * Scale.y) / 2; } }
    }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    /// <summary>2D triggers: each physics step, colliders that start or stop overlapping get OnTriggerEnter2D / OnTriggerExit2D.</summary>
    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Here any two enabled 2D colliders that overlap get the trigger messages, with no
        /// isTrigger flag or Rigidbody2D needed, which Unity requires.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> all = Engine.AllComponents(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).OrderBy(c => c.GetInstanceID()).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (Overlap(all[i], all[j])) now.Add((all[i], all[j]));
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p))) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p))) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            touching = now;
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to && other) to.gameObject.SendMessage(message, other);
        }

        // Circles and boxes (axis-aligned) in world space.
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && !(b is CircleCollider2D)) return Overlap(b, a);
            BoxCollider2D box = a as BoxCollider2D;
            Vector3 ca = a.Center(box == null ? Vector2.zero : box.center);
            Vector3 cb = b.Center(b is BoxCollider2D bb ? bb.center : Vector2.zero);
            Vector2 d = new Vector2(Mathf.Abs(ca.x - cb.x), Mathf.Abs(ca.y - cb.y)), ha = a.Half, hb = b.Half;
            if (b is CircleCollider2D circle)
            {
                float r = circle.radius * Mathf.Max(b.Scale.x, b.Scale.y);
                if (box == null) return d.magnitude < r + ((CircleCollider2D)a).radius * Mathf.Max(a.Scale.x, a.Scale.y);
                return new Vector2(Mathf.Max(d.x - ha.x, 0), Mathf.Max(d.y - ha.y, 0)).magnitude < r;
            }
            return d.x < ha.x + hb.x && d.y < ha.y + hb.y;
        }
    }
    public class Rigidbody : Component { }
    public class Light : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In this stub a source stays playing until Stop, even when its clip does not loop, and
        /// PlayOneShot plays nothing. In Unity isPlaying turns false when a clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class Animation : Behaviour
    {
        public bool Play() { return true; }
        public bool Play(string name) { return true; }
        /// <summary>
        /// Play always reports success and isPlaying is always false, because no animation ever
        /// runs in this stub.
        /// </summary>
        public bool isPlaying { get { return false; } }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve evaluated by straight lines between its keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        /// <summary>
        /// A curve with no keys returns t here, unlike Unity, which returns 0. Unity also uses the
        /// keys' tangents between keys, not straight lines.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return t;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>The Android bridge: a device stand-in that records each call and returns defaults.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string method, params object[] args) { Calls.Add(className + "." + method + "(" + string.Join(",", args) + ")"); }
        public T Call<T>(string method, params object[] args) { Call(method, args); return default(T); }
        public T GetStatic<T>(string field)
        {
            Calls.Add(className + "." + field);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + field) : default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class GUI { public static Color color = Color.white; }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
    }
}
