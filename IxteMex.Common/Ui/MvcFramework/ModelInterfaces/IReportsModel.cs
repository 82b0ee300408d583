/*
 * Defines the reports screen model: report items, the selected report and its XML body, and the
 * cash register. It also carries the calculation state and flags for refresh, print and settings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IReportsModel : IDisposable
	{
		IEnumerable<IReportsItemModel> ReportsItems { get; }

		ICashRegister CashRegister { get; }

		void UpdateCafeSessionInfo();

		IReportsItemReportModel SelectedReportItem { get; set; }

		XElement SelectedReportBody { get; set; }

		bool IsCafeSessionOpen { get; }

		CalculationState CalculationState { get; set; }

		bool CanRefresh { get; }

		bool CanPrint { get; }

		bool CanShowSettings { get; }
	}
}
