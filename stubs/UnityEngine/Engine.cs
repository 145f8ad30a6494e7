// Stand-in for the Unity player loop: a frame loop on a simulated clock that calls the
// game's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by
// name, runs FixedUpdate with the 2D triggers, coroutines, Invoke/InvokeRepeating and deferred Destroy, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

        /// <summary>Simulated seconds per frame.</summary>
        public const float Step = 0.02f;
        /// <summary>Every exception that a message or coroutine of the game threw.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Clears the scene and the clock (PlayerPrefs stay, as on a device).</summary>
        public static void Reset()
        {
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); Errors.Clear(); Physics2D.touching.Clear();
            Time.Reset(); Input.Reset(); Application.isQuit = false;
        }

        /// <summary>A scene object that the host builds: its children are those made for it, and a look-up of another finds none.</summary>
        public static void Close(GameObject go) { go.closed = true; }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        public static IEnumerable<GameObject> Roots() { return roots.Where(g => !g.destroyed).ToList(); }

        public static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject r in Roots()) Walk(r.transform, all);
            return all;
        }

        static void Walk(Transform t, List<GameObject> all)
        {
            if (t.destroyed) return;
            all.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Walk(c, all);
        }

        internal static IEnumerable<Component> AllComponents(Type type)
        {
            return AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)).ToList();
        }

        public static void LogError(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Awake once, then OnEnable, when a component first stands active in the scene.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed) return;
            if (!m.awoken)
            {
                m.awoken = true;
                behaviours.Add(m);
                Messages.Call(m, "Awake", null);
            }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Messages.Call(m, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || c.destroyed) continue;
                if (active) Wake(m);
                else if (m.awoken)
                {
                    if (m.enabled) Messages.Call(m, "OnDisable", null);
                    StopCoroutines(m, x => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = name };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogError(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co)
        {
            object y = co.waitFor;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt - 1e-4f;
            if (y is WWW www) return www.isDone;
            if (y is Coroutine other) return other.done;
            // Any other yield, WaitForEndOfFrame and WaitForFixedUpdate among them, resumes on the
            // next frame after Update, where Unity resumes those two at the end of the same frame
            // and after the next FixedUpdate.
            return co.frame < Time.frameCount;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && i.method == method);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m && m.awoken)
            {
                if (m.enabled && m.gameObject.activeInHierarchy) Messages.Call(m, "OnDisable", null);
                Messages.Call(m, "OnDestroy", null);
                StopCoroutines(m, x => true);
                CancelInvoke(m, null);
                behaviours.Remove(m);
            }
            c.destroyed = true;
        }

        static bool Live(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

        /// <summary>Runs one frame: Start, FixedUpdate and 2D triggers (unless paused), Update, coroutines, invokes, LateUpdate, then the destroys due.</summary>
        public static void Frame()
        {
            WWW.WaitPending();
            Flush();                                      // what a touch between frames destroyed goes at that frame's end
            Time.Advance(Step);
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.started && Live(m)) { m.started = true; Messages.Call(m, "Start", null); }
            // FixedUpdate and the 2D physics step run once a frame here, where Unity runs them
            // once per fixed timestep, zero or more times a frame.
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour m in behaviours.ToArray())
                    if (m.started && Live(m)) Messages.Call(m, "FixedUpdate", null);
                Physics2D.Step();
            }
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (m.started && Live(m)) Messages.Call(m, "Update", null);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co)) Advance(co);
            }
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-4f) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Messages.Call(i.owner, i.method, null);
            }
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (m.started && Live(m)) Messages.Call(m, "LateUpdate", null);
            Flush();
            Input.EndFrame();
        }

        /// <summary>Destroys the objects whose Destroy is due, as Unity does at the end of a frame.</summary>
        public static void Flush()
        {
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (Time.time < d.Value - 1e-4f) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        /// <summary>Runs frames for that many simulated seconds, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Step - 1e-3f);
            for (int i = 0; i < frames && !Application.isQuit; i++) Frame();
        }
    }

    /// <summary>Calls a message by name on a script, public or private, as Unity does.</summary>
    public static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        public static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
                m = all.FirstOrDefault(x => x.GetParameters().Length == args) ?? all.FirstOrDefault();
            }
            cache[key] = m;
            return m;
        }

        public static bool Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Method(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator e) target.StartCoroutine(e);
            }
            catch (Exception e) { Engine.LogError(e); }
            return true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
