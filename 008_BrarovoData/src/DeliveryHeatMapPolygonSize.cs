/*
 * Defines four polygon size values as static instances, each pairing a string value and a
 * localization resource id with an integer size of 100, 250, 500 or 1000. Parse turns an exact
 * value string into the matching instance, and PolygonSize gives the number for it.
 */
namespace Brarovo.Data
{
	using System;
	using Brarovo.Framework.Data;

	using Brarovo.Common.Localization;

	[DataClass("DeliveryHeatMapPolygonSize")]
	[EnumClass]
	public class DeliveryHeatMapPolygonSize : LocalizableName<DeliveryHeatMapPolygonSize>
	{
		private readonly int polygonSize;

		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private, so other code cannot add values; the resource id is built as the prefix plus
		/// the value string.
		/// </summary>
		private DeliveryHeatMapPolygonSize(string __value, int polygonSize)
		{

			this.__value = __value;
			this.__nameResId = "DELIVERYHEATMAPPOLYGONSIZE_NAME_" + __value;
			this.polygonSize = polygonSize;
		}


		/// <summary>
		/// Unknown, differently cased or null input reaches the default branch and throws
		/// ArgumentException.
		/// </summary>
		public static DeliveryHeatMapPolygonSize Parse(String value)
		{

			switch(value)
			{ 

				case "ONE_HUNDRED":
				   return ONE_HUNDRED;

				case "TWO_HUNDRED_FIFTY":
				   return TWO_HUNDRED_FIFTY;

				case "FIVE_HUNDRED":
				   return FIVE_HUNDRED;

				case "ONE_THOUSAND":
				   return ONE_THOUSAND;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}

		}

		public static readonly DeliveryHeatMapPolygonSize ONE_HUNDRED = new DeliveryHeatMapPolygonSize("ONE_HUNDRED", 100);

		public static readonly DeliveryHeatMapPolygonSize TWO_HUNDRED_FIFTY = new DeliveryHeatMapPolygonSize("TWO_HUNDRED_FIFTY", 250);

		public static readonly DeliveryHeatMapPolygonSize FIVE_HUNDRED = new DeliveryHeatMapPolygonSize("FIVE_HUNDRED", 500);

		public static readonly DeliveryHeatMapPolygonSize ONE_THOUSAND = new DeliveryHeatMapPolygonSize("ONE_THOUSAND", 1000);

		/// <summary>
		/// Returns a new array on each read, ordered from the smallest size to the largest.
		/// </summary>
		public static DeliveryHeatMapPolygonSize[] VALUES { get{ return new DeliveryHeatMapPolygonSize[]{ ONE_HUNDRED, TWO_HUNDRED_FIFTY, FIVE_HUNDRED, ONE_THOUSAND }; } }

		public string _Value { get{ return __value; } }

		public override string NameResId { get{ return __nameResId; } }

		public int PolygonSize { get{ return polygonSize; } }

	}
}
