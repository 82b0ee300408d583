using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Measures for one delivery type within a half-hour slot. All values are nullable.
	/// </summary>
	[DataClass("HalfHourMetricRow")]
	public class HalfHourMetricRow {
		/// <summary>
		/// The data layer uses this protected constructor.
		/// </summary>
		protected HalfHourMetricRow() {}

		/// <summary>
		/// Arguments are stored in the order of the fields.
		/// </summary>
		public HalfHourMetricRow(DeliveryType deliveryType, decimal? dishAmount, decimal? orderCount, decimal? avgReceipt,
			decimal? avgDishAmountPerReceipt) {
			this.deliveryType = deliveryType;
			this.dishAmount = dishAmount;
			this.orderCount = orderCount;
			this.avgReceipt = avgReceipt;
			this.avgDishAmountPerReceipt = avgDishAmountPerReceipt;
		}

		private DeliveryType deliveryType;

		/// <summary>
		/// Порции блюд
		/// </summary>
		private decimal? dishAmount;

		/// <summary>
		/// Количество заказов
		/// </summary>
		private decimal? orderCount;

		/// <summary>
		/// Средний чек
		/// </summary>
		private decimal? avgReceipt;

		/// <summary>
		/// Порции блюд/открытие пота
		/// </summary>
		private decimal? avgDishAmountPerReceipt;

		/// <summary>
		/// Tells which delivery type this row's numbers belong to.
		/// </summary>
		public DeliveryType DeliveryType {
			get { return deliveryType; }
			set { deliveryType = value; }
		}

		/// <summary>
		/// Порции блюд
		/// </summary>
		public decimal? DishAmount {
			get { return dishAmount; }
			set { dishAmount = value; }
		}

		/// <summary>
		/// Количество заказов
		/// </summary>
		public decimal? OrderCount {
			get { return orderCount; }
			set { orderCount = value; }
		}

		/// <summary>
		/// Средний чек
		/// </summary>
		public decimal? AvgReceipt {
			get { return avgReceipt; }
			set { avgReceipt = value; }
		}

		/// <summary>
		/// Порции блюд/открытие пота
		/// </summary>
		public decimal? AvgDishAmountPerReceipt {
			// The value is stored as given, not worked out here.
			get { return avgDishAmountPerReceipt; }
			set { avgDishAmountPerReceipt = value; }
		}
	}

	/// <summary>
	/// The half-hour report. Rows is null until it is set.
	/// </summary>
	[DataClass("HalfHourReport")]
	public class HalfHourReport {
		/// <summary>
		/// Строки отчета
		/// </summary>
		private List<HalfHourReportRow> rows;

		/// <summary>
		/// The list is kept by reference, not copied.
		/// </summary>
		public List<HalfHourReportRow> Rows {
			get { return rows; }
			set { rows = value; }
		}
	}
}
