/*
 * Wraps an int so that its fields hold the value XORed with a constant. Implicit conversions let
 * it stand in for a plain int, and its JSON converter writes and reads the bare number. The
 * constructor sets salt, so default(SecuredInt) has masked and salt both 0 and reads as 0.
 */
using System;
using Newtonsoft.Json;

// The save file's guarded int: kept masked in memory, read and written as a plain number.
[Serializable]
[JsonConverter(typeof(SecuredInt.NumberConverter))]
public struct SecuredInt
{
    private const int Key = 0x5A3C96E1;

    private int masked;
    private int salt;

    public SecuredInt(int value)
    {
        salt = Key;
        masked = value ^ Key;
    }

    public static implicit operator int(SecuredInt secured)
    {
        return secured.masked ^ secured.salt;
    }

    public static implicit operator SecuredInt(int value)
    {
        return new SecuredInt(value);
    }

    /// <summary>
    /// ++ and -- decode, add or subtract one, and mask again through the implicit conversion, so
    /// int.MaxValue + 1 wraps to int.MinValue when unchecked.
    /// </summary>
    public static SecuredInt operator ++(SecuredInt secured)
    {
        return (int)secured + 1;
    }

    public static SecuredInt operator --(SecuredInt secured)
    {
        return (int)secured - 1;
    }

    public override string ToString()
    {
        return ((int)this).ToString();
    }

    private class NumberConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(SecuredInt);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((int)(SecuredInt)value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Convert.ToInt32 narrows the reader's long and throws OverflowException beyond int
            // range, and a JSON null reads as 0.
            return (SecuredInt)Convert.ToInt32(reader.Value);
        }
    }
}
