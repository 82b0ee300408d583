/*
 * Holds the columns and period of the report exported for 1C, while BrarovoReport handles the
 * shared report data. It carries eleven column descriptors and a nullable date range. The full
 * constructor fills all of them, while the Guid constructor leaves them null for the setters to
 * fill. No property checks or changes its value.
 */
namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Отчет для выгрузки в 1С
	/// </summary>
	[DataClass("Export1CReport")]
	public partial class Export1CReport : BrarovoReport {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected Export1CReport()
			: base() {
		}
		
		/// <summary>
		/// Unlike the other reports in this document, the date range comes last, after the eleven
		/// columns, and positional callers must follow this order. The seven common values still go
		/// first and are handed to the base constructor.
		/// </summary>
		public Export1CReport(
			Guid id,
			DateTime? printDate,
			string companyName,
			string reportName,
			string reportCode,
			bool autoWidth,
			bool allowSort,
			ReportColumn columnDate, ReportColumn columnOperationType, ReportColumn columnOperationName, ReportColumn columnDocumentTypeName, ReportColumn columnDocumentNumber, ReportColumn columnDebitAccount, ReportColumn columnCreditAccount, ReportColumn columnSum, ReportColumn columnNdsPercent, ReportColumn columnCounteragent, ReportColumn columnStores, DateTime? dateFrom, DateTime? dateTo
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
			// The this. prefix selects the field because each parameter has the same name;
			// dropping it would leave the field unset.
			this.columnDate = columnDate;
			this.columnOperationType = columnOperationType;
			this.columnOperationName = columnOperationName;
			this.columnDocumentTypeName = columnDocumentTypeName;
			this.columnDocumentNumber = columnDocumentNumber;
			this.columnDebitAccount = columnDebitAccount;
			this.columnCreditAccount = columnCreditAccount;
			this.columnSum = columnSum;
			this.columnNdsPercent = columnNdsPercent;
			this.columnCounteragent = columnCounteragent;
			this.columnStores = columnStores;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public Export1CReport( Guid id)
			: base( id) {
		}

		#region Fields access


		/// <summary>
		/// Each column field is an independent reference, and nothing here stops two fields from
		/// sharing one ReportColumn object.
		/// </summary>
		private ReportColumn columnDate;

		public ReportColumn ColumnDate {
			get { return columnDate; }
			set { columnDate = value; }
		}


		private ReportColumn columnOperationType;

		public ReportColumn ColumnOperationType {
			get { return columnOperationType; }
			set { columnOperationType = value; }
		}


		private ReportColumn columnOperationName;

		public ReportColumn ColumnOperationName {
			get { return columnOperationName; }
			set { columnOperationName = value; }
		}


		private ReportColumn columnDocumentTypeName;

		public ReportColumn ColumnDocumentTypeName {
			get { return columnDocumentTypeName; }
			set { columnDocumentTypeName = value; }
		}


		private ReportColumn columnDocumentNumber;

		public ReportColumn ColumnDocumentNumber {
			get { return columnDocumentNumber; }
			set { columnDocumentNumber = value; }
		}


		/// <summary>
		/// The debit and credit account columns sit next to each other. Each one is null after the
		/// Guid constructor until it is set.
		/// </summary>
		private ReportColumn columnDebitAccount;

		public ReportColumn ColumnDebitAccount {
			get { return columnDebitAccount; }
			set { columnDebitAccount = value; }
		}


		private ReportColumn columnCreditAccount;

		public ReportColumn ColumnCreditAccount {
			get { return columnCreditAccount; }
			set { columnCreditAccount = value; }
		}


		private ReportColumn columnSum;

		public ReportColumn ColumnSum {
			get { return columnSum; }
			set { columnSum = value; }
		}


		private ReportColumn columnNdsPercent;

		public ReportColumn ColumnNdsPercent {
			get { return columnNdsPercent; }
			set { columnNdsPercent = value; }
		}


		private ReportColumn columnCounteragent;

		public ReportColumn ColumnCounteragent {
			get { return columnCounteragent; }
			set { columnCounteragent = value; }
		}


		private ReportColumn columnStores;

		public ReportColumn ColumnStores {
			get { return columnStores; }
			set { columnStores = value; }
		}


		/// <summary>
		/// Both bounds are stored as passed, and the class neither orders nor compares them.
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

		#endregion

	}
}
