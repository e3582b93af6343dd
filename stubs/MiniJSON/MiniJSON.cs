// Small replacement for MiniJSON: objects decode as Hashtable, arrays as ArrayList, numbers as double;
// the parsing and writing are handed on to System.Text.Json.
using System.Collections;
using System.Text.Json;

public static class MiniJSON
{
    // null when the text is not JSON
    public static object jsonDecode(string json)
    {
        try
        {
            using (var document = JsonDocument.Parse(json))
                return Decode(document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Decode(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                var table = new Hashtable();
                foreach (var property in element.EnumerateObject())
                    table[property.Name] = Decode(property.Value);
                return table;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (var item in element.EnumerateArray())
                    list.Add(Decode(item));
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return element.GetBoolean();
            default:
                return null;
        }
    }

    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize(json);
    }
}
