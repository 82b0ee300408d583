/*
 * Describes the report on operations with a single counteragent. The common report data lives in
 * BrarovoReport, and this class adds the counteragent, an account, a date range and five column
 * descriptors. The fields are filled either all at once by the full constructor or one by one
 * through the setters after the Guid constructor. Every property is a plain get/set with no
 * checks.
 */
namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Отчет по операциям с контрагентом
	/// </summary>
	[DataClass("CounteragentReport")]
	public partial class CounteragentReport : BrarovoReport {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected CounteragentReport()
			: base() {
		}
		
		/// <summary>
		/// Positional callers must keep this parameter order: the seven common values that go to
		/// the base come first, then the counteragent, the two dates and the account, and the five
		/// columns come last.
		/// </summary>
		public CounteragentReport(
			Guid id,
			DateTime? printDate,
			string companyName,
			string reportName,
			string reportCode,
			bool autoWidth,
			bool allowSort,
			User counteragent, DateTime? dateFrom, DateTime? dateTo, Account account, ReportColumn dateColumn, ReportColumn operationTypeColumn, ReportColumn sumColumn, ReportColumn restColumn, ReportColumn numberColumn
			)
			: base(
				id,
				printDate,
				companyName,
				reportName,
				reportCode,
				autoWidth,
				allowSort
			) {
			// The this. prefix is required here because each parameter hides the field of the same
			// name.
			this.counteragent = counteragent;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.account = account;
			this.dateColumn = dateColumn;
			this.operationTypeColumn = operationTypeColumn;
			this.sumColumn = sumColumn;
			this.restColumn = restColumn;
			this.numberColumn = numberColumn;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public CounteragentReport( Guid id)
			: base( id) {
		}

		#region Fields access


		/// <summary>
		/// This field is null after the Guid constructor until it is set, and the same holds for
		/// account and all the column fields.
		/// </summary>
		private User counteragent;

		public User Counteragent {
			get { return counteragent; }
			set { counteragent = value; }
		}


		/// <summary>
		/// A null value is stored as null, and the value is never checked against dateTo.
		/// </summary>
		private System.Nullable<System.DateTime> dateFrom;

		public System.Nullable<System.DateTime> DateFrom {
			get { return dateFrom; }
			set { dateFrom = value; }
		}


		private System.Nullable<System.DateTime> dateTo;

		public System.Nullable<System.DateTime> DateTo {
			get { return dateTo; }
			set { dateTo = value; }
		}


		private Account account;

		public Account Account {
			get { return account; }
			set { account = value; }
		}


		private ReportColumn dateColumn;

		public ReportColumn DateColumn {
			get { return dateColumn; }
			set { dateColumn = value; }
		}


		private ReportColumn operationTypeColumn;

		public ReportColumn OperationTypeColumn {
			get { return operationTypeColumn; }
			set { operationTypeColumn = value; }
		}


		private ReportColumn sumColumn;

		public ReportColumn SumColumn {
			get { return sumColumn; }
			set { sumColumn = value; }
		}


		private ReportColumn restColumn;

		public ReportColumn RestColumn {
			get { return restColumn; }
			set { restColumn = value; }
		}


		private ReportColumn numberColumn;

		public ReportColumn NumberColumn {
			get { return numberColumn; }
			set { numberColumn = value; }
		}

		#endregion

	}
}
