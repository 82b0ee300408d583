/*
 * Closes the past-orders search popup, returning the entered number as an integer once a fiscal
 * cheque number is selected.
 */
using System.Windows;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Events = IxteMex.Common.Ui.MvcFramework.Events;

namespace IxteMex.Controllers
{
	sealed class PastOrdersSearchController : PopupController
	{
		readonly IPastOrdersSearchModel searchModel;

		public PastOrdersSearchController(IPastOrdersSearchModel searchModel, IPopup popup) : base(popup)
		{
			this.searchModel = searchModel;
			Events.PastOrderFiscalChequeNumberSelected += Events_OnPastOrderFiscalChequeNumberSelected;
		}

		void Events_OnPastOrderFiscalChequeNumberSelected(object sender, RoutedEventArgs e)
		{
			// The cast drops any fractional part, so an entry of 123.9 closes the popup with 123.
			ClosePopup((int)searchModel.InputModel.DecimalValue);
		}
	}
}
