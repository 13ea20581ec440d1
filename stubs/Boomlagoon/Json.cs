// Stand-in for Boomlagoon JSON (the project's fork, which spells JsonObject so and adds GetLong).
// Parsing and writing hand on to System.Text.Json. A missing key reads as false, "", 0, NaN or null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JsonObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        public JSONValue(string str) { Set(JSONValueType.String, str: str); }
        public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
        public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
        public JSONValue(JsonObject obj) { Set(JSONValueType.Object, obj: obj); }
        public JSONValue(JSONArray array) { Set(JSONValueType.Array, array: array); }

        void Set(JSONValueType type, string str = null, JsonObject obj = null, JSONArray array = null)
        {
            Type = str == null && obj == null && array == null ? JSONValueType.Null : type;
            Str = str;
            Obj = obj;
            Array = array;
        }

        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue(number); }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
        public static implicit operator JSONValue(JsonObject obj) { return new JSONValue(obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

        internal static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(e.GetString());
                case JsonValueKind.Number: return new JSONValue(e.GetDouble());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                case JsonValueKind.Object: return new JSONValue(JsonObject.From(e));
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in e.EnumerateArray()) array.Add(From(item));
                    return new JSONValue(array);
                default: return new JSONValue((JsonObject)null);
            }
        }

        internal void Write(Utf8JsonWriter w)
        {
            switch (Type)
            {
                case JSONValueType.String: w.WriteStringValue(Str); break;
                case JSONValueType.Number: w.WriteNumberValue(Number); break;
                case JSONValueType.Boolean: w.WriteBooleanValue(Boolean); break;
                case JSONValueType.Object: Obj.Write(w); break;
                case JSONValueType.Array:
                    w.WriteStartArray();
                    foreach (var item in Array) item.Write(w);
                    w.WriteEndArray();
                    break;
                default: w.WriteNullValue(); break;
            }
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        readonly List<JSONValue> values = new List<JSONValue>();

        public void Add(JSONValue value) { values.Add(value); }
        public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JsonObject
    {
        readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

        public void Add(string key, JSONValue value)
        {
            values.RemoveAll(pair => pair.Key == key);
            values.Add(new KeyValuePair<string, JSONValue>(key, value));
        }

        JSONValue Get(string key, JSONValueType type)
        {
            var value = values.FirstOrDefault(pair => pair.Key == key).Value;
            return value != null && value.Type == type ? value : null;
        }

        public bool GetBoolean(string key) { var v = Get(key, JSONValueType.Boolean); return v != null && v.Boolean; }
        public string GetString(string key) { var v = Get(key, JSONValueType.String); return v == null ? string.Empty : v.Str; }
        public double GetNumber(string key) { var v = Get(key, JSONValueType.Number); return v == null ? double.NaN : v.Number; }
        public long GetLong(string key) { var v = Get(key, JSONValueType.Number); return v == null ? 0 : (long)v.Number; }
        public JSONArray GetArray(string key) { var v = Get(key, JSONValueType.Array); return v == null ? null : v.Array; }
        public JsonObject GetObject(string key) { var v = Get(key, JSONValueType.Object); return v == null ? null : v.Obj; }

        /// <summary>Returns null, after logging, for text that is not a JSON object.</summary>
        public static JsonObject Parse(string jsonString)
        {
            try
            {
                using (var document = JsonDocument.Parse(jsonString))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Object) return From(document.RootElement);
                }
                UnityEngine.Debug.LogError("JSON parse error: not an object");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("JSON parse error: " + e.Message);
            }
            return null;
        }

        internal static JsonObject From(JsonElement e)
        {
            var result = new JsonObject();
            foreach (var property in e.EnumerateObject()) result.Add(property.Name, JSONValue.From(property.Value));
            return result;
        }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var pair in values)
            {
                w.WritePropertyName(pair.Key);
                pair.Value.Write(w);
            }
            w.WriteEndObject();
        }

        public override string ToString()
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
