// Stand-in for the MiniJSON helper the web view plug-in ships, read with Newtonsoft.Json: objects become dictionaries, arrays lists, null when not an object.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJsonExtensions
{
    public static Dictionary<string, object> HashtableFromJson(string json)
    {
        try
        {
            return Plain(JToken.Parse(json)) as Dictionary<string, object>;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Plain(JToken t)
    {
        if (t is JObject o)
        {
            return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
        }
        if (t is JArray a)
        {
            return a.Select(Plain).ToList();
        }
        return ((JValue)t).Value;
    }
}
