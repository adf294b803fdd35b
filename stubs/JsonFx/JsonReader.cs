// Stand-in for JsonFx 1.x as bundled with A* Pathfinding (working replacement handing on to Newtonsoft.Json):
// JsonReader.Deserialize<T>. Values typed object come back as plain .NET values like JsonFx gives them:
// string, bool, int/long/double, null, Dictionary<string, object> for objects, object[] for arrays.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pathfinding.Serialization.JsonFx
{
    public static class JsonReader
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new PlainObjectConverter() },
            DateParseHandling = DateParseHandling.None,
        };

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, settings);
        }

        class PlainObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
            public override bool CanWrite { get { return false; } }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return Plain(JToken.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            static object Plain(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object:
                        return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                    case JTokenType.Array:
                        return token.Select(Plain).ToArray();
                    case JTokenType.Integer:
                        long n = token.Value<long>();
                        return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
                    default:
                        return ((JValue)token).Value;
                }
            }
        }
    }
}
