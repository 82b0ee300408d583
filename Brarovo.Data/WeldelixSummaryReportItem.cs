using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Строка итогового отчета по операциям.
	/// </summary>
	[DataClass( "WeldelixSummaryReportItem" )]
	public class WeldelixSummaryReportItem {
		/// <summary>
		/// Тип транзакции
		/// </summary>
		private int operationType;

		/// <summary>
		/// Название транзакции
		/// </summary>
		private String operationName;

		/// <summary>
		/// Количество операций
		/// </summary>
		private int count;

		/// <summary>
		/// Сумма транзакций
		/// </summary>
		private Decimal? sum;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty row.
		/// </summary>
		protected WeldelixSummaryReportItem() {
		}

		/// <summary>
		/// Stores one report row unchanged; count and sum are not checked against each other.
		/// </summary>
		public WeldelixSummaryReportItem( int operationType, String operationName, int count, Decimal? sum ) {
			this.operationType = operationType;
			this.operationName = operationName;
			this.count = count;
			this.sum = sum;
		}

		/// <summary>
		/// Тип транзакции
		/// </summary>
		public int OperationType {
			get { return operationType; }
			set { operationType = value; }
		}

		/// <summary>
		/// Название транзакции
		/// </summary>
		public String OperationName {
			get { return operationName; }
			set { operationName = value; }
		}

		/// <summary>
		/// Количество операций
		/// </summary>
		public int Count {
			get { return count; }
			set { count = value; }
		}

		/// <summary>
		/// Сумма транзакций
		/// </summary>
		public Decimal? Sum {
			get { return sum; }
			set { sum = value; }
		}
	}
}
