// Stand-in for the SimpleJSON library (namespace SimpleJSON_Candy): a JSON tree with string/int indexers,
// the "missing key reads as null, assigning through it creates it" semantics, and JSON text output.
// Parsing hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON_Candy
{
    public static class JSON
    {
        /// <summary>The tree of a JSON text; null for an empty text; a text that is not JSON reads as a string leaf.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true }))
                    return From(doc.RootElement);
            }
            catch (JsonException)
            {
                return new JSONData(aJSON);
            }
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
                    return c;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Null: return new JSONData(null);
                default: return new JSONData(e.GetRawText(), false);   // number, true, false
            }
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] { get => new JSONLazyCreator(this, aKey); set { } }
        public virtual JSONNode this[int aIndex] { get => new JSONLazyCreator(this, null); set { } }
        public virtual string Value => "";
        public virtual int Count => 0;

        public virtual void Add(string aKey, JSONNode aItem) { }
        public void Add(JSONNode aItem) => Add(null, aItem);

        /// <summary>
        /// Text that parses only as a double is truncated here, so "1.9" gives 1. SimpleJSON's
        /// AsInt tries only int.TryParse and gives 0 for it.
        /// </summary>
        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v
            : double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;

        public bool AsBool => bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value);

        internal virtual bool IsNullish => false;

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static implicit operator JSONNode(string s) => new JSONData(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            // Comparing with a string compares the leaf's text here. SimpleJSON compares by
            // reference, apart from a missing-key node, which it counts as equal to null.
            if (b is string s) return a is JSONData && a.Value == s;
            bool aNull = a is null || a.IsNullish;
            bool bNull = b is null || (b is JSONNode n && n.IsNullish);
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        internal static JSONNode OrNull(JSONNode n) => n is null ? new JSONData(null) : n;

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char ch in s)
            {
                switch (ch)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
                        else sb.Append(ch);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    /// <summary>A JSON object; keys keep their order of insertion.</summary>
    public class JSONClass : JSONNode
    {
        public Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get => m_Dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey);
            set => m_Dict[aKey] = OrNull(value);
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Out of range, this stub gives a missing-key node, whereas SimpleJSON's JSONClass
                // returns null.
                if (aIndex < 0 || aIndex >= m_Dict.Count) return new JSONLazyCreator(this, null);
                int i = 0;
                foreach (JSONNode n in m_Dict.Values) if (i++ == aIndex) return n;
                return null;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count) { Add(null, value); return; }
                int i = 0;
                foreach (string k in m_Dict.Keys) if (i++ == aIndex) { m_Dict[k] = OrNull(value); return; }
            }
        }

        public override int Count => m_Dict.Count;

        /// <summary>Adds under the key (replacing); without a key, under a new unique one.</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            m_Dict[aKey ?? Guid.NewGuid().ToString()] = OrNull(aItem);
        }

        public JSONNode Remove(string aKey)
        {
            if (!m_Dict.TryGetValue(aKey, out JSONNode n)) return null;
            m_Dict.Remove(aKey);
            return n;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    /// <summary>A JSON array; assigning through a string key (or out of range) appends.</summary>
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> _list = new List<JSONNode>();

        public override JSONNode this[string aKey]
        {
            get => new JSONLazyCreator(this, null);
            set => Add(aKey, value);
        }

        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < _list.Count ? _list[aIndex] : new JSONLazyCreator(this, null);
            set
            {
                if (aIndex >= 0 && aIndex < _list.Count) _list[aIndex] = OrNull(value);
                else Add(null, value);
            }
        }

        public override int Count => _list.Count;

        public override void Add(string aKey, JSONNode aItem) => _list.Add(OrNull(aItem));

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                _list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    /// <summary>A leaf: a string, or a raw literal (number, true, false), or JSON null (a null value).</summary>
    public class JSONData : JSONNode
    {
        readonly string _data;
        readonly bool _quoted;

        public JSONData(string aData) : this(aData, true) { }
        internal JSONData(string aData, bool quoted) { _data = aData; _quoted = quoted; }

        public override string Value => _data;
        internal override bool IsNullish => _data == null;

        internal override void Write(StringBuilder sb)
        {
            // Numbers and booleans are written unquoted here, while SimpleJSON's JSONData always
            // writes its text in quotes.
            if (_data == null) sb.Append("null");
            else if (_quoted) WriteString(sb, _data);
            else sb.Append(_data);
        }
    }

    /// <summary>What a missing key or index reads as: equal to null, empty, and assigning through it
    /// creates the object (and any missing parents) in the tree.</summary>
    class JSONLazyCreator : JSONNode
    {
        readonly JSONNode _parent;
        readonly string _key;
        JSONNode _made;

        internal JSONLazyCreator(JSONNode parent, string key) { _parent = parent; _key = key; }

        internal override bool IsNullish => true;

        /// <summary>
        /// Assigning through any key or index, or calling Add, makes a JSONClass here. SimpleJSON
        /// makes a JSONArray instead when the assignment uses an int index or Add is called without
        /// a key.
        /// </summary>
        JSONNode Make()
        {
            if (_made is null)
            {
                _made = new JSONClass();
                _parent.Add(_key, _made);
            }
            return _made;
        }

        public override JSONNode this[string aKey]
        {
            get => _made is null ? new JSONLazyCreator(this, aKey) : _made[aKey];
            set => Make()[aKey] = value;
        }

        public override JSONNode this[int aIndex]
        {
            get => _made is null ? new JSONLazyCreator(this, null) : _made[aIndex];
            set => Make()[aIndex] = value;
        }

        public override void Add(string aKey, JSONNode aItem) => Make().Add(aKey, aItem);

        internal override void Write(StringBuilder sb) { }
    }
}
