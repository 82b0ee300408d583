#if !SERVER
using System;
using System.Diagnostics;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	// ReSharper disable once UnusedMember.Global
	[DebuggerDisplay("{ToActionLogString()}")]
	internal sealed class ReportsItemReportModel : ReportsItemModel, IReportsItemReportModel, IActionLogDisplayable
	{
		public ReportsItemReportModel(IReport report)
		{
			if(report == null)
				throw new ArgumentNullException("report");
			Report = report;
		}

		public IReport Report { get; }

		public string ToActionLogString()
		{
			return Report.Name;
		}
	}
}
#endif
