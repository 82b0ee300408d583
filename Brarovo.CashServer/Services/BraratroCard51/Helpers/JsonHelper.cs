/*
 * Reads JSON from a stream with one shared set of serializer settings. Enums are read and written
 * as camel-case strings, and TimeSpans as XML duration strings. Dictionaries of Guid to nullable
 * Guid go through a converter that cannot write, and null values are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Brarovo.CashServer.Services.BraratroCard51.Helpers
{
	public static partial class JsonHelper
	{
		public class TimeSpanConverter : JsonConverter
		{
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				// XmlConvert writes an ISO 8601 duration, for example 90 seconds becomes
				// "PT1M30S", and ReadJson parses the same form back.
				var stringValue = System.Xml.XmlConvert.ToString((TimeSpan)value);
				serializer.Serialize(writer, stringValue);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				// A JSON null gives null, which only a TimeSpan? target can hold.
				return reader.TokenType == JsonToken.Null
					? null
					: System.Xml.XmlConvert.ToTimeSpan(serializer.Deserialize<string>(reader));
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);
			}
		}
		
		public partial class DictionaryConverter : JsonConverter
		{
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
			public override bool CanConvert(Type objectType)
			{
				// Any type that can be assigned to IDictionary<Guid, Guid?> is matched, including
				// its concrete implementations.
				return typeof(IDictionary<Guid, Guid?>).IsAssignableFrom(objectType);
			}
			/// <summary>
			/// With CanWrite false, the serializer writes these dictionaries itself and never calls
			/// WriteJson, so the throw there is never reached.
			/// </summary>
			public override bool CanWrite => false;
		}
		
		
		private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
		{
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
			DateFormatString = "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
			NullValueHandling = NullValueHandling.Ignore,
			Converters = new List<JsonConverter> { new StringEnumConverter { CamelCaseText = true }, new TimeSpanConverter(), 
													new DictionaryConverter() }
		};

		public static T FromJsonStream<T>(this Stream stream)
		{
			// The stream is read as UTF-8 without detecting a byte-order mark, and disposing the
			// reader also closes the stream.
			using var reader = new StreamReader(stream, Encoding.UTF8, false, 8192, false);
			using var jsonReader = new JsonTextReader(reader);
			var serializer = JsonSerializer.Create(SerializerSettings);
			try
			{
				return serializer.Deserialize<T>(jsonReader);
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception);
				// The failure is printed and then rethrown with its stack intact, so callers still
				// see it.
				throw;
			}
		}
	}
}
