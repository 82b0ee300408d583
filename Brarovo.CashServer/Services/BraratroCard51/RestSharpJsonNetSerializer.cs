/*
 * Supplies cached Json.NET settings that write dates in the Microsoft format and serialize only
 * public properties. Properties marked Obsolete and properties typed DateTimeOffset or
 * DateTimeOffset? are left out.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	public class RestSharpJsonNetSerializer
	{
		private static JsonSerializerSettings jsonSerializerSettings;

		public static JsonSerializerSettings GetSettings()
		{
			// The settings are built on the first call and the same instance is returned
			// afterwards.
			return jsonSerializerSettings ?? (jsonSerializerSettings = new JsonSerializerSettings()
			{
				DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
				ContractResolver = new PosContractsContractResolver()
			});
		}

		private sealed class PosContractsContractResolver : DefaultContractResolver
		{
			protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				// Fields are never included, because only properties are collected.
				return (from pi in objectType.GetProperties()
					where !Attribute.IsDefined(pi, typeof(ObsoleteAttribute))
					where pi.PropertyType != typeof(DateTimeOffset)
					where pi.PropertyType != typeof(DateTimeOffset?)
					select pi).ToList<MemberInfo>();
			}
		}
	}
}
