using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brarovo.CashServer.Services.BraratroCard51.Helpers
{
    public static partial class JsonHelper
    {
        public partial class DictionaryConverter
        {
            /// <summary>
            /// Reads a JSON object whose property names are ids and whose values are ids or null
            /// (an order item id per combo group); JSON null gives null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }

                var result = new Dictionary<Guid, Guid?>();
                foreach (var property in JObject.Load(reader).Properties())
                {
                    result[Guid.Parse(property.Name)] = property.Value.Type == JTokenType.Null
                        ? null
                        : Guid.Parse(property.Value.Value<string>());
                }

                return result;
            }
        }
    }
}
