/*
 * Contract for a reports screen: it lists report items, holds the selected report and its XML
 * body, tracks calculation state, and exposes flags for refresh, print and settings.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using Brarovo.CashServer.Services.Data;

// ReSharper disable once CheckNamespace

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для контрола смен</summary>
	public interface IReportsModel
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
