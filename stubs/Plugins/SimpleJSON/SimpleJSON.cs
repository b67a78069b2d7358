// Stand-in for SimpleJSON (a small JSON reader for Unity), written from the calls src/ makes; parsing is done by System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        // Returns null for empty text; throws JsonException for text that is not JSON.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (var doc = JsonDocument.Parse(aJSON, Options)) return new JSONNode(doc.RootElement.Clone());
        }
    }

    // A node of the parsed tree. Looking up a missing key or index gives an empty node: Count 0, Value "", and null as a string.
    public class JSONNode
    {
        readonly JsonElement _element;
        readonly bool _exists;

        internal JSONNode(JsonElement element) { _element = element; _exists = true; }
        JSONNode() { }

        static readonly JSONNode Missing = new JSONNode();

        public JSONNode this[string aKey]
        {
            get
            {
                if (_exists && aKey != null && _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(aKey, out var v)) return new JSONNode(v);
                return Missing;
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (_exists && _element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < _element.GetArrayLength()) return new JSONNode(_element[aIndex]);
                if (_exists && _element.ValueKind == JsonValueKind.Object && aIndex >= 0)
                {
                    int i = 0;
                    foreach (var p in _element.EnumerateObject()) if (i++ == aIndex) return new JSONNode(p.Value);
                }
                return Missing;
            }
        }

        public int Count
        {
            get
            {
                if (!_exists) return 0;
                if (_element.ValueKind == JsonValueKind.Array) return _element.GetArrayLength();
                if (_element.ValueKind == JsonValueKind.Object) { int n = 0; foreach (var p in _element.EnumerateObject()) n++; return n; }
                return 0;
            }
        }

        public string Value
        {
            get
            {
                if (!_exists) return "";
                switch (_element.ValueKind)
                {
                    case JsonValueKind.String: return _element.GetString();
                    // A number keeps its source text, so 1.50 stays "1.50", while SimpleJSON holds
                    // numbers as double and would give "1.5".
                    case JsonValueKind.Number: return _element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    case JsonValueKind.Null: return "null";
                    default: return "";
                }
            }
        }

        public static implicit operator string(JSONNode d)
        {
            if (d is null || !d._exists || d._element.ValueKind == JsonValueKind.Null) return null;
            return d.Value;
        }

        /// <summary>
        /// This gives the node's text as written, whitespace included, while SimpleJSON writes the
        /// node out again from its parsed values.
        /// </summary>
        public override string ToString() => _exists ? _element.GetRawText() : "";
    }
}
