/*
 * Carries the settings and columns of the summary report over counteragents: a counteragent type,
 * a single date, a grouping flag, three columns, and collections of roles and departments. The
 * full constructor sets everything except the two collections, which start null and must be
 * assigned through their setters. Unlike ChequeReport.Groups, both collections can be replaced as
 * a whole.
 */
namespace Brarovo.Data
{
	using System;

	using Brarovo.Framework.Data;
	using Brarovo.Common;

	/// <summary>
	/// Сводный отчет по контрагентам
	/// </summary>
	[DataClass("CounteragentSummaryReport")]
	public partial class CounteragentSummaryReport : BrarovoReport {

		/// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры.	Не использовать его в другом коде. </summary>
		protected CounteragentSummaryReport()
			: base() {
		}
		
		/// <summary>
		/// Only the scalar settings and the columns are passed here. Roles and departments are not
		/// parameters, so a report built this way has both collections null.
		/// </summary>
		public CounteragentSummaryReport(
			Guid id,
			DateTime? printDate,
			string companyName,
			string reportName,
			string reportCode,
			bool autoWidth,
			bool allowSort,
			CounteragentType counteragentType, DateTime? dateAt, bool groupByRole, ReportColumn columnName, ReportColumn columnUserId, ReportColumn columnTotal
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
			// The fields share the parameter names, so the this. prefix is what makes each line
			// store to the field.
			this.counteragentType = counteragentType;
			this.dateAt = dateAt;
			this.groupByRole = groupByRole;
			this.columnName = columnName;
			this.columnUserId = columnUserId;
			this.columnTotal = columnTotal;
		}

		/// <summary> Первичный конструктор. Использовать только для последующего заполнения полей. </summary>
		public CounteragentSummaryReport( Guid id)
			: base( id) {
		}

		#region Fields access


		private CounteragentType counteragentType;

		public CounteragentType CounteragentType {
			get { return counteragentType; }
			set { counteragentType = value; }
		}


		private System.Nullable<System.DateTime> dateAt;

		public System.Nullable<System.DateTime> DateAt {
			get { return dateAt; }
			set { dateAt = value; }
		}


		/// <summary>
		/// The setter stores the given set by reference, and null is accepted.
		/// </summary>
		private System.Collections.Generic.HashSet<Role> roles;

		public System.Collections.Generic.HashSet<Role> Roles {
			get { return roles;}
			set { roles= value;}
		}


		/// <summary>
		/// Stored as given; it is false after the Guid constructor.
		/// </summary>
		private bool groupByRole;

		public bool GroupByRole {
			get { return groupByRole; }
			set { groupByRole = value; }
		}


		private ReportColumn columnName;

		public ReportColumn ColumnName {
			get { return columnName; }
			set { columnName = value; }
		}


		private ReportColumn columnUserId;

		public ReportColumn ColumnUserId {
			get { return columnUserId; }
			set { columnUserId = value; }
		}


		private ReportColumn columnTotal;

		public ReportColumn ColumnTotal {
			get { return columnTotal; }
			set { columnTotal = value; }
		}


		/// <summary>
		/// This is a list rather than a set, so duplicate departments and their order are kept
		/// exactly as assigned.
		/// </summary>
		private System.Collections.Generic.List<DepartmentEntity> departments;

		public System.Collections.Generic.List<DepartmentEntity> Departments {
			get { return departments; }
			set { departments = value; }
		}

		#endregion

	}
}
