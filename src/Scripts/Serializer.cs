using Newtonsoft.Json;

// Turns the save data into JSON text and back (Newtonsoft.Json: public fields, enums as numbers).
public static class Serializer
{
    public static string SerializeObject(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    public static T DeserializeObject<T>(string text)
    {
        return JsonConvert.DeserializeObject<T>(text);
    }
}
