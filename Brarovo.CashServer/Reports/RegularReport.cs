/*
 * Base for regular reports; sealing Type fixes it to Regular.
 */
using Brarovo.CashServer.Services.Data.Reports;

namespace Brarovo.CashServer.Reports
{
	public abstract class RegularReport : Report
	{
		public sealed override ReportType Type => ReportType.Regular;

		protected RegularReport()
		{
		}
	}
}
