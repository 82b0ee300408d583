using Newtonsoft.Json;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Objects to JSON text and back through Newtonsoft.Json with its default settings (those the
    /// mobile card contracts' own ToJson uses; 005 BraratroCard51MobileService sends its answers so).
    /// </summary>
    public static class JsonExtensions
    {
        public static string ToJson(this object value) => JsonConvert.SerializeObject(value);

        public static T FromJson<T>(this string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
