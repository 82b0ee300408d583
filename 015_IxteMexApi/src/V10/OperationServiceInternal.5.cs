/*
 * Carries out order operations for the API service: manual and automatic delivery bill printing,
 * kitchen printing of order items, billing and bill cancellation, delayed cooking start, and
 * posting error, warning and notification messages. Each order operation takes a silent lock on
 * the order inside a using block and checks it with CheckLock. It then makes a builder from the
 * entity, runs its prechecks, calls into Services, and passes lockInfo.LockedObjects to any save
 * or service call. PrintDeliveryBillInternal is shared by manual delivery bill printing and by
 * item printing, and PrecheckBillOperation is shared by PrintBillCheque and BillOrder.
 * CheckDeliveryRestrictions returns the product id and cost in the shape HandleAutoAddition
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using ApiOrderStatus = IxteMex.Api.Data.Orders.OrderStatus;
using DeliveryBillPrintTimeOption = Brarovo.Data.DeliveryBillPrintTimeOption;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IOrderCookingItem = IxteMex.Api.Data.Orders.IOrderCookingItem;
using Permission = Brarovo.Data.Permission;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Prints the delivery bill on request, but only when the configured print time option is
		/// MANUALLY. With any other option it throws before taking a lock.
		/// </summary>
		private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order) {
			var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
			if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY) {
				throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print " +
																						$"time option is set to {deliveryBillPrintTimeOption.ToApi()}. Use " +
																						$"{nameof(DeliverySettings.DeliveryBillPrintTimeOption)} to check how should " +
																						"delivery bill be printed — manually or automatically.");
			}
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				if (PrintDeliveryBillInternal(user, orderBuilder)) {
					// The order is saved only when the delivery service reports true from
					// printing; otherwise the builder's changes are not saved here.
					orderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
				}
			}
		}

		/// <summary>
		/// Checks run in this order: the delivery must not be Delivered, Cancelled or Closed; every
		/// included item must be printed; a repeat print needs CAN_PRINT_BILL_AGAIN. The service's
		/// boolean is returned so the caller decides whether to save.
		/// </summary>
		private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order) {
			if (order.Delivery.Status.In(
				    DeliveryStatus.Delivered,
				    DeliveryStatus.Cancelled,
				    DeliveryStatus.Closed)) {
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id})" +
																						$" which delivery status is {order.Delivery.Status}.");
			}

			// One unprinted item among any number of printed ones is enough to reject the bill,
			// e.g. three included items with one unprinted.
			if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed())) {
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with " +
																						"non-printed items. Print items using " +
																						$"{nameof(IxteMex.Api.OperationService.PrintOrderItems)} before printing " +
																						"delivery bill.");
			}
			// IsPrintedBillActual marks a bill already printed for the current order state, so
			// printing again counts as a repeat and needs the extra permission.
			if (order.Delivery.IsPrintedBillActual) {
				EditSessionWriter.CheckPermission(
					user,
					"repeat delivery bill printing",
					Permission.CAN_PRINT_BILL_AGAIN);
			}
			return Services.Deliveries.PrintDeliveryBill(order);
		}

		/// <summary>
		/// Runs the delivery service's restriction check without background UI. When the result
		/// disallows the order, the user's CAN_BYPASS_DELIVERY_RESTRICTIONS permission is checked,
		/// with actionString describing the attempted action. The product id and cost from the
		/// service result are returned whatever Allow was.
		/// </summary>
		internal static (Guid? DeliveryServiceProductId, decimal? DeliveryCost) CheckDeliveryRestrictions(
			IDeliveryOrderBuilder orderBuilder,
			IUser user,
			string actionString) {
			var result = Services.Deliveries.CheckDeliveryRestrictions(
				orderBuilder,
				ServiceBackgroundRunner.Silent);
			if (!result.Allow) {
				EditSessionWriter.CheckPermission(
					user,
					actionString,
					Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
			}
			return (result.DeliveryServiceProductId, result.DeliveryCost);
		}

		/// <summary>
		/// Applies auto-added products and delivery cost to the builder, then applies web delivery
		/// cost as well when a web delivery restrictions provider is registered. Returns true if
		/// either step reported a change.
		/// </summary>
		internal static bool HandleAutoAddition(
			IDeliveryOrderBuilder orderBuilder,
			IUser user,
			Guid? deliveryServiceProductId,
			decimal? deliveryCost) {
			
			// Validator handed to the delivery service for each product it wants to auto-add. It
			// never returns false: a failed check throws, and both failures use the same reason
			// code.
			bool CheckCookingPlaceType(IProduct product, IRestaurantSection section) {
				if (product.CookingPlaceType == null) {
					throw new ConstraintViolationException(
						ConstraintViolationExceptionReason.DELIVERY_SERVICE_PRODUCT_WITHOUT_COOKING_PLACE_TYPE,
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) " +
						"because the product doesn't have cooking place type.");
				}
				// Having a cooking place type is not enough; the restaurant section must also
				// resolve a cooking place for that type and product.
				if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null) {
					throw new ConstraintViolationException(
						ConstraintViolationExceptionReason.DELIVERY_SERVICE_PRODUCT_WITHOUT_COOKING_PLACE_TYPE,
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) " +
						$"because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
				}
				return true;
			}

			var isOrderModified = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(
				orderBuilder,
				deliveryServiceProductId,
				user,
				CheckCookingPlaceType);
			if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider) {
				// Because |= is not short-circuiting, the web cost step runs even when the first
				// step already changed the order.
				isOrderModified |= Services.Deliveries.HandleDeliveryCostForWeb(
					orderBuilder,
					deliveryServiceProductId,
					deliveryCost,
					user,
					CheckCookingPlaceType);
			}
			return isOrderModified;
		}

		/// <summary>
		/// The remember flag passed to the message service is derived from expireTime by
		/// ShouldRemember. The warning and notification helpers below follow the same pattern and
		/// differ only in the message kind.
		/// </summary>
		private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime) {
			Services.Messages.AddErrorMessage(
				message,
				sender,
				expireTime,
				expireTime.ShouldRemember());
		}

		private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime) {
			Services.Messages.AddWarningMessage(
				message,
				sender,
				expireTime,
				expireTime.ShouldRemember());
		}

		private static void AddNotificationMessageImpl(
			string message,
			string sender,
			TimeSpan? expireTime) {
			Services.Messages.AddNotificationMessage(
				message,
				sender,
				expireTime,
				expireTime.ShouldRemember());
		}
		
		/// <summary>
		/// Sends the given order items to kitchen printing under the order lock. When the order is
		/// a delivery, the option is AT_COOKING_STARTED and no current bill is printed, it also
		/// prints the delivery bill and saves the order.
		/// </summary>
		private void PrintOrderItems(
			IUser user,
			IBaseOrderEntity order,
			IReadOnlyCollection<IOrderCookingItem> orderItems) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				var productsConverter = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder);

				// The conversion is materialised once, so the empty check, the deleted check and
				// the print call all see the same list.
				var products = productsConverter.ToList();

				if (products.IsEmpty()) {
					throw new ArgumentException("Products list is empty.", nameof(orderItems));
				}
				if (products.Any(product => product.IsDeleted())) {
					throw new ConstraintViolationException("Cannot print deleted items.");
				}

				EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.OrderItemsPrinting);
				// The checker is given a factory that builds MethodAccessDeniedException with this
				// method's name before the checker's own message.
				var printerSelection = new PluginPermissionChecker(
					user,
					message => new MethodAccessDeniedException(
						$"Method {OperationServiceName}.{nameof(PrintOrderItems)} was called " +
						message));
				var printResult = Services.Orders.CheckAndPrint(orderBuilder, products, printerSelection, lockInfo.LockedObjects);
				// Any result other than SUCCESS is turned into an EntityUsingException carrying
				// the service's error message.
				if (printResult.ResultType != ServicePrintResultType.SUCCESS) {
					throw new EntityUsingException(
						orderBuilder.Id,
						$"Order item products print operation failed: {printResult.ErrorMessage}.");
				}

				// Short-circuit order matters: the delivery bill is attempted only after the item
				// print succeeded and every cheaper condition holds. Exceptions from
				// PrintDeliveryBillInternal still propagate at this point.
				if (orderBuilder is IDeliveryOrderBuilder deliveryOrderBuilder &&
				    !deliveryOrderBuilder.Delivery.IsPrintedBillActual &&
				    Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED &&
				    PrintDeliveryBillInternal(user, deliveryOrderBuilder)) {
					deliveryOrderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
				}
			}
		}

		/// <summary>
		/// Both arguments are required. The printer is passed to PrinterService as an id and
		/// friendly-name pair.
		/// </summary>
		private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document) {
			if (printer == null) {
				throw new ArgumentNullException(nameof(printer));
			}
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}
			return PrinterService.PrintOnPrintingDevice(
				new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName),
				document);
		}

		/// <summary>
		/// Bills the order unless its entity status is already BILLED, then prints the bill cheque.
		/// The already-billed flag goes to the print manager, and printerSelection is true for
		/// every mode except ASK.
		/// </summary>
		private void PrintBillCheque(
			IUser user,
			IBaseOrderEntity order,
			PrinterSelectionMode printerSelectionMode) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				// Read from the entity before Bill runs, so it reflects the status the order had
				// when the call began.
				var isOrderAlreadyBilled = order.Status == OrderStatus.BILLED;
				if (!isOrderAlreadyBilled) {
					try {
						// The builder is not saved together with its entity here. A
						// BillOperationException is rethrown as EntityUsingException for the order
						// id, keeping the original message.
						Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockInfo.LockedObjects, skipSaveOfOrderWithEntity: true);
					} catch (BillOperationException e) {
						throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
					}
				}
				Print.PrintManager.Instance.PrintBill(
					orderBuilder,
					user,
					isOrderAlreadyBilled,
					printerSelection: printerSelectionMode != PrinterSelectionMode.ASK);
			}
		}

		/// <summary>
		/// Unlike PrintBillCheque, this always calls Bill, even for an order already BILLED, which
		/// then also needs CAN_PRINT_BILL_AGAIN. Returns the bill cheque as text laid out for
		/// tapeWidth.
		/// </summary>
		private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				if (orderBuilder.Status == OrderStatus.BILLED && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)) {
					throw new PermissionDeniedException(
						$"Printing bill cheque for order in status {ApiOrderStatus.Bill} " +
						$"requires permission {Permission.CAN_PRINT_BILL_AGAIN}",
						new[] { Permission.CAN_PRINT_BILL_AGAIN.Code },
						new[] { Permission.CAN_PRINT_BILL_AGAIN.LocalName });
				}
				try {
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockInfo.LockedObjects, skipSaveOfOrderWithEntity: true);
				} catch (BillOperationException e) {
					throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
				}
				return Print.PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
			}
		}

		/// <summary>
		/// When the DoNotAuthorizeBillCancellation setting is on, the precheck skips the
		/// CAN_CANCEL_BILL check and the same flag goes to the cancel call. The cash register call
		/// is started before the order's bill is cancelled.
		/// </summary>
		private void CancelBill(IUser user, IBaseOrderEntity order) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();

				var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
				PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
				Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockInfo.LockedObjects);
			}
		}

		/// <summary>
		/// Throws on the first failed rule: open status, not a delivery, right to bill someone
		/// else's order, CAN_PRINT_BILL, non-empty, all marks scanned, all items printed, banquet
		/// paid, waiter set, order type filled, then the bill-cancellation and sums check.
		/// </summary>
		private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder) {
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}
			// Another waiter's order may be billed by a member of the same waiter team or by a
			// user with CAN_PRINT_OTHERS_TABLES_BILL.
			if (user != orderBuilder.Waiter &&
			    !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) &&
			    !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
					new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code },
					new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName });
			}
			if (!user.Allowed(Permission.CAN_PRINT_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
					new[] { Permission.CAN_PRINT_BILL.Code },
					new[] { Permission.CAN_PRINT_BILL.LocalName });
			}
			// Order access permissions are checked only when the user is the order's own waiter.
			if (user == orderBuilder.Waiter) {
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}
			// The pattern binds the first non-deleted product without a selected commodity mark,
			// so only that product is named in the error.
			if (orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault() is var productWithoutSelectedMark and not null) {
				throw new ConstraintViolationException("Cannot print bill cheque for order " +
				                                       $"({orderBuilder.ToLogString()}) with unscanned product's mark ({productWithoutSelectedMark.ToLogString()}).");
			}
			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print " +
																							 "all order items with PrintOrderItemProducts method before.");
			}
			// Guid.Empty means the order has no reserve; otherwise only a banquet reserve must be
			// PAID before billing.
			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.PAID) {
					throw new ConstraintViolationException(
						$"Cannot print bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
				}
			}
			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}
			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Bill);
			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null, null);
		}

		/// <summary>
		/// Checks run in this order: not a delivery, status BILLED, CAN_CANCEL_BILL unless
		/// cancellation needs no confirmation, order access, no fiscalization error, banquet paid,
		/// waiter set.
		/// </summary>
		private void PrecheckCancelBillOperation(
			IUser user,
			IBaseOrder orderBuilder,
			bool unconfirmedBillCancellation) {
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}
			if (orderBuilder.Status != OrderStatus.BILLED) {
				throw new ConstraintViolationException(
					$"Cannot cancel bill for order in status {orderBuilder.Status}.");
			}
			// With unconfirmedBillCancellation true the permission check is skipped, but the
			// access and fiscalization checks below still apply.
			if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
					new[] { Permission.CAN_CANCEL_BILL.Code },
					new[] { Permission.CAN_CANCEL_BILL.LocalName });
			}
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);
			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				// Cancelling a bill requires a banquet reserve to be PAID. A reserve that is not a
				// banquet does not.
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.PAID) {
					throw new ConstraintViolationException(
						$"Cannot cancel bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
				}
			}
			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}

		/// <summary>
		/// Starts delayed cooking for already printed items of an open order: prints a serve
		/// cheque, then tells the order service to start cooking.
		/// </summary>
		private void StartProductsCooking(
			IUser user,
			IBaseOrderEntity order,
			IEnumerable<IOrderCookingItem> products) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				// Status is checked on the entity before a builder is made, so a closed order
				// fails without conversion.
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				var orderBuilder = order.CreateBuilder();
				var productsConverter = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder);

				var orderItems = productsConverter.ToList();

				if (orderItems.Count == 0) {
					throw new ArgumentException("Products list is empty", nameof(products));
				}

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				if (orderItems.Any(x => x.IsDeleted())) {
					throw new ConstraintViolationException("One or more products are deleted.");
				}

				// A missing PrintTime means the item never went to the kitchen, so a delayed start
				// is refused.
				if (orderItems.Any(x => !x.PrintTime.HasValue)) {
					throw new ConstraintViolationException(
						"One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}

				// A set CookingStartTime means cooking already began, and starting again is
				// rejected.
				if (orderItems.Any(x => x.CookingStartTime.HasValue)) {
					throw new ConstraintViolationException(
						"Cooking of one or more products already started. Cannot start cooking twice.");
				}

				// Only courses 2 through 20 qualify. For example, an item on course 1 is rejected
				// and one on course 2 passes.
				if (orderItems.Any(x => x.Course < 2 || x.Course > 20)) {
					throw new ConstraintViolationException(
						"One or more products have invalid course. Delayed cooking start is supported for courses [2; 20] only.");
				}

				// The serve cheque is printed before cooking is marked as started, using a printer
				// counter created from the order builder.
				Print.PrintManager.Instance.PrintProductsServeCheque(
					order,
					orderItems,
					Services.Orders.CreatePrinterCounter(orderBuilder));
				Services.Orders.StartProductsCooking(
					orderBuilder,
					orderItems,
					true,
					lockInfo.LockedObjects);
			}
		}
	}
}
