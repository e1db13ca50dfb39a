// Stand-in for the outside MyJson library the game reads its manifest with: only the members the
// game calls, handing the parsing on to System.Text.Json.
using System.Text.Json;

public class MyJson
{
    public interface IJsonNode
    {
        IJsonNode GetDictItem(string key);
        int AsInt();
    }

    private class JsonNode : IJsonNode
    {
        private readonly JsonElement element;

        public JsonNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>Throws KeyNotFoundException for a missing key.</summary>
        public IJsonNode GetDictItem(string key)
        {
            return new JsonNode(element.GetProperty(key));
        }

        /// <summary>Throws when the value is not a whole number that fits an int.</summary>
        public int AsInt()
        {
            return element.GetInt32();
        }
    }

    /// <summary>Throws JsonException when the text is not JSON.</summary>
    public static IJsonNode Parse(string json)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            return new JsonNode(document.RootElement.Clone());
        }
    }
}
