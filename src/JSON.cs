/*
 * Wraps Newtonsoft.Json with shared settings: output is indented, and DateTime values are
 * converted to UTC when converting either way.
 */
using Newtonsoft.Json;

class JSON
{
    public static JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        Formatting = Formatting.Indented,
        DateTimeZoneHandling = DateTimeZoneHandling.Utc
    };

    public static string ConvertToJson(object value) => JsonConvert.SerializeObject(value, jsonSettings);
    public static T ConvertFromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, jsonSettings);

}
