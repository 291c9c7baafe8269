// Stand-in for the SimpleJSON library: a small JSON parser whose nodes are read with indexers,
// Value, AsInt and AsFloat. A missing key or a JSON null reads as a node that compares equal to
// null and gives 0 and "".
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public class JSONNode
    {
        private enum Kind { Null, String, Number, Bool, Object, Array }

        private readonly Kind kind;
        private readonly string value = "";
        // Object members in document order (array items have a null key).
        private readonly List<KeyValuePair<string, JSONNode>> children = new List<KeyValuePair<string, JSONNode>>();

        private JSONNode(Kind kind, string value = "")
        {
            this.kind = kind;
            this.value = value;
        }

        private bool IsNull { get { return kind == Kind.Null; } }

        /// <summary>The member named aKey, or a null node when there is none.</summary>
        public JSONNode this[string aKey]
        {
            get
            {
                if (kind == Kind.Object)
                    foreach (KeyValuePair<string, JSONNode> pair in children)
                        if (pair.Key == aKey)
                            return pair.Value;
                return new JSONNode(Kind.Null);
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> pair in children)
                    if (pair.Key != null)
                        yield return pair.Key;
            }
        }

        /// <summary>The object's members as key/value pairs.</summary>
        public IEnumerable<KeyValuePair<string, JSONNode>> AllChilds
        {
            get { return children; }
        }

        /// <summary>The values of an object's members or an array's items.</summary>
        public IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> pair in children)
                    yield return pair.Value;
            }
        }

        /// <summary>The text of a string, number or boolean; "" for null, objects and arrays.</summary>
        public string Value
        {
            get { return value; }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            JSONNode bNode = b as JSONNode;
            bool bNull = b == null || (!ReferenceEquals(bNode, null) && bNode.IsNull);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return IsNull ? 0 : base.GetHashCode();
        }

        /// <summary>Parses JSON text; throws FormatException when it is not JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos != aJSON.Length)
                throw Error(aJSON, pos);
            return node;
        }

        private static System.FormatException Error(string s, int pos)
        {
            return new System.FormatException("JSON parse error at " + pos + " in: " + s);
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        private static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
                throw Error(s, pos);
            pos++;
        }

        private static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw Error(s, pos);
            char c = s[pos];
            if (c == '{')
            {
                JSONNode obj = new JSONNode(Kind.Object);
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"')
                        throw Error(s, pos);
                    string key = ParseString(s, ref pos);
                    Expect(s, ref pos, ':');
                    JSONNode member = ParseValue(s, ref pos);
                    obj.children.RemoveAll(p => p.Key == key); // a repeated key keeps the last value
                    obj.children.Add(new KeyValuePair<string, JSONNode>(key, member));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONNode arr = new JSONNode(Kind.Array);
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.children.Add(new KeyValuePair<string, JSONNode>(null, ParseValue(s, ref pos)));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONNode(Kind.String, ParseString(s, ref pos));
            if (Word(s, ref pos, "true"))
                return new JSONNode(Kind.Bool, "true");
            if (Word(s, ref pos, "false"))
                return new JSONNode(Kind.Bool, "false");
            if (Word(s, ref pos, "null"))
                return new JSONNode(Kind.Null);
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
                pos++;
            double number;
            string text = s.Substring(start, pos - start);
            if (text.Length == 0 || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw Error(s, start);
            return new JSONNode(Kind.Number, text);
        }

        private static bool Word(string s, ref int pos, string word)
        {
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
                return false;
            pos += word.Length;
            return true;
        }

        // pos is at the opening quote; returns the unescaped text and leaves pos after the closing quote.
        private static string ParseString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= s.Length)
                    throw Error(s, pos);
                char c = s[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= s.Length)
                    throw Error(s, pos);
                char e = s[pos++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (pos + 4 > s.Length)
                            throw Error(s, pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break; // \" \\ \/
                }
            }
        }
    }
}
