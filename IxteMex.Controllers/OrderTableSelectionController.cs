/*
 * Lets the user choose the tables for an order inside a popup, either by entering a table number
 * or by picking from the table schema, and closes the popup with the chosen tables as its result.
 * The constructor subscribes two handlers to global UI events, and both paths end in
 * OnTablesSelected. That method either refuses the choice and keeps the popup open, or
 * unsubscribes both handlers and closes the popup.
 */
using System;
using System.Linq;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер экрана выбора номера стола для заказа.
	/// </summary>
	internal sealed class OrderTableSelectionController : PopupController
	{
		private readonly IOrderModel order;

		public OrderTableSelectionController(IPopup popup, IOrderModel order) : base(popup)
		{
			this.order = order;
			// These are global events, so the handlers stay attached after the popup is built and
			// are detached only when a choice is accepted.
			Common.Ui.MvcFramework.Events.TableNumberSelected += Events_OnTableNumberSelected;
			Common.Ui.MvcFramework.Events.ShowTableSchemaClick += Events_OnShowTableSchemaClick;
		}

		private void Events_OnTableNumberSelected(object sender, Common.Ui.MvcFramework.ModelEventArgs<decimal> e)
		{
			decimal number = e.Model;
			// Matches the number across every section, so a table 5 in each of two sections yields
			// two models.
			var tableModels = Controller.ModelFactory.SectionSchema.Sections
				.SelectMany(s => s.TableModels.Where(t => t.Number == number)).ToList();
			if (!tableModels.Any())
			{
				Controller.MessageBox.ShowOk(OrderMoveOperationsLocalResources.InvalidTableNumberMessage, OrderMoveOperationsLocalResources.ChangeTableForOrderTitle);
				return;
			}
			// An ambiguous number is not resolved automatically; if the user confirms, the schema
			// picker opens with the order's current tables, and cancelling anywhere leaves the
			// popup open.
			if (tableModels.Count > 1)
			{
				if (Controller.MessageBox.ShowOkCancel(OrderMoveOperationsLocalResources.NotSingleTableNumberMessage, OrderMoveOperationsLocalResources.ChangeTableForOrderTitle))
				{
					var selectedTable = Controller.ViewManager.ShowTableSelectionPopup(order.Tables);
					if (selectedTable != null)
						OnTablesSelected(selectedTable);
				}
				return;
			}
			OnTablesSelected(new TableModelsList(tableModels.Single()));
		}

		private void Events_OnShowTableSchemaClick(object sender, RoutedEventArgs e)
		{
			var selectedTable = Controller.ViewManager.ShowTableSelectionPopup(order.Tables);
			if (selectedTable != null)
				OnTablesSelected(selectedTable);
		}

		private void OnTablesSelected(TableModelsList tables)
		{
			// When the extension reports all or none of the products in the multiple selection and
			// the chosen tables equal the current ones, the move is refused with a message and the
			// popup stays open.
			if (order.AllOrNoneOfProductsInMultipleSelection() && tables.Equals(order.Tables))
			{
				Controller.MessageBox.ShowOk(OrderMoveOperationsLocalResources.MoveToTheSameTableMessage, OrderMoveOperationsLocalResources.ChangeTableForOrderTitle);
			}
			else
			{
				// Detaching before closing keeps later global events from reaching this closed
				// popup.
				Common.Ui.MvcFramework.Events.TableNumberSelected -= Events_OnTableNumberSelected;
				Common.Ui.MvcFramework.Events.ShowTableSchemaClick -= Events_OnShowTableSchemaClick;
				ClosePopup(tables);
			}
		}
	}
}
