// A small replacement for LitJson (JsonData, JsonMapper): the members the game calls, with
// parsing and writing handed to System.Text.Json. Numbers read as int when they fit, then
// long, then double, as the game's (int)/(long) casts expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData : IEnumerable
    {
        JsonType type;
        object value;
        Dictionary<string, JsonData> obj;
        List<string> order;
        List<JsonData> arr;

        public JsonData() { }
        public JsonData(int v) { type = JsonType.Int; value = v; }
        public JsonData(long v) { type = JsonType.Long; value = v; }
        public JsonData(double v) { type = JsonType.Double; value = v; }
        public JsonData(bool v) { type = JsonType.Boolean; value = v; }
        public JsonData(string v) { type = JsonType.String; value = v; }

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }

        public void SetJsonType(JsonType t)
        {
            type = t;
            if (t == JsonType.Object) { obj = new Dictionary<string, JsonData>(); order = new List<string>(); }
            if (t == JsonType.Array) arr = new List<JsonData>();
        }

        /// <summary>
        /// Gives 0 for a value that is neither an array nor an object, where LitJson throws
        /// InvalidOperationException.
        /// </summary>
        public int Count { get { return IsArray ? arr.Count : IsObject ? obj.Count : 0; } }
        public ICollection<string> Keys { get { Need(JsonType.Object); return order; } }

        public JsonData this[string key]
        {
            get
            {
                Need(JsonType.Object);
                if (!obj.TryGetValue(key, out JsonData d)) throw new KeyNotFoundException("The given key '" + key + "' was not present in the dictionary.");
                return d;
            }
            set
            {
                Need(JsonType.Object);
                if (!obj.ContainsKey(key)) order.Add(key);
                obj[key] = value;
            }
        }

        public JsonData this[int index]
        {
            get { Need(JsonType.Array); return arr[index]; }
            set { Need(JsonType.Array); arr[index] = value; }
        }

        public bool ContainsKey(string key) { return IsObject && obj.ContainsKey(key); }

        public int Add(object v)
        {
            Need(JsonType.Array);
            arr.Add(v as JsonData ?? Wrap(v));
            return arr.Count - 1;
        }

        void Need(JsonType t)
        {
            if (type == JsonType.None) SetJsonType(t);
            if (type != t) throw new InvalidOperationException("Instance of JsonData is not a " + (t == JsonType.Array ? "list" : "dictionary"));
        }

        static JsonData Wrap(object v)
        {
            switch (v)
            {
                case null: return null;
                case int i: return new JsonData(i);
                case long l: return new JsonData(l);
                case double d: return new JsonData(d);
                case float f: return new JsonData((double)f);
                case bool b: return new JsonData(b);
                // A float is stored as a double and any other type as its ToString text, where
                // LitJson's JsonData constructor throws ArgumentException for a type it cannot
                // wrap.
                default: return new JsonData(v.ToString());
            }
        }

        public IEnumerator GetEnumerator()
        {
            if (IsArray) return arr.GetEnumerator();
            if (IsObject) return order.Select(k => new KeyValuePair<string, JsonData>(k, obj[k])).GetEnumerator();
            // A scalar or uninitialized value enumerates as empty here, where LitJson throws
            // InvalidOperationException.
            return Enumerable.Empty<object>().GetEnumerator();
        }

        public static implicit operator JsonData(int v) { return new JsonData(v); }
        public static implicit operator JsonData(long v) { return new JsonData(v); }
        public static implicit operator JsonData(double v) { return new JsonData(v); }
        public static implicit operator JsonData(bool v) { return new JsonData(v); }
        public static implicit operator JsonData(string v) { return new JsonData(v); }

        public static explicit operator int(JsonData d)
        {
            if (d.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)d.value;
        }

        public static explicit operator long(JsonData d)
        {
            if (d.type != JsonType.Long && d.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(d.value);
        }

        public static explicit operator double(JsonData d)
        {
            if (d.type != JsonType.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return (double)d.value;
        }

        public static explicit operator bool(JsonData d)
        {
            if (d.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)d.value;
        }

        public static explicit operator string(JsonData d)
        {
            if (d.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)d.value;
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
                case JsonType.None: return "Uninitialized JsonData";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public string ToJson()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(w);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        void Write(Utf8JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (string k in order) { w.WritePropertyName(k); if (obj[k] == null) w.WriteNullValue(); else obj[k].Write(w); }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (JsonData d in arr) { if (d == null) w.WriteNullValue(); else d.Write(w); }
                    w.WriteEndArray();
                    break;
                case JsonType.String: w.WriteStringValue((string)value); break;
                case JsonType.Int: w.WriteNumberValue((int)value); break;
                case JsonType.Long: w.WriteNumberValue((long)value); break;
                case JsonType.Double: w.WriteNumberValue((double)value); break;
                case JsonType.Boolean: w.WriteBooleanValue((bool)value); break;
                default: w.WriteNullValue(); break;
            }
        }

        internal static JsonData From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData o = new JsonData();
                    o.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JsonData a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (JsonElement x in e.EnumerateArray()) a.arr.Add(From(x));
                    return a;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return new JsonData(i);
                    if (e.TryGetInt64(out long l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                default: return null;
            }
        }
    }

    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return JsonData.From(doc.RootElement);
            }
            catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
        }

        public static string ToJson(object o)
        {
            if (o is JsonData d) return d.ToJson();
            // Anything that is not a JsonData goes through System.Text.Json's serializer instead
            // of LitJson's reflection mapper, so its output follows System.Text.Json's rules.
            return JsonSerializer.Serialize(o, new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
