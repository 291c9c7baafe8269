// Stand-in for the SimpleJSON library: JSON parsed by Newtonsoft.Json into nodes read with indexers,
// Value, AsInt and AsFloat. A missing key or a JSON null reads as a node that compares equal to
// null and gives 0 and "".
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// Reads JSON text through Newtonsoft.Json into a tree of nodes that keep every scalar as
    /// invariant-culture text and object members in document order. A missing member or a JSON null
    /// reads as a node that compares equal to null, and AsInt falls back to truncating a decimal,
    /// so "2.7" gives 2.
    /// </summary>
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

        /// <summary>Parses JSON text with Newtonsoft.Json; throws FormatException when it is not JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            // Date parsing is off, so a date-like string stays the exact text it was. Any text
            // after the first value is turned into a FormatException.
            JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
            try
            {
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read())
                    throw new JsonReaderException("Additional text after the JSON value.");
                return From(token);
            }
            catch (JsonReaderException e)
            {
                throw new System.FormatException("JSON parse error in: " + aJSON, e);
            }
        }

        private static JSONNode From(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JSONNode obj = new JSONNode(Kind.Object);
                    foreach (JProperty member in ((JObject)token).Properties())
                        obj.children.Add(new KeyValuePair<string, JSONNode>(member.Name, From(member.Value)));
                    return obj;
                case JTokenType.Array:
                    JSONNode arr = new JSONNode(Kind.Array);
                    foreach (JToken item in token)
                        arr.children.Add(new KeyValuePair<string, JSONNode>(null, From(item)));
                    return arr;
                case JTokenType.Null:
                    return new JSONNode(Kind.Null);
                case JTokenType.Boolean:
                    return new JSONNode(Kind.Bool, (bool)token ? "true" : "false");
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JSONNode(Kind.Number, ((JValue)token).ToString(CultureInfo.InvariantCulture));
                default:
                    return new JSONNode(Kind.String, (string)token);
            }
        }
    }
}
