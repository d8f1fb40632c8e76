// Working replacement for the SimpleJSON library: the JSON node used by the settings and activation files, backed by Newtonsoft.Json.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        // _token is null while the node is a missing key that has not been written yet
        private JToken _token;
        private readonly JSONNode _parent;
        private readonly string _key;

        private JSONNode(JToken token, JSONNode parent, string key)
        {
            _token = token;
            _parent = parent;
            _key = key;
        }

        public JSONNode this[string key]
        {
            get
            {
                JObject obj = _token as JObject;
                JToken child = null;
                if (obj != null)
                {
                    obj.TryGetValue(key, out child);
                }
                return new JSONNode(child, this, key);
            }
            set
            {
                SetChild(key, value == null || value._token == null ? JValue.CreateNull() : value._token);
            }
        }

        public string Value
        {
            get
            {
                JValue v = _token as JValue;
                if (v == null || v.Value == null)
                {
                    // A JSON null gives an empty string here, whereas SimpleJSON's null node gives
                    // "null"; a missing key or an object also gives an empty string.
                    return "";
                }
                if (v.Type == JTokenType.Boolean)
                {
                    return (bool)v.Value ? "true" : "false";
                }
                return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Only the text true or false, in any case, counts as a bool; SimpleJSON's AsBool
                // also gives true for any other non-empty value, such as "1", which is false here.
                return bool.TryParse(Value, out b) && b;
            }
            set
            {
                Set(new JValue(value));
            }
        }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
            set
            {
                Set(new JValue(value));
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
            set
            {
                Set(new JValue(value));
            }
        }

        public bool HasKey(string key)
        {
            JObject obj = _token as JObject;
            return obj != null && obj.ContainsKey(key);
        }

        public static JSONNode Parse(string text)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            JToken token = JsonConvert.DeserializeObject<JToken>(text, settings);
            return new JSONNode(token ?? JValue.CreateNull(), null, null);
        }

        public override string ToString()
        {
            return _token == null ? "" : _token.ToString(Formatting.None);
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONNode(s == null ? JValue.CreateNull() : new JValue(s), null, null);
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        // Replaces this node's value; a missing key is attached to its parent (and the parent to its own).
        private void Set(JToken token)
        {
            _token = token;
            if (_parent != null)
            {
                _parent.SetChild(_key, token);
            }
        }

        private void SetChild(string key, JToken child)
        {
            if (!(_token is JObject))
            {
                Set(new JObject());
            }
            ((JObject)_token)[key] = child;
        }
    }
}
