/*
 * Converts objects to and from JSON text with DataContractJsonSerializer through an in-memory
 * stream. ToJson throws on a null argument. FromJson logs any failure through PluginContext.Log
 * and returns null, so callers must check its result.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace IxteMex.Api.Delivery.ConnectionCode
{
    public static class JsonHelper
    {
        public static string ToJson<T>(T request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            using (var stream = new MemoryStream())
            {
                // The serializer is built for the declared type T, not for the runtime type of
                // request. Its UTF-8 output is decoded back to a string.
                var ser = new DataContractJsonSerializer(typeof(T));
                ser.WriteObject(stream, request);
                var jsonArray = stream.ToArray();
                return Encoding.UTF8.GetString(jsonArray);
            }
        }

        public static T FromJson<T>(string json) where T : class, new()
        {
            if (json == null)
                throw new ArgumentNullException(nameof(json));

            try
            {
                // The new T() instance only supplies the type for the serializer and is then
                // replaced by the deserialized object. The input string is turned into UTF-16
                // bytes via Encoding.Unicode.
                var result = new T();
                using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
                {
                    result = (T)new DataContractJsonSerializer(result.GetType()).ReadObject(stream);
                }
                return result;
            }
            catch (SerializationException e)
            {
                // A warning that includes the received text is logged for malformed input; other
                // exceptions are logged as errors below.
                PluginContext.Log.Warn($"Can't deserialize entity of type: {typeof(T)}. Received json: {json}. Error message: {e.Message}");
                return null;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"Unexpected error deserializing entity of type {typeof(T)}.", ex);
                return null;
            }
        }
    }
}
