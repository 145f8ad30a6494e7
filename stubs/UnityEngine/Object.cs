// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): only the members the game calls, with Unity's rules that it relies on
// (a destroyed object equals null, messages called by name, prefab instantiation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static Object Instantiate(Object original) { return Prefabs.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Prefabs.Clone(original);
            Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
            // The rotation argument is ignored in this stub; Unity's Instantiate also sets the
            // clone's rotation.
            if (t != null) { t.position = position; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Prefabs.Clone(original); }

        public static Object FindObjectOfType(Type type) { return Engine.AllComponents(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.AllComponents(type).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefabRoot;
        /// <summary>A view marks it closed: its children are only those named, and a look-up of another finds none.</summary>
        internal bool closed;
        internal bool isPrefab { get { return transform.root.gameObject.prefabRoot; } }
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            prefabRoot = prefab;
            components.Add(new Transform { gameObjectRef = this });
            if (!prefab) Engine.AddRoot(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!active || isPrefab || destroyed) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        public bool CompareTag(string t) { return tag == t; }
        public AudioSource audio { get { return (AudioSource)Find(typeof(AudioSource)); } }
        public Collider collider { get { return (Collider)Find(typeof(Collider)); } }

        internal void SetActiveSilently(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Prefabs.InitSerialized(c);
            c.gameObjectRef = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component Find(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

        // A view names only the components that a job needs: a missing one is added blank.
        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            // A missing concrete component is added blank and returned in this stub, unlike Unity,
            // whose GetComponent returns null when the object has none.
            if (c == null && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponentsInChildren<T>().FirstOrDefault();
            // When no object in the tree has one, this ends in GetComponent, which adds a blank
            // component to this object; Unity returns null instead.
            return found != null ? found : GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelf) return;
            foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so a message with no receiver passes silently here,
            // unlike Unity, which logs an error under RequireReceiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !c.destroyed) Messages.Call(m, method, value);
        }

        public void BroadcastMessage(string method, object value = null)
        {
            foreach (GameObject go in GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToArray()) go.SendMessage(method, value);
        }

        // A name without '/' is any active object of that name; a path is followed from a root.
        public static GameObject Find(string path)
        {
            if (!path.Contains("/")) return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == path);
            foreach (GameObject root in Engine.Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (root.name == path) return root;
                Transform t = root.transform.FindExisting(path);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return gameObjectRef.tag == t; }
        public void SendMessage(string method) { gameObjectRef.SendMessage(method); }
        public void SendMessage(string method, object value) { gameObjectRef.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions options) { gameObjectRef.SendMessage(method, value, options); }
        public void BroadcastMessage(string method, object value = null) { gameObjectRef.BroadcastMessage(method, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour m)
                    Messages.Call(m, value ? "OnEnable" : "OnDisable", null);
            }
        }

    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
        internal int frame;
        internal string methodName;
        internal IEnumerator root;
    }

    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Method(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRef;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            // worldPositionStays is ignored: the local position, scale and angles are kept, so the
            // world pose follows the new parent, unlike Unity, which with true adjusts the local
            // values.
            if (ReferenceEquals(p, parentRef)) return;
            bool was = gameObject.activeInHierarchy;
            if (parentRef != null) parentRef.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            gameObject.prefabRoot = false;
            parentRef = p;
            if (p != null) p.children.Add(this);
            else Engine.AddRoot(gameObject);
            bool now = gameObject.activeInHierarchy;
            if (was != now) Engine.ActivationChanged(gameObject, now);
        }

        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = parentRef; t != null; t = t.parentRef) s = Vector3.Scale(s, t.localScale);
                return s;
            }
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            // Parent and local Euler angles are added component by component here, while Unity
            // composes the two rotations as quaternions, so the results differ once rotations
            // combine on more than one axis.
            get { return parentRef == null ? localEulerAngles : parentRef.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentRef == null ? value : value - parentRef.eulerAngles; }
        }

        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

        /// <summary>
        /// Only the parent offset and scale are applied here; Unity's TransformPoint also rotates
        /// the point by the transform's rotation, and the inverse below likewise skips rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(Vector3 d) { localPosition += d; }
        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
        public void Rotate(Vector3 euler) { localEulerAngles += euler; }
        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }
        /// <summary>
        /// The axis times the angle is added to the Euler angles, which matches Unity's rotation
        /// about an axis only for rotations around a single principal axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { localEulerAngles += axis.normalized * angle; }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            eulerAngles = new Vector3(pitch, yaw, 0f);
        }

        // Unity's Find looks up an existing child by a path "a/b/c".
        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        // A child that no view names is made on its first look-up, so that missing layout never stops a job.
        public Transform Find(string path)
        {
            // A missing child is created here unless the object is closed, unlike Unity's
            // Transform.Find, which returns null.
            Transform t = FindExisting(path);
            if (t != null) return t;
            t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindExisting(part);
                if (next == null)
                {
                    if (t.gameObject.closed) return null;
                    GameObject go = new GameObject(part, gameObject.isPrefab);
                    go.layer = gameObject.layer;
                    go.transform.SetParent(t);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }

    }

    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : System.Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : System.Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type is dropped and AddComponent never consults it, so no required component is added,
    /// unlike Unity, which adds it with the component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : System.Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : System.Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : System.Attribute { }
}
