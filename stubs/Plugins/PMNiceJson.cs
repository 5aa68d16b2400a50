// Stands in for the PMNiceJson plug-in (PMNiceJson.JsonNode), written over System.Text.Json:
// parse a JSON text, test and read keys and indexes, pretty-print, convert to int.
using System;
using System.Text.Json;

namespace PMNiceJson
{
    public class JsonNode
    {
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };

        // ValueKind Undefined stands for the empty node (parsed from empty text).
        readonly JsonElement _value;

        JsonNode(JsonElement value)
        {
            _value = value;
        }

        /// <summary>Empty or whitespace text gives an empty node; invalid text throws JsonException.</summary>
        public static JsonNode ParseJsonString(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JsonNode(default(JsonElement));
            }
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return new JsonNode(document.RootElement.Clone());
            }
        }

        public bool ContainsKey(string key)
        {
            return _value.ValueKind == JsonValueKind.Object && key != null && _value.TryGetProperty(key, out _);
        }

        /// <summary>A missing key (or a node that is not an object) throws ArgumentOutOfRangeException.</summary>
        public JsonNode this[string key]
        {
            get
            {
                if (ContainsKey(key))
                {
                    return new JsonNode(_value.GetProperty(key));
                }
                throw new ArgumentOutOfRangeException(nameof(key), key, "The JSON node has no key '" + key + "'.");
            }
        }

        /// <summary>An index out of range (or a node that is not an array) throws ArgumentOutOfRangeException.</summary>
        public JsonNode this[int index]
        {
            get
            {
                if (_value.ValueKind == JsonValueKind.Array && index >= 0 && index < _value.GetArrayLength())
                {
                    return new JsonNode(_value[index]);
                }
                throw new ArgumentOutOfRangeException(nameof(index), index, "The JSON node has no element " + index + ".");
            }
        }

        public string ToJsonPrettyPrintString()
        {
            return _value.ValueKind == JsonValueKind.Undefined ? string.Empty : JsonSerializer.Serialize(_value, Indented);
        }

        public static implicit operator int(JsonNode node)
        {
            if (node != null && node._value.ValueKind == JsonValueKind.Number && node._value.TryGetInt32(out int number))
            {
                return number;
            }
            throw new InvalidCastException("The JSON node is not an int: " + (node == null ? "null" : node.ToJsonPrettyPrintString()));
        }
    }
}
