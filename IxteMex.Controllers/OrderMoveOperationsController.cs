/*
 * Moves restaurant orders, or the products selected in them, to other tables. It also changes an
 * order's waiter and its guest count, driven by popups and permission checks shown through
 * MessageBox and ViewManager. ChangeOrderTable first deals with any reserve on the order or on the
 * chosen tables, then calls ChangeOrderOrProductSelectionTables. That method moves the whole order
 * when all or none of its products are selected; otherwise it splits the selection into a new
 * order through CreateOrderAndMoveSelectedProductsToIt. ChangeOrderWaiter uses the same split
 * path, keeping the order's current tables. The caller's ILockedObjectsToken is passed to each
 * mutating step, joined with locks taken on new orders or reserves, and most steps stop without
 * changes when the user cancels a popup or a permission check is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Controllers
{
	internal sealed class OrderMoveOperationsController : OperationsController, IOrderMoveOperationsController
	{
		#region IOrderMoveOperationsController

		public void ChangeOrderTable(IOrderModel order, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			// An order fiscalized before payment can only be moved once its bill was cancelled
			// after fiscalization; otherwise the call does nothing.
			if (order.Builder.IsFiscalizedBeforePayment() && !order.Builder.BillCancelledAfterFiscalization)
				return;

			// A partial product selection is only moved out of an order that has a real waiter;
			// HasOrderRealWaiter shows the message when it has none.
			if (!order.AllOrNoneOfProductsInMultipleSelection() && !HasOrderRealWaiter(order))
				return;

			// When the order's own reserve is still New, the table change goes through the
			// reserve's table-and-date dialog instead of the table popup.
			using (var reserve = order.GetReserve())
			{
				if (reserve != null && reserve.Status == ReserveStatus.New)
				{
					if (Controllers.GetReservesOperations().ReserveChangeTableAndDate(reserve))
					{
						reserve.SaveChanges(token);
						// Reloads the order from the saved entity so the model reflects the
						// reserve change.
						order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Id));
					}
					// Returns even when the dialog was cancelled, so no table popup follows for a
					// New reserve.
					return;
				}
			}

			var selectedTables = ViewManager.ShowOrderTableSelectionPopup(order);

			if (selectedTables == null)
				return;

			var nearestReserve = selectedTables.GetNearestReserve();

			// No reserve on the chosen tables, so the move goes ahead directly with split
			// confirmation enabled.
			if (nearestReserve == null)
			{
				ChangeOrderOrProductSelectionTables(order, selectedTables, true, token);
				return;
			}

			var reserveIsBanquet = nearestReserve.Type == ReserveType.Banquet;

			// Each chooser item runs its action only when picked in ShowChooserPopup. A banquet
			// offers two options (ignore or cancel it), while a regular reserve adds a third that
			// attaches the order to the reserve.
			using (var chooser = ModelFactory.GetChooser<string>())
			{
				if (reserveIsBanquet)
				{
					chooser
					    .AddItem(OrderMoveOperationsLocalResources.MoveOrderIgnoreBanquet, () => ChangeOrderOrProductSelectionTables(order, selectedTables, true, token))
					    .AddItem(OrderMoveOperationsLocalResources.MoveOrderCancelBanquet, () => DeleteReserveAndChangeOrderTable(order, nearestReserve, selectedTables, token));
				}
				else
				{
					chooser
				 	   .AddItem(OrderMoveOperationsLocalResources.MoveOrderIgnoreReserve, () => ChangeOrderOrProductSelectionTables(order, selectedTables, true, token))
				 	   .AddItem(OrderMoveOperationsLocalResources.MoveOrderGuestCameReserve, () => ChangeOrderTableAndAttachToReserve(order, nearestReserve, selectedTables, token))
					   .AddItem(OrderMoveOperationsLocalResources.MoveOrderCancelReserve, () => DeleteReserveAndChangeOrderTable(order, nearestReserve, selectedTables, token));
				}

				ViewManager.ShowChooserPopup(chooser, CommonUILocalResources.Attention);
			}
		}

		/// <summary>
		/// Returns the chosen waiter on success, or null when a check fails, the user cancels, a
		/// permission is refused, or no order is created.
		/// </summary>
		public IWaiterModel ChangeOrderWaiter(IOrderModel order, bool copyDiscounts, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			// Runs first, so a not-started banquet order without a real waiter is refused before
			// the waiter search popup opens.
			if (!CheckCannotMoveAllPositionsOfNotStartedBanquet(order)) return null;
			var newWaiter = Controllers.GetWaiterOperations().SearchWaiter();
			if (newWaiter == null) return null;

			// The same waiter may be picked; with a partial selection that means a plain split,
			// which needs confirmation further down.
			var isWaiterChanged = !newWaiter.Equals(order.Waiter);
			var permissions = new List<Permission>();
			if (isWaiterChanged) permissions.Add(Permission.CAN_CHANGE_ORDER_WAITER);
			// Access to others' tables is needed only when all three hold: the new waiter is not
			// the current user, the section forbids waiters opening others' orders, and the two
			// are not in the same waiter team.
			if (!newWaiter.IsCurrentUser && !order.Section.RestaurantSection.WaiterCanOpenOthersOrders &&
			    !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, newWaiter.User))
				permissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);

			if (order.AllOrNoneOfProductsInMultipleSelection())
			{
				// Two or more orders across the order's tables means the table is already shared,
				// so the multiple-orders permission is required unless the current user holds it.
				if (order.Tables.SelectMany(t => t.Orders).AtLeast(2))
				{
					if (CurrentUser == null || !CurrentUser.Allowed(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE))
						permissions.Add(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
				}

				// ShowCheckPermissions returns null when the permissions are not granted, which
				// aborts before any change.
				if (permissions.Count > 0 &&
				    MessageBox.ShowCheckPermissions(permissions, true) == null)
					return null;

				if (isWaiterChanged)
					order.ChangeWaiter(newWaiter, token, false);

				return newWaiter;
			}

			// Partial selection: the selected products go into a new order on the same tables with
			// the new waiter. Keeping the same waiter is allowed only after the split
			// confirmation.
			if (isWaiterChanged || ConfirmSplitOrderWithoutTableNumberAndWaiterChange())
			{
				// A split always adds another order to the table, so this permission is demanded
				// unless the current user already has it.
				if (CurrentUser == null || !CurrentUser.Allowed(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE))
					permissions.Add(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);

				if (order.Builder.BillCancelledWithoutConfirmation)
				{
					if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetBillCancelledWithoutConfirmation()))
						permissions.Add(Permission.CAN_CANCEL_BILL);
				}

				if (permissions.Count > 0 &&
				    MessageBox.ShowCheckPermissions(permissions, true) == null)
					return null;

				// Passes a copy of the order's tables, no cooking place map, and position -1.
				var newOrder = CreateOrderAndMoveSelectedProductsToIt(order, new TableModelsList(order.Tables), newWaiter, null, token, -1);
				if (newOrder == null) return null;

				// No discounts to copy and no waiter change: the split is complete. The source
				// order is switched back to single selection.
				if (!copyDiscounts && !isWaiterChanged)
				{
					order.SetMode(OrderEditMode.SingleSelection);
					return newWaiter;
				}

				using (var newOrderModel = ModelFactory.AllOrders.GetOrderDisposable(newOrder))
				{
					if (copyDiscounts)
					{
						// Copying discounts needs a lock on the new order; if that lock fails the
						// method returns null even though the products were already moved.
						using (var lockHolder = newOrderModel.GetLock(token))
						{
							if (!lockHolder.IsSuccessLock)
								return null;

							newOrderModel.CopyAndSplitDiscounts(order, true, lockHolder.LockedObjects);
						}
					}

					if (isWaiterChanged)
						order.SetMode(OrderEditMode.SingleSelection);
				}
			}

			return newWaiter;
		}

		/// <summary>
		/// Guest count changes need CAN_CHANGE_GUEST_COUNT; the authorising user is reported in the
		/// change event.
		/// </summary>
		public void ChangeOrderGuestCount(IOrderModel order, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			var auth = MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT, false, false);
			if (auth == null) return;

			// Captured before the change so the event carries both the old and the new counts.
			var oldGuests = order.InitialGuestCount;
			var newGuests = ViewManager.ShowGuestCountPopup(false);
			if (!newGuests.HasValue)
				return;

			var count = newGuests.Value;
			var guestCount = order.Guests.Count;
			// The count cannot drop below the guests already in the order: with 3 guests, entering
			// 2 shows a message and changes nothing.
			if (count < guestCount)
			{
				MessageBox.ShowOk(OrderMoveOperationsLocalResources.ChangeGuestCountInvalidGuestCountMessage,
				                            OrderMoveOperationsLocalResources.ChangeGuestCountTitle);
				return;
			}

			SetOrderGuestCount(order, count, token);

			Services.FrontEvents.FireChangedOrderGuestCount(order.Builder, oldGuests, auth.User);
		}

		#endregion

		/// <summary>
		/// Returns the moved order's entity or the new split order's entity, or null when nothing
		/// moved. confirmSplit false skips the same-table split question, and position is handed to
		/// the new order's creation.
		/// </summary>
		public static IBaseOrderEntity ChangeOrderOrProductSelectionTables(IOrderModel order, TableModelsList newTables, bool confirmSplit, ILockedObjectsToken token, int position = -1)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (newTables == null) throw new ArgumentNullException(nameof(newTables));
			if (token == null) throw new ArgumentNullException(nameof(token));

			// Delivery orders have no table, so this throws instead of returning null.
			if (order.IsDeliveryOrder)
			{
				throw new NotSupportedException("Moving order to another table is not supported for delivery orders.");
			}
			var tablesChanged = !newTables.Equals(order.Tables);

			IReadOnlyDictionary<IProduct, (IRestaurantSection Product, IReadOnlyList<IRestaurantSection> Compound)> cookingPlaces = null;
			try
			{
				// Cooking places are recomputed only when the target tables lie in another
				// restaurant section. They use the selected root items, or every item of the order
				// when none is selected.
				if (!newTables.Section.RestaurantSection.Equals(order.Section.RestaurantSection))
				{
					var productsWithCompounds = order.GetSelectedOrderRootItems().ToList();
					cookingPlaces = productsWithCompounds.Count == 0
						? Services.Orders.CollectCookingPlaces(order.Builder.Items, newTables.Section.RestaurantSection)
						: Services.Orders.CollectCookingPlaces(productsWithCompounds, newTables.Section.RestaurantSection);
				}
			}
			catch (CookingPlaceTypeNotConfiguredException e)
			{
				MessageBox.ShowError(string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, newTables.Section.RestaurantSection.Name) + " " + e.Message);
				return null;
			}

			if (order.AllOrNoneOfProductsInMultipleSelection())
			{
				// Whole-order move to the tables it already has: nothing to do.
				if (!tablesChanged)
					return null;

				var listPermission = new List<Permission>();
				if(newTables.SelectMany(t => t.Orders).Any())
					listPermission.Add(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
				// Any non-deleted product whose state is past Added requires CAN_MOVE_PRINTED for
				// the whole order.
				if (order.NotDeletedProductsWithCompounds.Any(p => p.GetState() != OrderProductState.Added))
					listPermission.Add(Permission.CAN_MOVE_PRINTED);

				if (listPermission.Any() && 
					MessageBox.ShowCheckPermissions(listPermission, true) == null)
					return null;

				// Time-pay products are stopped before the move; a refusal aborts it.
				if (!Controllers.GetOrderOperations().StopTimePayProductIfNeed(order, OrderMoveOperationsLocalResources.ChangeTableForOrderTitle, token))
						return null;

				// Read before MoveToTables, so it reflects whether the first target table held
				// orders before this one arrived.
				var fromSelfServiceTerminal = newTables.First.Orders.Count > 0;

				// Guests are displayed only when the target section shows them and the order is a
				// table-service order.
				order.DisplayGuests = newTables.Section.RestaurantSection.ShowGuestsInOrder && order.Builder.IsTableServiceOrder();

				bool wasFastFoodOrder = order.IsFastFoodOrder;

				order.MoveToTables(newTables, token, cookingPlaceDictionary: cookingPlaces);

				// The move can turn the order into a fast food order or back, so the edit screen
				// is re-navigated to match.
				if (wasFastFoodOrder != order.Builder.IsFastFoodOrder())
				{
					ViewManager.NavigateToOrderEditIfPossible(order.Builder, false, false, token);
				}

				// Marks the order for the follow-up action on new orders and raises the
				// table-changed event.
				ModelFactory.AllOrders.NeedActionOnNewOrder.Add(order.Id);
				Events.OnOrderTableChanged(null, fromSelfServiceTerminal);

				return Services.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
			}

			// Partial selection: proceeds when tables differ, when no confirmation was requested,
			// or when the user confirms a same-table split.
			if (tablesChanged || !confirmSplit || ConfirmSplitOrderWithoutTableNumberAndWaiterChange())
			{
				var permissions = new List<Permission>();
				if (newTables.SelectMany(t => t.Orders).Any())
					permissions.Add(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
				if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetState() != OrderProductState.Added))
					permissions.Add(Permission.CAN_MOVE_PRINTED);
				// CAN_CANCEL_BILL is needed only when the bill was cancelled without confirmation
				// and some selected product carries that flag.
				if (order.Builder.BillCancelledWithoutConfirmation && order.ProductsWithCompoundsInMultipleSelection().Any(p=>p.GetBillCancelledWithoutConfirmation()))
					permissions.Add(Permission.CAN_CANCEL_BILL);

				if (permissions.Any() && 
					MessageBox.ShowCheckPermissions(permissions, true) == null)
					return null;

				// Unlike the whole-order path, time-pay products are stopped only when the tables
				// change and a selected one has started.
				if (tablesChanged &&
					order.ProductsInMultipleSelection().OfType<IOrderItemTimePayServiceModel>().Any(p => p.IsStarted) &&
					!Controllers.GetOrderOperations().StopTimePayProductIfNeed(order, OrderMoveOperationsLocalResources.ChangeTableForOrderTitle, token))
					return null;

				var fromSelfServiceTerminal = newTables.First.Orders.Count > 0;

				// The split order keeps the source order's waiter.
				var newOrder = CreateOrderAndMoveSelectedProductsToIt(order, newTables, order.Waiter, cookingPlaces, token, position);
				if (newOrder != null)
				{
					ModelFactory.AllOrders.NeedActionOnNewOrder.Add(newOrder.Id);
					Events.OnOrderTableChanged(null, fromSelfServiceTerminal);
					// The source returns to single selection only when the new order was created.
					order.SetMode(OrderEditMode.SingleSelection);
				}
				return newOrder;
			}

			return null;
		}

		#region ChangeOrderTable private

		/// <summary>
		/// When deleting the reserve fails, the order is not moved.
		/// </summary>
		private static void DeleteReserveAndChangeOrderTable(IOrderModel order, IReserveModel reserve, TableModelsList newTables, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			if (!Controllers.GetOrderOperations().DeleteReserve(reserve, true, token))
				return;

			ChangeOrderOrProductSelectionTables(order, newTables, true, token);
		}

		private static void ChangeOrderTableAndAttachToReserve(IOrderModel order, IReserveModel reserve, TableModelsList newTables, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			if (MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES, false, false) == null)
				return;

			// The reserve is marked as arrived and saved under its own lock. That lock is released
			// before the table move starts.
			using (var l = reserve.GetLock(token))
			{
				if (!l.IsSuccessLock)
					return;

				reserve.GuestCame();
				reserve.SaveChanges(l.LockedObjects);
			}

			ChangeOrderOrProductSelectionTables(order, newTables, true, token);
		}

		#endregion

		#region ChangeOrderWaiter private

		/// <summary>
		/// Creates a new order under the given waiter on the given tables, linked to the source as
		/// its parent, and moves the selected products into it; returns null when the card binding
		/// is refused or the order lock fails.
		/// </summary>
		private static IBaseOrderEntity CreateOrderAndMoveSelectedProductsToIt(IOrderModel order, TableModelsList tables, IWaiterModel waiter, IReadOnlyDictionary<IProduct, (IRestaurantSection Product, IReadOnlyList<IRestaurantSection> Compound)> cookingPlaceDictionary, ILockedObjectsToken lockedObjectsToken, int position)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (lockedObjectsToken == null) throw new ArgumentNullException(nameof(lockedObjectsToken));

			// Obtained before the order exists, so a cancelled client card prompt aborts without
			// creating anything.
			var applyQrTablesBinding = GetNewOrderToClientCardBindingAction(order);
			if (applyQrTablesBinding == null) return null;

			var orderHolder = ModelFactory.AllOrders.CreateOrder(waiter, tables.ToTablesList(), position, 1, order.Builder.OrderType,
			                                                     parentOrderId: order.Id);
			if (!orderHolder.IsSuccessLock)
				return null;

			using (orderHolder)
			{
				// Joins the caller's locks with the new order's locks so both binding and product
				// moves can write to either order.
				var lockedTokens = lockedObjectsToken.Concat(orderHolder.LockedObjects);
				// The card binding is applied to the new order before products are moved into it.
				applyQrTablesBinding(orderHolder.Target, lockedTokens);

				using (var newOrderModel = ModelFactory.AllOrders.GetOrderDisposable(orderHolder.Target))
				{
					order.MoveSelectedProductsToOrder(newOrderModel, lockedTokens, cookingPlaceDictionary: cookingPlaceDictionary);
					return Services.FrontEntities.TryGet<IBaseOrderEntity>(orderHolder.Target.Id);
				}
			}
		}

		/// <summary>
		/// Returns an action that binds the new order to a client card, a no-op action, or null to
		/// abort the split.
		/// </summary>
		private static Action<IBaseOrderEntity, ILockedObjectsToken> GetNewOrderToClientCardBindingAction(IOrderModel order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));

			Action<IBaseOrderEntity, ILockedObjectsToken> noAction = (_1, _2) => { };

			// With entry cards disabled the new order needs no binding.
			if (!ModelFactory.GroupSettings.EntryCardEnabled)
				return noAction;

			if (!order.EntryCardBinded)
			{
				// An unbound source order may still be split only by a user granted
				// CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD.
				return MessageBox.ShowCheckPermission(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD, false, false) != null
					       ? noAction
					       : null;
			}

			// In these two card modes a customer is entered and later added through the binding
			// controller. Other modes read a card whose track and payment limit are bound
			// directly, and the order is saved with the token.
			if (ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.BraratroCard5, EntryCardMode.Rms))
			{
				var customer = ViewManager.ShowBraratroCard5ClientCardInputPopup();
				if (customer == null)
					return null;

				return (newOrder, token) => Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(newOrder.Builder, customer, true, false);
			}

			var guest = ViewManager.ShowClientCardInputPopup();
			if (guest == null)
				return null;

			return (newOrder, token) =>
				   {
					   Services.Orders.BindToClientCard(newOrder.Builder, guest.AuthCardInfo.Track, guest.AuthCardInfo.PaymentsLimit);
					   newOrder.Builder.ToBaseOrder().Save(token);
				   };
		}

		#endregion
		#region ChangeOrderGuestCount

		/// <summary>
		/// Runs inside a batch update. When the guest list length changes, the last guest is
		/// selected; for example, going from 2 to 4 guests selects the fourth.
		/// </summary>
		private static void SetOrderGuestCount(IOrderModel order, int count, ILockedObjectsToken token)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (token == null) throw new ArgumentNullException(nameof(token));

			using (order.InBatchUpdate(token))
			{
				var guestCount = order.Guests.Count;
				order.SetGuestCount(count, token);

				if (guestCount != order.Guests.Count)
					order.SelectedItem = order.Guests[order.Guests.Count - 1];
			}
		}

		#endregion
		#region ChangeOrderWaiter && ChangeOrderTable

		/// <summary>
		/// True only when the user confirms splitting without changing table or waiter.
		/// </summary>
		private static bool ConfirmSplitOrderWithoutTableNumberAndWaiterChange()
		{
			return MessageBox.ShowOkCancel(OrderMoveOperationsLocalResources.SplitOrderWithoutTableNumberAndWaiterChangeQuestion, OrderMoveOperationsLocalResources.SplitOrderTitle);
		}

		private static bool HasOrderRealWaiter(IOrderModel order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (order.HasRealWaiter) return true;

			MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMoveDishesToOrderWithNullWaiter, CommonUILocalResources.Attention);
			return false;
		}

		/// <summary>
		/// Returns false, after a message, when the whole order would move, the order is linked to
		/// a reserve, and it has no real waiter yet.
		/// </summary>
		private static bool CheckCannotMoveAllPositionsOfNotStartedBanquet(IOrderModel order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (order.AllOrNoneOfProductsInMultipleSelection() && order.ReserveId != Guid.Empty && !order.HasRealWaiter)
			{
				MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMoveAllPositionsOfNotStartedBanquet, CommonUILocalResources.Attention);
				return false;
			}
			return true;
		}
		#endregion
	}
}
