/*
 * Defines a closed set of four geocode service values as static instances of a class instead of a
 * C# enum, each with a string value and a localization resource id. Parse maps an exact value
 * string back to its shared instance, and VALUES lists all four in declaration order.
 */
namespace Brarovo.Data
{
	using System;
	using Brarovo.Framework.Data;

	using Brarovo.Common.Localization;

	[DataClass("DeliveryGeocodeServiceType")]
	[EnumClass]
	public class DeliveryGeocodeServiceType : LocalizableName<DeliveryGeocodeServiceType>
	{


		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private, so other code cannot create new values; the resource id is the prefix plus the
		/// value, e.g. DELIVERYGEOCODESERVICETYPE_NAME_GOOGLE.
		/// </summary>
		private DeliveryGeocodeServiceType(string __value)
		{

			this.__value = __value;
			this.__nameResId = "DELIVERYGEOCODESERVICETYPE_NAME_" + __value;
		}


		/// <summary>
		/// Matching is exact and case-sensitive, so "google" or null falls to the default branch
		/// and throws ArgumentException.
		/// </summary>
		public static DeliveryGeocodeServiceType Parse(String value)
		{

			switch(value)
			{ 

				case "YANDEX":
				   return YANDEX;

				case "GOOGLE":
				   return GOOGLE;

				case "OPENSTREETMAP":
				   return OPENSTREETMAP;

				case "TWOGIS":
				   return TWOGIS;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}

		}

		public static readonly DeliveryGeocodeServiceType YANDEX = new DeliveryGeocodeServiceType("YANDEX");

		public static readonly DeliveryGeocodeServiceType GOOGLE = new DeliveryGeocodeServiceType("GOOGLE");

		public static readonly DeliveryGeocodeServiceType OPENSTREETMAP = new DeliveryGeocodeServiceType("OPENSTREETMAP");

		public static readonly DeliveryGeocodeServiceType TWOGIS = new DeliveryGeocodeServiceType("TWOGIS");

		/// <summary>
		/// Builds a new array on every read, so changing the returned array does not affect later
		/// calls.
		/// </summary>
		public static DeliveryGeocodeServiceType[] VALUES { get{ return new DeliveryGeocodeServiceType[]{ YANDEX, GOOGLE, OPENSTREETMAP, TWOGIS }; } }

		public string _Value { get{ return __value; } }

		public override string NameResId { get{ return __nameResId; } }


	}
}
