/*
 * Defines five heat map report values as static instances, each with a string value, a
 * localization resource id and an integer index. Parse maps an exact value string to its instance,
 * and ReportTypeIndex gives the index.
 */
namespace Brarovo.Data
{
	using System;
	using Brarovo.Framework.Data;

	using Brarovo.Common.Localization;

	[DataClass("DeliveryHeatMapReportType")]
	[EnumClass]
	public class DeliveryHeatMapReportType : LocalizableName<DeliveryHeatMapReportType>
	{
		private readonly int reportTypeIndex;

		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private, so other code cannot add values; for example, AVG_CHEQUE gets the resource id
		/// DELIVERYHEATMAPREPORTTYPE_NAME_AVG_CHEQUE.
		/// </summary>
		private DeliveryHeatMapReportType(string __value, int reportTypeIndex)
		{

			this.__value = __value;
			this.__nameResId = "DELIVERYHEATMAPREPORTTYPE_NAME_" + __value;
			this.reportTypeIndex = reportTypeIndex;
		}


		/// <summary>
		/// Matching is case-sensitive, so any string not among the five values, including null,
		/// throws ArgumentException.
		/// </summary>
		public static DeliveryHeatMapReportType Parse(String value)
		{

			switch(value)
			{ 

				case "DELIVERY_AMOUNT":
				   return DELIVERY_AMOUNT;

				case "DELIVERY_SUM":
				   return DELIVERY_SUM;

				case "AVG_CHEQUE":
				   return AVG_CHEQUE;

				case "AVG_DELIVERY_TIME":
				   return AVG_DELIVERY_TIME;

				case "MARKETING_SOURCE_DELIVERY_AMOUNT":
				   return MARKETING_SOURCE_DELIVERY_AMOUNT;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}

		}

		/// <summary>
		/// The indexes run from 0 to 4 in declaration order, which is also each value's position in
		/// the VALUES array; for example, AVG_DELIVERY_TIME has index 3 and sits at VALUES[3].
		/// </summary>
		public static readonly DeliveryHeatMapReportType DELIVERY_AMOUNT = new DeliveryHeatMapReportType("DELIVERY_AMOUNT", 0);

		public static readonly DeliveryHeatMapReportType DELIVERY_SUM = new DeliveryHeatMapReportType("DELIVERY_SUM", 1);

		public static readonly DeliveryHeatMapReportType AVG_CHEQUE = new DeliveryHeatMapReportType("AVG_CHEQUE", 2);

		public static readonly DeliveryHeatMapReportType AVG_DELIVERY_TIME = new DeliveryHeatMapReportType("AVG_DELIVERY_TIME", 3);

		public static readonly DeliveryHeatMapReportType MARKETING_SOURCE_DELIVERY_AMOUNT = new DeliveryHeatMapReportType("MARKETING_SOURCE_DELIVERY_AMOUNT", 4);

		/// <summary>
		/// Returns a fresh array on every read.
		/// </summary>
		public static DeliveryHeatMapReportType[] VALUES { get{ return new DeliveryHeatMapReportType[]{ DELIVERY_AMOUNT, DELIVERY_SUM, AVG_CHEQUE, AVG_DELIVERY_TIME, MARKETING_SOURCE_DELIVERY_AMOUNT }; } }

		public string _Value { get{ return __value; } }

		public override string NameResId { get{ return __nameResId; } }

		public int ReportTypeIndex { get{ return reportTypeIndex; } }

	}
}
