using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that contains common fields for all reports concerned to employees' work
	/// </summary>
	/// <includeInCommunications />
	[DataClass("EmployeeReport")]
	public abstract class EmployeeReport : BrarovoReport
	{
		/// <summary>
		/// List of definitions of penalties and bonuses
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly List<EmployeeReportColumnDefinition> columnDefinitions =
			new List<EmployeeReportColumnDefinition>();
		/// <summary>
		/// Dictionary where key is definition and value is these empty columns
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<EmployeeReportColumnDefinition, EmployeeReportColumn> additionalColumns =
			new Dictionary<EmployeeReportColumnDefinition, EmployeeReportColumn>();

		/// <summary>
		/// List of definitions of penalties and bonuses
		/// </summary>
		public List<EmployeeReportColumnDefinition> ColumnDefinitions
		{
			get { return columnDefinitions; }
		}
		/// <summary>
		/// Dictionary where key is definition and value is these empty columns
		/// </summary>
		public Dictionary<EmployeeReportColumnDefinition, EmployeeReportColumn> AdditionalColumns
		{
			get { return additionalColumns; }
		}

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="EmployeeReport"/> instance.
		/// </remarks>
		protected EmployeeReport()
		{
		}

		/// <include file='EmployeeReport.xml' path='doc/constructor[@name="full"]/*' />
		protected EmployeeReport(Guid id, DateTime? printDate, string companyName, string reportName,
			string reportCode, bool autoWidth, bool allowSort) : base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort)
		{
		}

		/// <include file='EmployeeReport.xml' path='doc/constructor[@name="short"]/*' />
		protected EmployeeReport(Guid id) : base(id)
		{
		}
	}
}
