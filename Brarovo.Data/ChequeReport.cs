/*
 * Holds the parameters and column layout of a cheque report on top of the common BrarovoReport
 * data. A report is built in one of two ways: the full constructor passes the seven common values
 * to the base and stores the rest, or the Guid constructor leaves every field below at its default
 * so the properties can set each one. Groups is the only member with no setter: its set is created
 * together with the object and is filled in place.
 */
namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Отчет по чекам
	/// </summary>
	[DataClass("ChequeReport")]
	public partial class ChequeReport : BrarovoReport {

		/// <summary>
		/// Группы 
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly System.Collections.Generic.HashSet<Group> groups = new System.Collections.Generic.HashSet<Group>();


		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected ChequeReport()
			: base() {
		}
		
		/// <summary>
		/// The common values go to the base constructor first, and the remaining arguments are
		/// stored one to one. This constructor does not touch the groups set, so it starts empty.
		/// </summary>
		public ChequeReport(
			Guid id,
			DateTime? printDate,
			string companyName,
			string reportName,
			string reportCode,
			bool autoWidth,
			bool allowSort,
			ChequeReportDetalizationType detalizationType, ChequeReportOrderType type, DateTime? dateFrom, DateTime? dateTo, DateFormatSettings dateSettings, ReportColumn columnCashRegisterNumber, ReportColumn columnSessionNumber, ReportColumn columnDetalization, ReportColumn columnSalesSum, ReportColumn columnOrderCount, ReportColumn columnGuestsCount, ReportColumn columnAvgCheque, ReportColumn columnAvgOrder, ReportColumn columnAvgGuests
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
			// Each parameter has the same name as its field, so the this. prefix is what makes
			// these lines write the fields. Without it, each line would assign a parameter to
			// itself and leave the field at its default.
			this.detalizationType = detalizationType;
			this.type = type;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.dateSettings = dateSettings;
			this.columnCashRegisterNumber = columnCashRegisterNumber;
			this.columnSessionNumber = columnSessionNumber;
			this.columnDetalization = columnDetalization;
			this.columnSalesSum = columnSalesSum;
			this.columnOrderCount = columnOrderCount;
			this.columnGuestsCount = columnGuestsCount;
			this.columnAvgCheque = columnAvgCheque;
			this.columnAvgOrder = columnAvgOrder;
			this.columnAvgGuests = columnAvgGuests;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public ChequeReport( Guid id)
			: base( id) {
		}

		#region Fields access


		/// <summary>
		/// Returns the same set instance on every call, so callers add or remove groups on it
		/// directly. The field is readonly and initialised at its declaration, so it is never null
		/// after any constructor of this class.
		/// </summary>
		public System.Collections.Generic.HashSet<Group> Groups {
			get {
				return groups;
			}
		}


		/// <summary>
		/// Holds one ChequeReportDetalizationType object. Either of the detalization subclasses
		/// declared alongside can be stored here: the date-based one, which carries a
		/// DateDetalization, or the sessions one, which carries no data.
		/// </summary>
		private ChequeReportDetalizationType detalizationType;

		public ChequeReportDetalizationType DetalizationType {
			get { return detalizationType; }
			set { detalizationType = value; }
		}


		private ChequeReportOrderType type;

		public ChequeReportOrderType Type {
			get { return type; }
			set { type = value; }
		}


		/// <summary>
		/// Both bounds are nullable and are stored exactly as given; nothing in this class compares
		/// dateFrom with dateTo.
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


		private DateFormatSettings dateSettings;

		public DateFormatSettings DateSettings {
			get { return dateSettings; }
			set { dateSettings = value; }
		}


		/// <summary>
		/// Each ReportColumn field refers to one column object of the report. After the Guid
		/// constructor these fields stay null until they are assigned.
		/// </summary>
		private ReportColumn columnCashRegisterNumber;

		public ReportColumn ColumnCashRegisterNumber {
			get { return columnCashRegisterNumber; }
			set { columnCashRegisterNumber = value; }
		}


		private ReportColumn columnSessionNumber;

		public ReportColumn ColumnSessionNumber {
			get { return columnSessionNumber; }
			set { columnSessionNumber = value; }
		}


		private ReportColumn columnDetalization;

		public ReportColumn ColumnDetalization {
			get { return columnDetalization; }
			set { columnDetalization = value; }
		}


		private ReportColumn columnSalesSum;

		public ReportColumn ColumnSalesSum {
			get { return columnSalesSum; }
			set { columnSalesSum = value; }
		}


		private ReportColumn columnOrderCount;

		public ReportColumn ColumnOrderCount {
			get { return columnOrderCount; }
			set { columnOrderCount = value; }
		}


		private ReportColumn columnGuestsCount;

		public ReportColumn ColumnGuestsCount {
			get { return columnGuestsCount; }
			set { columnGuestsCount = value; }
		}


		private ReportColumn columnAvgCheque;

		public ReportColumn ColumnAvgCheque {
			get { return columnAvgCheque; }
			set { columnAvgCheque = value; }
		}


		private ReportColumn columnAvgOrder;

		public ReportColumn ColumnAvgOrder {
			get { return columnAvgOrder; }
			set { columnAvgOrder = value; }
		}


		private ReportColumn columnAvgGuests;

		public ReportColumn ColumnAvgGuests {
			get { return columnAvgGuests; }
			set { columnAvgGuests = value; }
		}

		#endregion

	}
}
