// Stand-in for SimpleJSON's JSONNode (the part of SimpleJSON.cs missing from src), over System.Text.Json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonNode node;

        private JSONNode(JsonNode node)
        {
            this.node = node;
        }

        // Empty text or the JSON literal null gives null; malformed JSON throws.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            JsonNode parsed = JsonNode.Parse(aJSON);
            return parsed == null ? null : new JSONNode(parsed);
        }

        // A missing key gives an empty node (AsInt 0), like SimpleJSON's lazy creator.
        public JSONNode this[string aKey]
        {
            get
            {
                JsonNode child = null;
                if (node is JsonObject obj)
                {
                    obj.TryGetPropertyValue(aKey, out child);
                }
                return new JSONNode(child);
            }
        }

        // Numbers, and strings holding a number; anything else is 0.
        public int AsInt
        {
            get
            {
                double number = 0;
                if (node is JsonValue value && !value.TryGetValue(out number) && value.TryGetValue(out string text))
                {
                    double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                }
                return (int)number;
            }
        }
    }
}
