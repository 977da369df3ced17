// Stand-in for the JsonFx JSON library (JsonFx.Json): JsonReader and JsonWriter over Newtonsoft.Json.
// Numbers inside object slots come back as JsonFx gives them: Int32 when they fit, else Int64, and
// Double for fractions; [NonSerialized] fields are skipped.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new ObjectSlotConverter() } };

        public static T Deserialize<T>(string value)
        {
            return value == null ? default(T) : JsonConvert.DeserializeObject<T>(value, settings);
        }

        class ObjectSlotConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(object); }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Integer:
                        long n = Convert.ToInt64(reader.Value);
                        return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
                    case JsonToken.Float:
                        return Convert.ToDouble(reader.Value);
                    case JsonToken.StartArray:
                        var list = new List<object>();
                        while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                            list.Add(ReadJson(reader, objectType, null, serializer));
                        return list;
                    case JsonToken.StartObject:
                        var map = new Dictionary<string, object>();
                        while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                        {
                            string key = (string)reader.Value;
                            reader.Read();
                            map[key] = ReadJson(reader, objectType, null, serializer);
                        }
                        return map;
                    default:
                        return reader.Value;
                }
            }
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
