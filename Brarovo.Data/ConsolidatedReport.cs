using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// One row for each day of the consolidated delivery report. All measures are nullable.
	/// </summary>
	[DataClass("ConsolidatedReportRow")]
	public class ConsolidatedReportRow {
		/// <summary>
		/// The public parameterless constructor leaves every field null.
		/// </summary>
		public ConsolidatedReportRow() {}

		// ReSharper disable once TooManyArguments
		public ConsolidatedReportRow(DateTime? date, decimal? orderCount, decimal? avgReceipt, decimal? orderCountCourier,
			decimal? orderCountPickup, decimal? revenue, decimal? ratioCostWriteoff, decimal? planExecutionPercent,
			decimal? dishAmount, decimal? dishAmountPerOrder) {
			// The order of the constructor parameters matches the order of the fields.
			this.date = date;
			this.orderCount = orderCount;
			this.avgReceipt = avgReceipt;
			this.orderCountCourier = orderCountCourier;
			this.orderCountPickup = orderCountPickup;
			this.revenue = revenue;
			this.ratioCostWriteoff = ratioCostWriteoff;
			this.planExecutionPercent = planExecutionPercent;
			this.dishAmount = dishAmount;
			this.dishAmountPerOrder = dishAmountPerOrder;
		}

		/// <summary>
		/// Дата заказа
		/// </summary>
		private DateTime? date;

		/// <summary>
		/// Количество заказов за день
		/// </summary>
		private decimal? orderCount;

		/// <summary>
		/// Средний чек
		/// </summary>
		private decimal? avgReceipt;

		/// <summary>
		/// Доставлена курьером
		/// </summary>
		private decimal? orderCountCourier;

		/// <summary>
		/// Самовывоз
		/// </summary>
		private decimal? orderCountPickup;

		/// <summary>
		/// Выручка
		/// </summary>
		private decimal? revenue;

		/// <summary>
		/// Доля затрат на списание в себестоимости
		/// </summary>
		private decimal? ratioCostWriteoff;

		/// <summary>
		/// Выполнение плана заказами
		/// </summary>
		private decimal? planExecutionPercent;

		/// <summary>
		/// Порции блюд
		/// </summary>
		private decimal? dishAmount;

		/// <summary>
		/// Порции блюд/откр. пота
		/// </summary>
		private decimal? dishAmountPerOrder;

		/// <summary>
		/// Дата заказа
		/// </summary>
		public DateTime? Date {
			// Null means the row has no date.
			get { return date; }
			set { date = value; }
		}

		/// <summary>
		/// Количество заказов за день
		/// </summary>
		public decimal? OrderCount {
			get { return orderCount; }
			set { orderCount = value; }
		}

		/// <summary>
		/// Средний чек
		/// </summary>
		public decimal? AvgReceipt {
			// The average receipt for the day.
			get { return avgReceipt; }
			set { avgReceipt = value; }
		}

		/// <summary>
		/// Доставлена курьером
		/// </summary>
		public decimal? OrderCountCourier {
			// OrderCountCourier and OrderCountPickup are counted separately; nothing here checks
			// that they add up to OrderCount.
			get { return orderCountCourier; }
			set { orderCountCourier = value; }
		}

		/// <summary>
		/// Самовывоз
		/// </summary>
		public decimal? OrderCountPickup {
			get { return orderCountPickup; }
			set { orderCountPickup = value; }
		}

		/// <summary>
		/// Выручка
		/// </summary>
		public decimal? Revenue {
			get { return revenue; }
			set { revenue = value; }
		}

		/// <summary>
		/// Доля затрат на списание в себестоимости
		/// </summary>
		public decimal? RatioCostWriteoff {
			// A ratio; whether it is a fraction or a percentage is not set here.
			get { return ratioCostWriteoff; }
			set { ratioCostWriteoff = value; }
		}

		/// <summary>
		/// Выполнение плана заказами
		/// </summary>
		public decimal? PlanExecutionPercent {
			// The scale is not checked.
			get { return planExecutionPercent; }
			set { planExecutionPercent = value; }
		}

		/// <summary>
		/// Порции блюд
		/// </summary>
		public decimal? DishAmount {
			get { return dishAmount; }
			set { dishAmount = value; }
		}

		/// <summary>
		/// Порции блюд/откр. пота
		/// </summary>
		public decimal? DishAmountPerOrder {
			// The value is stored as given, not worked out from DishAmount and OrderCount.
			get { return dishAmountPerOrder; }
			set { dishAmountPerOrder = value; }
		}
	}

	/// <summary>
	/// The consolidated report. Rows is null until it is assigned.
	/// </summary>
	[DataClass("DeliveryConsolidatedReport")]
	public class DeliveryConsolidatedReport {
		/// <summary>
		/// Строки отчета
		/// </summary>
		private List<ConsolidatedReportRow> rows;

		/// <summary>
		/// The list is kept by reference.
		/// </summary>
		public List<ConsolidatedReportRow> Rows {
			get { return rows; }
			set { rows = value; }
		}
	}
}
