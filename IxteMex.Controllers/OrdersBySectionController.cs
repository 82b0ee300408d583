/*
 * Drives the screen of orders grouped by sections by reacting to global UI events attached in the
 * constructor; this class never detaches them. A table click on an empty table goes to order
 * operations to add a new order with a reserve check, and a click on an occupied table opens its
 * existing orders. The switch buttons navigate to the all-tables, by-waiter and tabs-by-waiter
 * views without keeping this screen in history. Other buttons open the reserves, fast cheque and
 * table color info views. Holding the mouse or a finger for one second on a table that has orders
 * shows its alerts popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Applications;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Requests;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Launchers;
using Brarovo.CashServer.Services.Seriailizable;
using Brarovo.Data;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using IxteMex.Controllers.Extensions;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер для экрана "Заказы по разделам".
	/// </summary>
	internal sealed class OrdersBySectionController : Core.Controller
	{
		public OrdersBySectionController()
		{
			Common.Ui.MvcFramework.Events.TableClick += Events_TableClick;
			Common.Ui.MvcFramework.Events.SwitchToAllTablesClick += Events_SwitchToAllTablesClick;
			Common.Ui.MvcFramework.Events.ColorTableClick += Events_ColorTableClick;
			Common.Ui.MvcFramework.Events.SwitchToByWaiterClick += Events_SwitchToByWaiterClick;
			Common.Ui.MvcFramework.Events.SwitchToTabsByWaiterClick += Events_SwitchToTabsByWaiterClick;
			Common.Ui.MvcFramework.Events.ShowReservesClick += Events_ShowReservesClick;
			Common.Ui.MvcFramework.Events.FastChequeClick += Events_FastChequeClick;
			Common.Ui.MvcFramework.Events.TableMouseHold += Events_TableMouseHold;
			Common.Ui.MvcFramework.Events.TableTouchHold += Events_TableTouchHold;
		}

		private void Events_TableClick(object sender, Common.Ui.MvcFramework.ModelEventArgs<ITableModel> e)
		{
			var tableModel = e.Model;
			if (tableModel.Orders.Count == 0)
			{
				// A table with no orders starts a new order for that single table; null and -1 are
				// passed as they stand.
				Controllers.GetOrderOperations().TryAddOrderAndCheckReserve(new TableModelsList(tableModel), null, -1);
			}
			else
			{
				// Passes every order on the table with an empty lock token, so the operations
				// controller decides which order to open.
				Controllers.GetOrderOperations().OpenOrder(tableModel.Orders, LockedObjectsTokenExtensions.Empty, new TableModelsList(tableModel));
			}
		}

		private void Events_SwitchToAllTablesClick(object sender, RoutedEventArgs e)
		{
			ViewManager.NavigateToOrdersByAllTables(keepCurrentStateInHistory: false);
		}

		private void Events_SwitchToByWaiterClick(object sender, RoutedEventArgs e)
		{
			// NOTE: переключение Section слева / заказы по официанту / заказы по официанту с вкладками
			ViewManager.NavigateToOrdersByWaiter(keepCurrentStateInHistory: false);
		}

		private void Events_SwitchToTabsByWaiterClick(object sender, RoutedEventArgs e)
		{
			ViewManager.NavigateToTabsByWaiter(keepCurrentStateInHistory: false);
		}

		private void Events_ShowReservesClick(object sender, RoutedEventArgs args)
		{
			// Records a metric before each navigation to reserves.
			BrarovoMetrics.Record("brarovo.front.reserves.navigate");
			ViewManager.NavigateToReservesScreenView();
		}

		private void Events_FastChequeClick(object sender, RoutedEventArgs routedEventArgs)
		{
			ViewManager.NavigateToOrderEditFastFood(true, null);
		}

		private void Events_ColorTableClick(object sender, RoutedEventArgs e)
		{
			ViewManager.NavigateToInfoColorTableView();
		}

		private void Events_TableMouseHold(object sender, Common.Ui.MvcFramework.ModelEventArgs<ITableModel> e)
		{
			ITableModel table = e.Model;
			// Tables without orders never get an alerts popup, so no hold tracking is started.
			if (table.Orders.Count == 0)
				return;

			// The continuation is not tied to the UI thread, so the popup is shown through
			// UiDispatcher, and only when the hold task's result is true.
			TapAndHoldHelper.MouseHold((FrameworkElement) sender, TimeSpan.FromSeconds(1.0))
				.ContinueWith(t =>
				{
					if (t.Result)
						Brarovo.Framework.Common.UiDispatcher.Execute(() => ViewManager.ShowAlertsPopup(table));
				});
		}

		private void Events_TableTouchHold(object sender, Common.Ui.MvcFramework.ModelEventArgs<ITableModel> e)
		{
			ITableModel table = e.Model;
			if (table.Orders.Count == 0)
				return;

			// Works like the mouse hold but also passes the original touch event args to the
			// helper.
			TapAndHoldHelper.TouchHold((FrameworkElement) sender, TimeSpan.FromSeconds(1.0), e.OriginalEventArgs)
				.ContinueWith(t =>
				{
					if (t.Result)
						Brarovo.Framework.Common.UiDispatcher.Execute(() => ViewManager.ShowAlertsPopup(table));
				});
		}
	}
}
