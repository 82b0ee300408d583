using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Report by delivery region. Rows is null until it is set.
	/// </summary>
	[DataClass("DeliveryRegionReport")]
	public class DeliveryRegionReport {
		/// <summary>
		/// Строки отчета
		/// </summary>
		private List<DeliveryRegionReportRow> rows;

		/// <summary>
		/// The list is kept by reference, not copied.
		/// </summary>
		public List<DeliveryRegionReportRow> Rows {
			get { return rows; }
			set { rows = value; }
		}
	}

	/// <summary>
	/// One row for each region. Every measure is nullable, so null means there is no value.
	/// </summary>
	[DataClass("DeliveryRegionReportRow")]
	public class DeliveryRegionReportRow {
		/// <summary>
		/// The data layer uses this protected constructor.
		/// </summary>
		protected DeliveryRegionReportRow() {}

		/// <summary>
		/// Arguments are stored in this order: region, order count, average delivery time, maximum
		/// orders per day, delivered percent.
		/// </summary>
		public DeliveryRegionReportRow(string region, decimal? orderCount, decimal? averageDeliveryTime, decimal? maxOrderCountDay, decimal? deliveredOrdersPercent) {
			this.region = region;
			this.orderCount = orderCount;
			this.averageDeliveryTime = averageDeliveryTime;
			this.maxOrderCountDay = maxOrderCountDay;
			this.deliveredOrdersPercent = deliveredOrdersPercent;
		}

		/// <summary>
		/// Регион
		/// </summary>
		private string region;

		/// <summary>
		/// Кол-во заказов
		/// </summary>
		private decimal? orderCount;

		/// <summary>
		/// Среднее время доставки
		/// </summary>
		private decimal? averageDeliveryTime;

		/// <summary>
		/// Макимальное количество заказов в день
		/// </summary>
		private decimal? maxOrderCountDay;

		/// <summary>
		/// Процент доставленных заказов
		/// </summary>
		private decimal? deliveredOrdersPercent;

		/// <summary>
		/// Регион
		/// </summary>
		public string Region {
			get { return region; }
			set { region = value; }
		}

		/// <summary>
		/// Кол-во заказов
		/// </summary>
		public decimal? OrderCount {
			// Held as a decimal even though it is a count.
			get { return orderCount; }
			set { orderCount = value; }
		}

		/// <summary>
		/// Среднее время доставки
		/// </summary>
		public decimal? AverageDeliveryTime {
			// The time unit is not set here.
			get { return averageDeliveryTime; }
			set { averageDeliveryTime = value; }
		}

		/// <summary>
		/// Макимальное количество заказов в день
		/// </summary>
		public decimal? MaxOrderCountDay {
			// The highest number of orders in a single day.
			get { return maxOrderCountDay; }
			set { maxOrderCountDay = value; }
		}

		/// <summary>
		/// Процент доставленных заказов
		/// </summary>
		public decimal? DeliveredOrdersPercent {
			// The value is not checked to lie between 0 and 100.
			get { return deliveredOrdersPercent; }
			set { deliveredOrdersPercent = value; }
		}
	}
}
