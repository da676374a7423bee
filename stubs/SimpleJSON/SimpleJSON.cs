// Stand-in for the third-party SimpleJSON reader, built on Newtonsoft.Json: a missing key or index
// gives an empty node (Value "", numbers 0, false).
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        JSONNode(JToken token)
        {
            this.token = token;
        }

        public static JSONNode Parse(string json) => new JSONNode(JToken.Parse(json));

        public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);

        public JSONNode this[int index] => new JSONNode(token is JArray a && index >= 0 && index < a.Count ? a[index] : null);

        public int Count => token is JContainer c ? c.Count : 0;

        public string Value => token is JValue v ? (v.Type == JTokenType.String ? (string)v : v.ToString(Formatting.None)) : "";

        public int AsInt => (int)Number;

        public float AsFloat => (float)Number;

        /// <summary>
        /// A non-empty string that is neither a bool nor a number, such as "yes", gives false in
        /// this stub; SimpleJSON gives true.
        /// </summary>
        public bool AsBool => bool.TryParse(Value, out bool b) ? b : Number != 0;

        double Number => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
    }
}
