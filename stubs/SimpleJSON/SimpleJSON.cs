// Stand-in for SimpleJSON (old Bunny83 version, working replacement): every scalar is kept as its text
// (numbers, true/false and null alike), ToString() quotes scalars, a missing key gives a node equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode : IEnumerable
    {
        /// <summary>
        /// Reading a key or index of a scalar or of the base node gives a node equal to null here,
        /// whose Value reads "", where SimpleJSON's base node returns a real null, on which reading
        /// Value throws. Assigning through any such missing node is dropped, unlike SimpleJSON's
        /// lazy creator, which adds the new object or array to its parent.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONMissing(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONMissing(); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        protected virtual IEnumerable<JSONNode> Children { get { return Enumerable.Empty<JSONNode>(); } }

        public JSONArray AsArray { get { return this as JSONArray; } }

        public int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
        }

        public float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
        }

        // "true"/"false" (any case) as such, a number as non-zero; anything else (including "null") is false.
        public bool AsBool
        {
            get
            {
                bool b;
                double d;
                // Non-boolean text such as "0", "null" or a word gives false here unless it parses
                // as a non-zero number, whereas SimpleJSON's AsBool returns true for any non-empty
                // text that is not "true" or "false".
                if (bool.TryParse(Value, out b)) return b;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString() { return "JSONNode"; }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONMissing) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        string text;
        public JSONData(string text) { this.text = text; }
        public override string Value { get { return text; } set { text = value; } }
        public override string ToString() { return Quote(text ?? ""); }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONMissing(); }
            set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
        }

        public override int Count { get { return items.Count; } }
        protected override IEnumerable<JSONNode> Children { get { return items; } }
        public void Add(JSONNode item) { items.Add(item); }
        public override string ToString() { return "[ " + string.Join(", ", items.Select(i => i.ToString())) + " ]"; }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return fields.TryGetValue(key, out n) ? n : new JSONMissing(); }
            set { if (!fields.ContainsKey(key)) order.Add(key); fields[key] = value; }
        }

        /// <summary>
        /// This indexer has no setter, so assigning an object's field by position falls to the base
        /// setter and is ignored, unlike SimpleJSON's JSONClass, which replaces the value at that
        /// position.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < order.Count ? fields[order[index]] : new JSONMissing(); }
        }

        public override int Count { get { return fields.Count; } }
        protected override IEnumerable<JSONNode> Children { get { return order.Select(k => fields[k]); } }

        public override string ToString()
        {
            return "{" + string.Join(", ", order.Select(k => Quote(k) + ":" + fields[k].ToString())) + "}";
        }
    }

    // What a missing key or index reads as: equal to null, Value "", ToString() "".
    class JSONMissing : JSONNode
    {
        public override string ToString() { return ""; }
    }

    public static class JSON
    {
        // Returns the top-level object or array; text without one gives null. Malformed text throws.
        public static JSONNode Parse(string text)
        {
            int pos = 0;
            Skip(text, ref pos);
            if (pos >= text.Length || (text[pos] != '{' && text[pos] != '[')) return null;
            var node = ParseValue(text, ref pos);
            Skip(text, ref pos);
            if (pos < text.Length) throw Error("unexpected text after the end", pos);
            return node;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            Skip(s, ref pos);
            if (pos >= s.Length) throw Error("unexpected end", pos);
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONClass();
                pos++;
                if (Next(s, ref pos) == '}') { pos++; return obj; }
                while (true)
                {
                    Skip(s, ref pos);
                    string key = s[pos] == '"' ? ParseString(s, ref pos) : ParseBare(s, ref pos);
                    if (Next(s, ref pos) != ':') throw Error("':' expected", pos);
                    pos++;
                    obj[key] = ParseValue(s, ref pos);
                    char d = Next(s, ref pos);
                    pos++;
                    if (d == '}') return obj;
                    if (d != ',') throw Error("',' or '}' expected", pos - 1);
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                if (Next(s, ref pos) == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref pos));
                    char d = Next(s, ref pos);
                    pos++;
                    if (d == ']') return arr;
                    if (d != ',') throw Error("',' or ']' expected", pos - 1);
                }
            }
            return new JSONData(c == '"' ? ParseString(s, ref pos) : ParseBare(s, ref pos));
        }

        static string ParseString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < s.Length && s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length) throw Error("bad \\u escape", pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            if (pos >= s.Length) throw Error("unterminated string", pos);
            pos++;
            return sb.ToString();
        }

        // A number, true, false or null: kept as its text.
        static string ParseBare(string s, ref int pos)
        {
            int start = pos;
            while (pos < s.Length && ",:]}".IndexOf(s[pos]) < 0 && !char.IsWhiteSpace(s[pos])) pos++;
            if (pos == start) throw Error("value expected", pos);
            return s.Substring(start, pos - start);
        }

        static char Next(string s, ref int pos)
        {
            Skip(s, ref pos);
            if (pos >= s.Length) throw Error("unexpected end", pos);
            return s[pos];
        }

        static void Skip(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static Exception Error(string what, int pos) { return new FormatException("JSON Parse: " + what + " at " + pos); }
    }
}
