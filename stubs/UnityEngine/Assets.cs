// Stand-in for Unity's assets: Resources.Load reads src/Assets/Resources (a prefab view gives a
// GameObject, a text file a TextAsset, art without a file a blank placeholder), AssetBundle,
// and Instantiate's copy of a hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        /// <summary>
        /// Gives the text encoded as UTF-8, where Unity gives the file's own bytes, so a .bytes
        /// file read here as text may not match them byte for byte.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }
    public class Material : Object { public Texture mainTexture; public Shader shader; public Material(Shader s) { shader = s; } }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new Shader for any name, even one no shader has, where Unity gives null for an
        /// unknown name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>A bundle of a data file's text, or of blank placeholder frames for art.</summary>
    public class AssetBundle : Object
    {
        internal Object[] frames;
        public Object mainAsset { get; internal set; }
        /// <summary>
        /// The name is ignored, so every Load gives the one main asset, where a Unity bundle looks
        /// the name up among its assets.
        /// </summary>
        public Object Load(string name) { return mainAsset; }
        /// <summary>
        /// A main asset of another type gives a blank placeholder, or null for a type Blank does
        /// not make, where Unity gives null.
        /// </summary>
        public Object Load(string name, Type type) { return type.IsInstanceOfType(mainAsset) ? mainAsset : Resources.Blank(type); }
        public Object[] LoadAll() { return frames ?? new[] { mainAsset }; }
        /// <summary>
        /// Gives a single-element array, where Unity gives every asset of that type in the bundle.
        /// </summary>
        public Object[] LoadAll(Type type) { return new[] { Load(name, type) }; }
        /// <summary>
        /// Does nothing in this stub, where Unity frees the bundle and, when passed true, the
        /// objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Resources
    {
        /// <summary>Set by the host: the folder that Resources.Load reads.</summary>
        public static string Root = "";
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string view = Path.Combine(Root, path + ".prefab");
                string text = new[] { ".txt", ".xml", ".bytes", ".json" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                if (File.Exists(view)) asset = Prefabs.LoadView(view, Path.GetFileName(path));
                else if (text != null) asset = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
                loaded[path] = asset;
            }
            // A path with no file gives a fresh blank placeholder when a Texture, Texture2D,
            // Sprite, AudioClip or Shader is asked for, where Unity gives null for any missing
            // path.
            if (asset == null && type != typeof(Object)) asset = Blank(type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Art that has no file: a blank placeholder of the type asked for.</summary>
        internal static Object Blank(Type type)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Shader)) return (Object)Activator.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, where Unity frees assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>
    /// Prefab views and Instantiate. A view is a text file, one object a line, indented two spaces
    /// a level under its parent:
    ///   Name [!] [closed] Script Script.field=value tag=T layer=L onClick|onChange|onFinished|onTrigger=Script.Method
    /// A value is a number, true/false, an enum member, "a string", @path/of/an/object in the
    /// same view, res:Resources/path, or [v1,v2] for an array or list. Script.field.member sets a
    /// member of a serialized class field, Script.field.N.member one of element N of its array.
    /// `closed`: the object has only the children that the view names, so that looking up another
    /// finds none (as the code's checks for one expect).
    /// </summary>
    public static class Prefabs
    {
        static Dictionary<string, Type> types;

        public static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in all)
                        if (typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name)) types[t.Name] = t;
                }
            }
            if (!types.TryGetValue(name, out Type type)) throw new InvalidDataException("no script named " + name);
            return type;
        }

        internal static GameObject LoadView(string file, string rootName)
        {
            GameObject root = null;
            List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
            List<Action> later = new List<Action>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                int depth = (line.Length - line.TrimStart().Length) / 2;
                List<string> tokens = Tokens(line.Trim());
                GameObject go = new GameObject(tokens[0], root == null);
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) stack.RemoveAt(stack.Count - 1);
                if (root == null) root = go;
                else go.transform.SetParent(stack[stack.Count - 1].Value.transform);
                stack.Add(new KeyValuePair<int, GameObject>(depth, go));
                foreach (string token in tokens.Skip(1))
                {
                    GameObject target = go;
                    string tk = token;
                    if (tk == "!") { go.SetActive(false); continue; }
                    if (tk == "closed") { go.closed = true; continue; }
                    int eq = tk.IndexOf('=');
                    if (eq < 0) { if (go.Find(FindType(tk)) == null) go.AddComponent(FindType(tk)); continue; }
                    string key = tk.Substring(0, eq), value = tk.Substring(eq + 1);
                    if (key == "tag") go.tag = value;
                    else if (key == "layer") go.layer = LayerMask.NameToLayer(value);
                    else if (key == "onClick" || key == "onChange" || key == "onFinished" || key == "onTrigger")
                        later.Add(() => Bind(target, key, value));
                    else
                    {
                        int dot = key.IndexOf('.');
                        Type t = FindType(key.Substring(0, dot));
                        Component c = go.Find(t) ?? go.AddComponent(t);
                        later.Add(() => Set(c, key.Substring(dot + 1), value, root));
                    }
                }
            }
            foreach (Action a in later) a();
            return root;
        }

        static List<string> Tokens(string line)
        {
            List<string> tokens = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char ch in line)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == ' ' && !quoted) { if (sb.Length > 0) tokens.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            if (sb.Length > 0) tokens.Add(sb.ToString());
            return tokens;
        }

        // onClick=Script.Method: an EventDelegate on the object's UIEventTrigger if it has one, else its UIButton (UIToggle
        // for onChange, its tween for onFinished, its UIEventTrigger's onClick for onTrigger) whose target is that script
        // on this object or its nearest parent that has it.
        static void Bind(GameObject go, string key, string value)
        {
            int dot = value.LastIndexOf('.');
            Type t = FindType(value.Substring(0, dot));
            Component target = null;
            for (Transform p = go.transform; p != null && target == null; p = p.parent) target = p.gameObject.Find(t);
            if (target == null) throw new InvalidDataException("no " + t.Name + " above " + go.name);
            Type host = FindType(key == "onClick" ? (go.Find(FindType("UIEventTrigger")) != null ? "UIEventTrigger" : "UIButton")
                : key == "onChange" ? "UIToggle" : key == "onTrigger" ? "UIEventTrigger" : "UITweener");
            Component c = go.Find(host) ?? go.AddComponent(host);
            object ed = Activator.CreateInstance(FindEventDelegate(), target, value.Substring(dot + 1));
            IList list = (IList)host.GetField(key == "onTrigger" ? "onClick" : key).GetValue(c);
            list.Add(ed);
        }

        static Type FindEventDelegate()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("EventDelegate")).First(t => t != null);
        }

        static void Set(object target, string path, string value, GameObject root)
        {
            int dot = path.IndexOf('.');
            string member = dot < 0 ? path : path.Substring(0, dot);
            Type type = target.GetType();
            if (target is Array items)
            {
                // field.N.member: element N (Unity serializes it, like a class field, as a blank object, never null).
                int n = int.Parse(member);
                object item = items.GetValue(n) ?? Activator.CreateInstance(type.GetElementType());
                Set(item, path.Substring(dot + 1), value, root);
                items.SetValue(item, n);
                return;
            }
            FieldInfo f = Field(type, member);
            PropertyInfo p = f == null ? type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) : null;
            if (f == null && p == null) throw new InvalidDataException(type.Name + " has no field " + member);
            Type mt = f != null ? f.FieldType : p.PropertyType;
            if (dot >= 0)
            {
                object inner = f != null ? f.GetValue(target) : p.GetValue(target), before = inner;
                if (mt.IsArray)
                {
                    int n = int.Parse(path.Substring(dot + 1).Split('.')[0]);
                    Array grown = Array.CreateInstance(mt.GetElementType(), Math.Max(n + 1, ((Array)inner)?.Length ?? 0));
                    ((Array)inner)?.CopyTo(grown, 0);
                    inner = grown;
                }
                else if (inner == null) inner = Activator.CreateInstance(mt);
                Set(inner, path.Substring(dot + 1), value, root);
                if (mt.IsValueType || inner != before) { if (f != null) f.SetValue(target, inner); else p.SetValue(target, inner); }
                return;
            }
            object v = Parse(mt, value, root);
            if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
        }

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static object Parse(Type type, string value, GameObject root)
        {
            if (value.StartsWith("\"")) value = value.Trim('"').Replace("\\n", "\n");
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] items = value.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (string item in items) list.Add(Parse(et, item.Trim(), root));
                if (!type.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (value.StartsWith("@"))
            {
                Transform t = value == "@" ? root.transform : root.transform.Find(value.Substring(1));
                return Reference(t.gameObject, type);
            }
            if (value.StartsWith("res:")) return Reference(Resources.Load(value.Substring(4)), type);
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                float[] n = value.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Vector3 v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static object Reference(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            return go == null ? null : go.GetComponent(type);
        }

        /// <summary>Instantiate: copies the hierarchy with its serialized fields, references inside it pointing at the copy.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything but a GameObject or Component comes back as the same object, not a copy,
            // where Unity's Instantiate also copies such objects, a Material for one.
            if (source == null) return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.localPosition;
            if (copy.activeInHierarchy) Engine.ActivationChanged(copy, true);
            return original is Component oc ? map[oc] : copy;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.SetActiveSilently(src.activeSelf);
            go.closed = src.closed;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localEulerAngles = src.transform.localEulerAngles;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObjectRef = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children.ToArray()) Copy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
                }
        }

        // Unity's serializer never leaves a field of a serializable class of the game null.
        internal static void InitSerialized(object c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (Serialized(f) && ft.IsClass && !ft.IsArray && !ft.IsGenericType && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft)
                        && ft.GetConstructor(Type.EmptyTypes) != null && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is string || type.IsPrimitive || type.IsEnum) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), arr.GetType().GetElementType(), map), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, item?.GetType(), map));
                return copy;
            }
            if (type.IsValueType) return v;
            Type vt = v.GetType();
            object obj = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
