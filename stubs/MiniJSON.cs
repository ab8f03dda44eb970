// Replacement for MiniJSON (Facebook.MiniJSON), which no registry here serves: the two calls this
// game makes, handed to System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        // Objects come back as Dictionary<string, object>, arrays as List<object>, whole numbers
        // as long and others as double; text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return Read(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return e.TryGetInt64(out whole) ? (object)whole : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
