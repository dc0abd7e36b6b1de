// Small replacement for SimpleJSON over System.Text.Json: parsing, index access and enumeration of
// an object's members as Language.cs uses them.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;
        JSONNode(JsonElement element) { this.element = element; }

        public static JSONNode Parse(string json) => new JSONNode(JsonDocument.Parse(json).RootElement.Clone());

        /// <summary>
        /// An index past the end throws here, while SimpleJSON gives null for an object and a
        /// placeholder node for an array.
        /// </summary>
        public JSONNode this[int index] => new JSONNode(element.ValueKind == JsonValueKind.Array
            ? element[index] : element.EnumerateObject().ElementAt(index).Value);

        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (element.ValueKind == JsonValueKind.Object)
                foreach (var p in element.EnumerateObject()) yield return new KeyValuePair<string, JSONNode>(p.Name, new JSONNode(p.Value));
            else if (element.ValueKind == JsonValueKind.Array)
                foreach (var e in element.EnumerateArray()) yield return new KeyValuePair<string, JSONNode>(string.Empty, new JSONNode(e));
        }
    }
}
