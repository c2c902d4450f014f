// Stand-in for SIS's SimpleJSON: JSON nodes that hand on to Newtonsoft.Json. A missing key reads
// as empty and is created when a value is set on it.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SIS.SimpleJSON
{
    public class JSONNode
    {
        internal JToken token;
        readonly JSONNode _lazyParent;
        readonly string _lazyKey;

        internal JSONNode(JToken token) { this.token = token; }

        JSONNode(JSONNode parent, string key) { _lazyParent = parent; _lazyKey = key; }

        internal static JSONNode Wrap(JToken token) => token is JArray a ? new JSONArray(a) : new JSONNode(token);

        JToken Materialize()
        {
            if (token == null)
            {
                token = new JObject();
                ((JObject)_lazyParent.Materialize())[_lazyKey] = token;
            }
            return token;
        }

        public JSONNode this[string key]
        {
            get
            {
                var child = (token as JObject)?[key];
                // A missing key gives a new non-null node whose token is null. In SimpleJSON such
                // a node compares equal to null, but here a null check on it is false.
                return child != null ? Wrap(child) : new JSONNode(this, key);
            }
        }

        public JSONNode this[int index] => Wrap(((JArray)token)[index]);

        public int Count => token is JContainer c ? c.Count : 0;

        public JSONArray AsArray => token is JArray a ? new JSONArray(a) : null;

        public int AsInt
        {
            get => token is JValue v && v.Value != null ? Convert.ToInt32(v.Value) : 0;
            set
            {
                var v = new JValue(value);
                if (token != null && token.Parent != null) token.Replace(v);
                else if (_lazyParent != null) ((JObject)_lazyParent.Materialize())[_lazyKey] = v;
                token = v;
            }
        }

        public void Add(string key, JSONNode item)
        {
            if (token is JArray a) a.Add(item.token);
            else ((JObject)Materialize())[key] = item.token;
        }

        public static implicit operator JSONNode(string s) => new JSONNode(new JValue(s));

        public static implicit operator string(JSONNode node) =>
            node?.token == null ? null : node.token.Type == JTokenType.String ? (string)node.token : node.token.ToString(Formatting.None);

        public override string ToString() => token?.ToString(Formatting.None) ?? "";
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() : base(new JObject()) { }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray() : base(new JArray()) { }

        internal JSONArray(JArray array) : base(array) { }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) => JSONNode.Wrap(JToken.Parse(json));
    }
}
