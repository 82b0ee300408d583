/*
 * Defines a closed set of heat map metrics as an enum-like class of five static instances. Each
 * instance pairs a string value with a ReportTypeIndex and a localization resource key. Parse maps
 * the exact string back to the shared instance, VALUES lists the instances in index order, and
 * NameResId overrides the LocalizableName base.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using System.Data.Linq.Mapping;


namespace Brarovo.Data {
	/// <summary>
	/// Тип метрики тепловой карты доставок.
	/// </summary>
	[DataClass("DeliveryHeatMapReportType")]
	[EnumClass]
	public class DeliveryHeatMapReportType : LocalizableName<DeliveryHeatMapReportType> {

		/// <summary>
		/// Количество доставок
		/// </summary>
		public static readonly DeliveryHeatMapReportType DELIVERY_AMOUNT = new DeliveryHeatMapReportType("DELIVERY_AMOUNT", 0);

		/// <summary>
		/// Сумма доставок
		/// </summary>
		public static readonly DeliveryHeatMapReportType DELIVERY_SUM = new DeliveryHeatMapReportType("DELIVERY_SUM", 1);

		/// <summary>
		/// Средний чек
		/// </summary>
		public static readonly DeliveryHeatMapReportType AVG_CHEQUE = new DeliveryHeatMapReportType("AVG_CHEQUE", 2);

		/// <summary>
		/// Средняя продолжительность доставки
		/// </summary>
		public static readonly DeliveryHeatMapReportType AVG_DELIVERY_TIME = new DeliveryHeatMapReportType("AVG_DELIVERY_TIME", 3);

		/// <summary>
		/// Количество доставок по маркетинговым источникам
		/// </summary>
		public static readonly DeliveryHeatMapReportType MARKETING_SOURCE_DELIVERY_AMOUNT = new DeliveryHeatMapReportType("MARKETING_SOURCE_DELIVERY_AMOUNT", 4);

		/// <summary>
		/// The five constants take 0 to 4 without gaps, so the index fits an array of length five.
		/// </summary>
		private readonly int reportTypeIndex;
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// The constructor is private, so the five fields above are the only instances. The
		/// resource key is the prefix plus the value, e.g. "AVG_CHEQUE" gives
		/// "DELIVERYHEATMAPREPORTTYPE_NAME_AVG_CHEQUE".
		/// </summary>
		private DeliveryHeatMapReportType( string __value, int reportTypeIndex ) {
			this.__value = __value;
			this.__nameResId = "DELIVERYHEATMAPREPORTTYPE_NAME_" + __value;
			this.reportTypeIndex = reportTypeIndex;
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Any other string, null included, falls to default
		/// and throws ArgumentException.
		/// </summary>
		public static DeliveryHeatMapReportType Parse(string value) {
			switch(value) {
			case "DELIVERY_AMOUNT": return DELIVERY_AMOUNT;
			case "DELIVERY_SUM": return DELIVERY_SUM;
			case "AVG_CHEQUE": return AVG_CHEQUE;
			case "AVG_DELIVERY_TIME": return AVG_DELIVERY_TIME;
			case "MARKETING_SOURCE_DELIVERY_AMOUNT": return MARKETING_SOURCE_DELIVERY_AMOUNT;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DeliveryHeatMapReportType[] VALUES{ 
			// Builds a new array on each call, so a caller that changes it does not affect other
			// callers. The order matches ReportTypeIndex 0 to 4.
			get { return new DeliveryHeatMapReportType[]{ DELIVERY_AMOUNT, DELIVERY_SUM, AVG_CHEQUE, AVG_DELIVERY_TIME, MARKETING_SOURCE_DELIVERY_AMOUNT }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}

		/// <summary>
		/// Индекс типа метрики в массиве значений в тепловой карте.
		/// </summary>
		public int ReportTypeIndex {
			get { return this.reportTypeIndex; }
		}
	}
}
