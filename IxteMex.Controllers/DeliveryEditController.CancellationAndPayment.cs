/*
 * Handles cancelling a delivery and paying it, plus helpers for auto-added products, guest removal
 * and open-price warnings. A delivery whose order is closed is cancelled by storno. One whose
 * order is still open is fast-cancelled. Each cancellation passes a chain of checks, confirmation,
 * authorization and cancel-info steps, and any of them can stop it silently. Only then does it
 * save pending edits inside a batch update and call the order operations, passing the shared
 * LockedObjectsToken. Payment first tries a silent fast close under a progress bar and falls back
 * to the cash page when that is not possible or the user asks for it.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Authorization;
using Brarovo.CashServer.Services.Data.Delivery;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PaymentExternalData;
using Brarovo.CashServer.Services.Data.Receipts;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Data.Bills;
using Brarovo.Data.PrintedReceipt;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Messages;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data.Authorization;
using Brarovo.Data.Deliveries;
using DeliveryCancellationParams = Brarovo.CashServer.Services.Data.Deliveries.DeliveryCancellationParams;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using Brarovo.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.Dialogs.BaseOrder;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Cheques;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Common;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Deliveries;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Main;
using IxteMex.Common.Ui.MvcFramework.Dialogs.OrderItems;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Orders;
using IxteMex.Common.Ui.MvcFramework.Dialogs.Payments;
using IOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using System.Windows;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Delivery edit controller implementation.
	/// </summary>
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
	{
		private static readonly TimeSpan WarnInterval = TimeSpan.FromMinutes(5);

		/// <summary>
		/// A non-null result from the permission dialog counts as the permission being granted.
		/// </summary>
		private bool CanCurrentUserCancelDelivery()
		{
			return MessageBox.ShowCheckPermission(Permission.DELIVERY_CANCEL_DELIVERY_ORDER) != null;
		}
		/// <summary>
		/// Cancels a delivery whose order is already closed by reversing it. Each gate returns
		/// without any message of its own when it fails: the terminal check, the optional
		/// confirmation, authorization, then the pre-cancel info. When isConfirm is true, the
		/// caller has already confirmed and the dialog is skipped.
		/// </summary>
		private void CancelDeliveryWithStorno(bool isConfirm)
		{
			if(!orderOperations.CheckCanStornoOrderOnCurrentTerminal(delivery.LockedOrderInfo.BaseOrder))
			{
				return;
			}
			// Records the delivery's current input validity before the cancellation changes
			// anything.
			cacheIsValidDeliveryDataInput.Item2 = delivery.IsValidDeliveryDataInput;
			// The closed-order path passes true to these order operations, where the opened-order
			// path passes false.
			if(!isConfirm && !orderOperations.ConfirmFastCancelOrder(delivery.LockedOrderInfo.BaseOrder, true))
			{
				return;
			}
			IAuthData authData = orderOperations.CanUserFastCancelOrder(delivery.LockedOrderInfo.BaseOrder, true);
			if(authData == null)
			{
				return;
			}
			OrderCancelInfo info = orderOperations.BeforeFastCancelClosedOrder(delivery.LockedOrderInfo.BaseOrder, authData);
			if(info == null)
			{
				return;
			}
			// Pending edits are saved inside the same batch update that runs the storno.
			using(delivery.BatchUpdate())
			{
				SaveChanges();
				// The closed order is added to or refreshed in the model's closed-order list, and
				// that model entry is what gets reversed. The cancel info and authorization come
				// from the gates above.
				orderOperations.StornoOrder
				(
					ModelFactory.AllOrders.AddOrUpdateClosedOrder(delivery.LockedOrderInfo.BaseOrder),
					false, //do not show message box in OrderOperationService 'StornoOrder'
					true,
					LockedObjectsToken,
					orderCancelInfo: info,
					authData: authData
				);
			}
		}

		/// <summary>
		/// Already printed, not deleted products need deletion info before cancelling. Info that
		/// was already collected is reused. Otherwise it is collected with the cancellation comment
		/// and whether the authorized user may delete printed items. A missing or negative result
		/// aborts before anything is saved.
		/// </summary>
		public void FastCancelDeliveryWithOpenedOrder(OrderCancelInfo info)
		{
			if (Services.Orders.HasPrintedNotDeletedProducts(delivery.Order.Builder.ToBaseOrder()))
			{
				info.DeleteOrderItemInfo = info.DeleteOrderItemInfo ?? orderOperations.CollectDeletionInfo(delivery.Order.NotDeletedProductsWithCompounds, info.DeliveryCancellationParams.Comment, true, info.AuthData.User.Allowed(Permission.CAN_DELETE_PRINTED));
				
				if (info.DeleteOrderItemInfo == null || !info.DeleteOrderItemInfo.Result)
				{
					return;
				}
			}
			
			// The flag stays set for the rest of the cancellation and is cleared by the disposable
			// on every exit, including the early return and exceptions.
			isCancellingDelivery = true;

			using (Disposable.Create(() => isCancellingDelivery = false))
			{
				using (delivery.BatchUpdate())
				{
					SaveChanges();

					// If the fast cancel fails, the method returns without navigating, so the edit
					// screen stays open.
					if (!orderOperations.TryFastCancelOpenedOrder(delivery.Order, info, LockedObjectsToken))
					{
						return;
					}

					// Reloads the stored entity so the delivery model shows the cancelled state
					// and its customer.
					var deliveryEntity = Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Builder.Id);
					delivery.Update(deliveryEntity, deliveryEntity.Delivery.GetCustomer());
				}
			}
			
			ViewManager.NavigateToDeliveriesScreenView(true, true);
		}

		/// <summary>
		/// Cancels a delivery whose order is still open. Two cafe-session checks can both run for
		/// one order. One is needed when the order cannot be deleted outside a session. The other
		/// is needed when the order was prepaid.
		/// </summary>
		private void CancelDeliveryWithOpenedOrder(bool isConfirm)
		{
			if (delivery.Order == null)
				throw new InvalidOperationException("deliveryClone.Order cannot be null");
			if (!Services.Orders.CanDeleteOutOfSession(delivery.Order.Builder) && !orderOperations.PrepareDeleteAndCheckCafeSession(true))
				return;
			if (delivery.Order.Builder.WasPrepaid && !orderOperations.PrepareDeleteAndCheckCafeSession(false))
				return;

			cacheIsValidDeliveryDataInput.Item2 = delivery.IsValidDeliveryDataInput;
			if (!isConfirm && !orderOperations.ConfirmFastCancelOrder(delivery.Order.Builder, false))
			{
				return;
			}

			IAuthData authData = orderOperations.CanUserFastCancelOrder(delivery.Order.Builder, false);
			if(authData == null)
			{
				return;
			}
			OrderCancelInfo info = orderOperations.BeforeFastCancelOpenedOrder(delivery.Order, authData);
			if(info == null)
			{
				return;
			}
			// Item1 is true only while the fast cancel runs and is set back to false after it
			// returns.
			cacheIsValidDeliveryDataInput.Item1 = true;
			FastCancelDeliveryWithOpenedOrder(info);
			cacheIsValidDeliveryDataInput.Item1 = false;
		}

		private sealed partial class BlackListAddress
		{
			/// <summary>
			/// Address parts compared by Equals. The street is compared as an entity and the rest
			/// as strings.
			/// </summary>
			private readonly string line1;
			private readonly string line2;
			private readonly IStreet street;
			private readonly string house;
			private readonly string building;
			private readonly string flat;

			/// <summary>
			/// Strings are compared ordinally, and two nulls count as equal. The street uses the
			/// entity equality comparer.
			/// </summary>
			private bool Equals(BlackListAddress other) =>
				EntityEqualityComparer.Default.Equals(street, other.street) &&
				string.Equals(house, other.house) &&
				string.Equals(building, other.building) &&
				string.Equals(flat, other.flat) &&
				string.Equals(line1, other.line1) &&
				string.Equals(line2, other.line2);

			/// <summary>
			/// Returns false for null, true for the same instance, and otherwise compares fields
			/// when obj is a BlackListAddress.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is null)
					return false;
				if (ReferenceEquals(this, obj))
					return true;
				return obj is BlackListAddress && Equals((BlackListAddress) obj);
			}
		}

		#region Helpers

		/// <summary>
		/// Handles autoaddition and deliveryCost.
		/// </summary>
		/// <param name="conditionResult">Condition check result.</param>
		/// <returns>True if the order sum changed or the order has no items left.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="conditionResult"/> is <see langword="null"/>.</exception>
		private bool HandleAutoAdditionAndDeliveryCost(CheckConditionResult conditionResult)
		{
			if(conditionResult == null) throw new ArgumentNullException(nameof(conditionResult));

			// The full sum before changes is kept so that ShowWarningIfSumChanged and the return
			// value can compare against it.
			decimal oldSum = Services.Orders.GetFullSum(delivery.Builder);
			// Dish ids of multi-selected products, used after the model update to select matching
			// products again. Null when the delivery has no order model.
			var savedProductsInMultipleSelection = delivery.Order?.ProductsInMultipleSelection().Select(product => product.Dish.Id);

			// Cooking-place checks are delegated to the order operations for every product the
			// service adds.
			bool modified = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(
				delivery.Builder,
				conditionResult.DeliveryServiceProductId,
				CurrentUser,
				(product, cookingPlace) => orderOperations.CheckProductCookingPlace(product, cookingPlace)
			);

			// The web cost step runs only when a web delivery restrictions provider exists. The |=
			// keeps modified true if either step changed the builder.
			if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
			{
				modified |= Services.Deliveries.HandleDeliveryCostForWeb(
					delivery.Builder,
					conditionResult.DeliveryServiceProductId,
					conditionResult.DeliveryCost,
					CurrentUser,
					(product, cookingPlace) => orderOperations.CheckProductCookingPlace(product, cookingPlace)
				);
			}

			// With no change, the order model is not rebuilt and no warning is shown.
			if (!modified)
				return false;

			// Rebuilds the order model from the builder and marks the order dirty so the change is
			// saved later.
			delivery.Order.Update(delivery.Order.Builder.ToBaseOrder());
			delivery.OrderIsDirty = true;

			if (savedProductsInMultipleSelection != null)
				delivery.Order?.Products.Where(product => savedProductsInMultipleSelection.Contains(product.Dish.Id)).ForEach(product =>
					product.SelectWithChildren());

			decimal newSum = Services.Orders.GetFullSum(delivery.Builder);
			ShowWarningIfSumChanged(oldSum);

			if (delivery.Builder.Items.Count == 0)
				MessageBox.ShowOk(string.Format(BrdLocalResources.OrderItemsAreEmpty), BrdLocalResources.DeliveryMessagesCaption);

			// For example, a sum that goes from 100 to 120 returns true. A sum that stays at 100
			// while items remain returns false. An order left with no items returns true whatever
			// the sums are.
			return oldSum != newSum || delivery.Builder.Items.Count == 0;
		}

		/// <summary>
		/// Without split between persons, the guest is simply deleted. With the split, the index to
		/// select is computed before the deletion. It is then used on the visible items left, or
		/// the first guest is selected when no items are visible.
		/// </summary>
		private void RemoveGuest(IOrderItemGuestModel guest)
		{
			if (!delivery.SplitBetweenPersons)
			{
				delivery.Order.DeleteGuest(guest, LockedObjectsToken);
			}
			else
			{
				int selectedIndex = delivery.Order.GetNewIndexAfterGuestRemoving();
				delivery.Order.DeleteGuest(guest, LockedObjectsToken);
				delivery.Order.SelectedItem = delivery.Order.CurrentVisibleOrderItemsLinear.Count > 0
					? delivery.Order.CurrentVisibleOrderItemsLinear[selectedIndex]
					: delivery.Order.Guests[0];
			}
		}

		/// <summary>
		/// Removes up to count guests from the end, preferring the last guest that has no products,
		/// compounds or combos. For example, with guests A(items), B(empty), C(items), count 2 and
		/// no forced removal, B is removed first. The second pass finds no empty guest and stops.
		/// </summary>
		private void RemoveLastGuests(int count, bool allowForcedGuestRemove)
		{
			while (count-- > 0)
			{
				var guestToRemove =
					delivery.Order.Guests.LastOrDefault(guest => guest.ProductsWithCompoundsAndCombos.IsEmpty());
				if (guestToRemove == null && !allowForcedGuestRemove)
					return;

				// Forced removal takes the last guest even if it has items, after moving those
				// items to the last other guest. It stops when there is no other guest.
				if (guestToRemove == null)
				{
					guestToRemove = delivery.Order.Guests.LastOrDefault();
					if (guestToRemove == null)
						return;

					var guestToMoveTo = delivery.Order.Guests.LastOrDefault(guest => !guest.Equals(guestToRemove));
					if (guestToMoveTo == null)
						return;

					//move all products and combos to the last remaining guest
					var combos = guestToRemove.ProductsWithCompoundsAndCombos.Where(i => i is IOrderItemComboModel);
					var productsToMove = guestToRemove.ProductsWithCompounds.Concat(combos).ToArray();
					delivery.Order.MoveProductsToAnotherGuest(guestToMoveTo, productsToMove, LockedObjectsToken);
				}

				RemoveGuest(guestToRemove);
			}
		}

		private void PayDelivery()
		{
			// && binds tighter than ||. Payment is refused when there is no order, or when the
			// order cannot be paid and payment must happen before sending.
			if (delivery.Order == null || !delivery.Order.CanPay && delivery.PaymentBeforeSendDelivery)
			{
				throw new InvalidOperationException("Cannot pay delivery");
			}

			var deliveryOrder = (IDeliveryOrderEntity) delivery.Order.Builder.ToBaseOrder();

			var deliveryAdditionalPaymentData = delivery.GetDeliveryAdditionalPaymentData();

			OrganizationDetailsInfo organizationDetailsInfo = delivery.GetOrganizationDetailsInfo();

			// The silent close runs only if the order qualifies for a fast close and the
			// before-pay print step succeeds. Otherwise control goes straight to the cash page.
			if (CheckCanBeFastClosed(deliveryOrder, deliveryAdditionalPaymentData, organizationDetailsInfo) && orderOperations.PrintOrderOnPayIfNeeded(delivery.Order.Builder, AutoServicePrintTimeOption.BEFORE_PAY, LockedObjectsToken, ViewManager.PermissionChecker, ViewManager.BackgroundRunner))
			{
				var result = default(bool);
				try
				{
					var builder = delivery.Order.Builder;
					// A missing session falls back to the default cash register, and a missing
					// cheque cashier falls back to the current user.
					var session = Services.FrontEntities.TryGet<ICafeSession>(deliveryOrder.SessionId);
					var cashRegistry = session?.CashRegister ?? Services.LocalDevices.DefaultCashRegister;
					var cashier = Services.LocalDevices.TryGetChequeCashier(session, cashRegistry, CurrentUser);
					// The order's processed payments cover it, so it is closed as the cash server closes a
					// paid order (IOrderService.FastOrderClose: bill if needed, cheque, close).
					result = ViewManager.ExecuteWithProgressBar(output => Services.Orders.FastOrderClose(builder, cashier ?? CurrentUser,
							ViewManager.PermissionChecker, ViewManager.BackgroundRunner, null, LockedObjectsToken, null, cashRegistry,
							ViewManager.CallerDeterminator, true, output, organizationDetailsInfo: organizationDetailsInfo),
						PaymentPageLocalResources.ExecutingPaymentOperation);
				}
				catch (BrarovoException ex)
				{
					// BrarovoException is treated as a failed close. Other exceptions propagate.
					Log.Warn("Silent order payment was not successful", ex);
					result = false;
				}

				// The entity is re-read whether or not the close succeeded, so the model matches
				// what was stored.
				deliveryOrder = Services.FrontEntities.Get<IDeliveryOrderEntity>(deliveryOrder.Id);
				delivery.Update(deliveryOrder, delivery.BaseDelivery.GetCustomer());
				if (result)
				{
					ILockHolder lockHolder;
					bool deliveryStatusChanged;
					// The lock is held only while the delivery is processed after closing. The
					// entity is then read again to pick up that processing.
					using (lockHolder = Services.Locks.GetLockSilent(LockedObjectsToken, deliveryOrder))
					{
						deliveryStatusChanged = deliveryOperationsController.ProcessDeliveryAfterOrderClose(delivery, null, true, lockHolder.LockedObjects);
					}
					deliveryOrder = Services.FrontEntities.Get<IDeliveryOrderEntity>(deliveryOrder.Id);
					delivery.Update(deliveryOrder, delivery.BaseDelivery.GetCustomer());

					if (!deliveryStatusChanged)
					{
						// With no status change, the edit screen is reopened on the refreshed
						// delivery.
						ViewManager.NavigateToDeliveryEdit(deliveryOrder, deliveryOrder.Delivery.GetCustomer(), false, null, false, null);
						return;
					}

					// True also when the filtered list is empty, because All returns true for an
					// empty sequence.
					var allFilteredAreCurrent = ModelFactory.Deliveries.SelectedTimeIntervalFilteredDeliveries.All(d => d.Id == delivery.Id);
					ViewManager.NavigateToDeliveriesScreenView(allFilteredAreCurrent, false);
					return;
				}
				
				// After a failed silent close, answering No returns to the deliveries screen.
				// Answering Yes falls through to the cash page.
				if(!ViewManager.MessageBox.ShowYesNo(PaymentPageLocalResources.FastDeliveryPaymentFailed, CommonUILocalResources.Warning))
				{
					ViewManager.NavigateToDeliveriesScreenView(false, false);
					return;
				}
			}

			ViewManager.TryNavigateToCashPageOrBackSafe(
				delivery.Order.Builder,
				true,
				true,
				false,
				LockedObjectsToken,
				deliveryAdditionalPaymentData,
				organizationDetailsInfo,
				null,
				null);
		}

		/// <summary>
		/// Returns false at the first rule the order breaks. The rules cover a bill in progress or
		/// shutdown, a waiter station or order splitting, any extra payment or organization data,
		/// purchase items, and unprocessed items. Paid and result sums must match, and the terminal
		/// must be allowed to close the order. Each payment must also fit its type.
		/// </summary>
		private bool CheckCanBeFastClosed(IBaseOrder baseOrder, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, OrganizationDetailsInfo organizationDetailsInfo)
		{
			if(baseOrder.BillInProgress || baseOrder.IsShutdownOnClosing)
				return false;
			
			if(Services.LocalDevices.IsWaiterStation || Services.Orders.NeedToSplitOrderBySettings(Controller.Services.Config.Group.Current))
				return false;

			if (deliveryAdditionalPaymentData != null)
				return false;
			if (organizationDetailsInfo != null)
				return false;
			if (baseOrder.Items.WithIncludedChildren().Any(entry => entry.Dish.IsForPurchase))
				return false;
			if (!Services.Orders.AllItemsProcessed(baseOrder))
				return false;

			// The sums must match exactly, so an order that is paid too much or too little is sent
			// to the cash page.
			if (Services.Orders.GetProcessedPaymentSum(baseOrder) !=
				Services.Orders.GetResultSum(baseOrder, null, null, null))
				return false;
			if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(baseOrder))
				return false;

			var payments = baseOrder.Payments;
			// For example, a card payment of 500 on an order where only 450 of items may be paid
			// by card fails the check.
			foreach (IPaymentItem payment in payments)
			{
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);
				var appliedDiscountItems =
					Services.Discounts.ApplyOrGetFixedDiscounts(baseOrder, orderPrices).ToList();
				var taxInfos = Services.PriceList.CalculateOrGetFixedTaxInfos(baseOrder, orderPrices, appliedDiscountItems);
				var sum = Services.Payment.GetItemsSumCompatibleWithPayment(
					payment.Type,
					appliedDiscountItems,
					baseOrder,
					orderPrices,
					taxInfos);
				if (payment.Sum > sum)
					return false;
			}

			// Logs the controller's current delivery and order model, not the baseOrder argument.
			Log.InfoFormat("Fast close is possible: delivery [{0}] order [{1}].", delivery, delivery.Order);
			return true;
		}
		#endregion

		/// <returns>Returns <see langword="true"/> if there is at least one item in the order with error due to open price product.</returns>
		private bool CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict()
		{
			// Null when there is no delivery or order, which counts as no conflict.
			var unpurchasedProductList = delivery?.Order?.GetBuilderProductsWithOpenPriceConflict().ToList();

			if (unpurchasedProductList != null && unpurchasedProductList.Any())
			{
				string productList = string.Join(", ", unpurchasedProductList.Select(item => item.GetLocalizedName()).Distinct());
				// The singular or plural message is chosen by the number of items, not distinct
				// names. Two lines of one product give the plural message with one name.
				string message = string.Format(unpurchasedProductList.Count == 1
						? OrderScreenLocalResources.OrderItemOpenPricePurchaseConflict
						: OrderScreenLocalResources.OrderItemsOpenPricePurchaseConflict, productList);
				MessageBox.ShowOk(message, CommonUILocalResources.Warning);
				return true;
			}

			return false;
		}
	}
}
