/*
 * A report dataset identified by a Guid through its DataSet base. It holds header data (print
 * date, company name, report name and code), two layout flags and an ordered list of bands that
 * callers fill in place. The long constructor sets every header field; the Guid-only one leaves
 * the strings and date null and the flags false until properties are assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Отчет в формате ДПИ.
	/// </summary>
	[DataClass("BrarovoReport")]
	public class BrarovoReport : DataSet
	{
		private DateTime? printDate;
		private string companyName;
		private string reportName;
		private string reportCode;
		private bool autoWidth;
		private bool allowSort;
		[NotNullField]
		[HasDefaultValue]
		private readonly List<ReportBand> bands = new List<ReportBand>();

		protected BrarovoReport() {}

		public BrarovoReport(Guid id, DateTime? printDate, string companyName, string reportName, string reportCode, bool autoWidth, bool allowSort)
			: base(id)
		{
			this.printDate = printDate;
			this.companyName = companyName;
			this.reportName = reportName;
			this.reportCode = reportCode;
			this.autoWidth = autoWidth;
			this.allowSort = allowSort;
		}

		public BrarovoReport(Guid id)
			: base(id)
		{}

		public DateTime? PrintDate
		{
			get { return printDate; }
			set { printDate = value; }
		}

		public string CompanyName
		{
			get { return companyName; }
			set { companyName = value; }
		}

		public string ReportName
		{
			get { return reportName; }
			set { reportName = value; }
		}

		public string ReportCode
		{
			get { return reportCode; }
			set { reportCode = value; }
		}

		public List<ReportBand> Bands
		{
			// The list is created once and can't be replaced, so add or remove bands on the
			// returned instance.
			get { return bands; }
		}

		public bool AutoWidth
		{
			get { return autoWidth; }
			set { autoWidth = value; }
		}

		public bool AllowSort
		{
			get { return allowSort; }
			set { allowSort = value; }
		}
	}
}
