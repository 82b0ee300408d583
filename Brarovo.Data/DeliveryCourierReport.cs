/*
 * Three nested report types. DeliveryCourierReport holds a list of rows; each
 * DeliveryCourierReportRow names a courier and lists DeliveryCourierMetricRow entries; each metric
 * row carries nullable figures for one MetricType. All members are plain mutable fields with no
 * validation, and the lists stay null until assigned.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// One line of courier metrics. Every figure is nullable, so a missing value stays null rather
	/// than becoming zero.
	/// </summary>
	[DataClass("DeliveryCourierMetricRow")]
	public class DeliveryCourierMetricRow {
		public DeliveryCourierMetricRow() {}

		// ReSharper disable once TooManyArguments
		public DeliveryCourierMetricRow(MetricType metricType, decimal? totalTime, decimal? onTheWayTime, decimal? doubleOrders,
			decimal? tripleOrders, decimal? orderCount) {
			this.metricType = metricType;
			this.totalTime = totalTime;
			this.onTheWayTime = onTheWayTime;
			this.doubleOrders = doubleOrders;
			this.tripleOrders = tripleOrders;
			this.orderCount = orderCount;
		}

		/// <summary>
		/// Says which measurement this row holds; one courier row can list several metric rows
		/// through its Metrics list.
		/// </summary>
		private MetricType metricType;

		/// <summary>
		/// Работа
		/// </summary>
		private decimal? totalTime;

		/// <summary>
		/// Время В пути
		/// </summary>
		private decimal? onTheWayTime;

		/// <summary>
		/// Двойные заказы
		/// </summary>
		private decimal? doubleOrders;

		/// <summary>
		/// Тройные заказы
		/// </summary>
		private decimal? tripleOrders;

		/// <summary>
		/// Количество заказов
		/// </summary>
		private decimal? orderCount;

		public MetricType MetricType {
			get { return metricType; }
			set { metricType = value; }
		}

		/// <summary>
		/// Работа
		/// </summary>
		public decimal? TotalTime {
			get { return totalTime; }
			set { totalTime = value; }
		}

		/// <summary>
		/// Время В пути
		/// </summary>
		public decimal? OnTheWayTime {
			get { return onTheWayTime; }
			set { onTheWayTime = value; }
		}

		/// <summary>
		/// Двойные заказы
		/// </summary>
		public decimal? DoubleOrders {
			get { return doubleOrders; }
			set { doubleOrders = value; }
		}

		/// <summary>
		/// Тройные заказы
		/// </summary>
		public decimal? TripleOrders {
			get { return tripleOrders; }
			set { tripleOrders = value; }
		}

		/// <summary>
		/// Количество заказов
		/// </summary>
		public decimal? OrderCount {
			get { return orderCount; }
			set { orderCount = value; }
		}
	}

	[DataClass("DeliveryCourierReportRow")]
	public class DeliveryCourierReportRow {
		public DeliveryCourierReportRow() {}

		/// <summary>
		/// Sets only the courier. Metrics stays null until assigned, so readers must check it
		/// before iterating.
		/// </summary>
		public DeliveryCourierReportRow(string courier) {
			this.courier = courier;
		}

		private string courier;

		private List<DeliveryCourierMetricRow> metrics;

		public string Courier {
			get { return courier; }
			set { courier = value; }
		}

		public List<DeliveryCourierMetricRow> Metrics {
			get { return metrics; }
			set { metrics = value; }
		}
	}

	/// <summary>
	/// Top-level container. Rows is null until assigned and is returned directly, so callers share
	/// and can change the same list.
	/// </summary>
	[DataClass("DeliveryCourierReport")]
	public class DeliveryCourierReport {
		/// <summary>
		/// Строки отчета
		/// </summary>
		private List<DeliveryCourierReportRow> rows;

		public List<DeliveryCourierReportRow> Rows {
			get { return rows; }
			set { rows = value; }
		}
	}
}
