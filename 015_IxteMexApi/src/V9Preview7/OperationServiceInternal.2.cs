/*
 * Implements bill printing, bill cancellation, delayed cooking start, banquet and reserve cheque
 * printing, and order payment for the API service. Most operations take a lock through
 * GetLockSilent, confirm it with CheckLock, and create an order builder. A precheck then throws on
 * the first rule the order breaks, and only after that do the order service and print manager run,
 * receiving the locked objects. PrecheckBillOperation guards both PrintBillCheque and BillOrder,
 * and PrecheckCancelBillOperation guards CancelBill. PayOrder delegates to
 * PayOrderAndPayOutOnUser, which pays locally under the lock or forwards the payment to the main
 * cash after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Cache.Storage;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Modifications;
using Brarovo.CashServer.Services.Data.Orders.PromotionActions;
using Brarovo.CashServer.Services.Data.Orders.RootItemAmendments;
using Brarovo.CashServer.Services.EditSession;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityExtension.Common;
using Brarovo.CashServer.Services.EntityExtension.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.GuestServing;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.CrmHubHelpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Orders.BarcodesValidation;
using Brarovo.CashServer.Services.Orders.Checks;
using Brarovo.CashServer.Services.PriceList;
using Brarovo.CashServer.Services.RfidCash;
using Brarovo.CashServer.Services.Traceability;
using Brarovo.CashServer.Services.Validation.DeliveryOrder;
using Brarovo.CashServer.Services.Validation.DeliveryOrder.Commons;
using Brarovo.Framework.Attributes.GuardProxy;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Serialization.Json;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Common.Orders.FiscalDocument;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Fiscalization;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Orders.Modifications;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview6.FiscalDocument;
using IxteMex.Api.V9Preview7.Extensions;
using Brarovo.Data.InventorySalesOperations;
using Brarovo.Xml.FiscalService;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Printing;
using IxteMex.Api.Print;
using Guest = IxteMex.Api.Data.Common.Guest;
using Permission = Brarovo.Data.Permission;
using PriceCategory = IxteMex.Api.Data.Common.PriceCategory;
using PrintReceiptType = IxteMex.Api.Print.ReceiptType;
using IxteMex.Api.Data.Print;
using PrintedReceiptsNamesCollection = IxteMex.Api.Data.Printing.PrintedReceiptsNamesCollection;
using OrderStatus = IxteMex.Api.Data.Orders.OrderStatus;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using Brarovo.CashServer.Services.TailoredOrders;
using Brarovo.CashServer.Services.TailoredOrders.PrepareData;
using IxteMex.Api.Data.View.Orders;

namespace IxteMex.Api.V9Preview7 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Bills the order unless it is already in Billed status, then prints the bill cheque. The
		/// last print argument is true for every printer selection mode except
		/// SetupAndShowPrintDialog.
		/// </summary>
		private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode) {
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				// Read from the entity before any billing, so the flag passed to the print manager
				// reflects the status the order had when this call started.
				bool isAlreadyBilled = order.Status == CashServer.Services.Data.OrderStatus.Billed;
				if (!isAlreadyBilled) {
					try {
						Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
					} catch (BillOperationException e) {
						throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
					}
				}

				PrintManager.Instance.PrintBill(orderBuilder, user, isAlreadyBilled,
					printerSelectionMode != PrinterSelectionMode.SetupAndShowPrintDialog);
			}
		}

		/// <summary>
		/// Bills the order and returns the bill cheque text for the given tape width instead of
		/// printing it. Bill is called here whatever the status, so an order already in Billed
		/// status gets through only when the user holds CAN_PRINT_BILL_AGAIN.
		/// </summary>
		private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth) {
			string result;
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				if (orderBuilder.Status == CashServer.Services.Data.OrderStatus.Billed && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)) {
					// The exception carries the permission code and its local name as parallel
					// single-element arrays, matching the other permission failures in this class.
					string message = $"Printing bill cheque for order in status {OrderStatus.Billed} requires permission {Permission.CAN_PRINT_BILL_AGAIN}";
					throw new PermissionDeniedException(message,
						new[] {Permission.CAN_PRINT_BILL_AGAIN.Code},
						new[] {Permission.CAN_PRINT_BILL_AGAIN.LocalName});
				}

				try {
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				} catch (BillOperationException e) {
					throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
				}

				result = PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
			}

			return result;
		}

		/// <summary>
		/// Cancels the bill of a billed order. DoNotAuthorizeBillCancellation is read once and
		/// passed both to the precheck, where it waives the CAN_CANCEL_BILL requirement, and to the
		/// order service's CancelBill. The cash register call is made before the cancellation,
		/// while the builder is still in its billed state.
		/// </summary>
		private void CancelBill(IUser user, IBaseOrderEntity order) {
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				var orderBuilder = order.CreateBuilder();
				var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
				PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
				Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Throws on the first rule the order breaks before billing, so the exception reported
		/// depends on the order of these checks. Passing every check leaves the builder ready for
		/// Bill.
		/// </summary>
		private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder) {
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}

			// Example: a user who is neither the waiter nor in the waiter's team passes only with
			// CAN_PRINT_OTHERS_TABLES_BILL. The waiter or a teammate skips this permission, but
			// everyone still needs CAN_PRINT_BILL below.
			if (user != orderBuilder.Waiter
			    && !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter)
			    && !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
					new[] {Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code},
					new[] {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName});
			}

			if (!user.Allowed(Permission.CAN_PRINT_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
					new[] {Permission.CAN_PRINT_BILL.Code},
					new[] {Permission.CAN_PRINT_BILL.LocalName});
			}

			// Order access permissions are checked only for the waiter. Other users were already
			// cleared by the team rule or by CAN_PRINT_OTHERS_TABLES_BILL above.
			if (user == orderBuilder.Waiter) {
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}

			// Any not-deleted product still lacking its commodity mark blocks billing. Only the
			// first such item is named in the message.
			var productOrderItemBuilder = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
			if (productOrderItemBuilder != null) {
				throw new ConstraintViolationException(
					$"Cannot print bill cheque for order ({orderBuilder.ToLogString()}) with unscanned product's mark ({productOrderItemBuilder.ToLogString()}).");
			}

			// Every item must have been printed before the bill cheque is allowed.
			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
				throw new ConstraintViolationException(
					"Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");
			}

			// Guid.Empty means the order has no reserve. A linked banquet must be in Closed
			// status, while a non-banquet reserve does not block billing.
			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.Closed) {
					throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.", reserve.Status.ToApiReserveStatus());
				}
			}

			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}

			// Closing-time checks run last: the order type must be filled where required, and then
			// the bill-cancelled and result-sums check runs against the user.
			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.ForClosing);
			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user);
		}

		/// <summary>
		/// Validates bill cancellation. Only non-delivery orders in Billed status qualify, and
		/// CAN_CANCEL_BILL is required only when unconfirmedBillCancellation is false. Unlike the
		/// billing precheck, access permissions are checked for every user, and any linked reserve,
		/// banquet or not, must be Closed.
		/// </summary>
		private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation) {
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}

			if (orderBuilder.Status != CashServer.Services.Data.OrderStatus.Billed) {
				throw new ConstraintViolationException($"Cannot cancel bill for order in status {orderBuilder.Status}.");
			}

			if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
					new[] {Permission.CAN_CANCEL_BILL.Code},
					new[] {Permission.CAN_CANCEL_BILL.LocalName});
			}

			// Runs after the status and permission checks. An order reported with a fiscalization
			// error stops the cancellation here.
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserveEntity = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserveEntity.Status != ReserveStatus.Closed) {
					throw new ConstraintViolationException($"Cannot cancel bill cheque for banquet in status {reserveEntity.Status.ToApiReserveStatus()}.");
				}
			}

			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}

		/// <summary>
		/// Starts delayed cooking for the chosen products of an open order. The API items are first
		/// converted against the builder, and each converted item must then pass every check below
		/// before anything is printed or changed.
		/// </summary>
		private void StartProductsCooking(IUser user, IBaseOrderEntity order, IEnumerable<IOrderCookingItem> products) {
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				var orderBuilder = order.CreateBuilder();

				var orderCooking = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();

				// The count is taken after conversion, so an empty converted list raises
				// ArgumentException naming the products parameter.
				if (orderCooking.Count == 0) {
					throw new ArgumentException("Products list is empty", nameof(products));
				}

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				// A single deleted, unprinted or already-cooking item rejects the whole request.
				// No partial start is made.
				if (orderCooking.Any(cookingItem => cookingItem.Order.Deleted)) {
					throw new ConstraintViolationException("One or more products are deleted.");
				}
				if (orderCooking.Any(cookingItem => !cookingItem.Order.MetaProperties.PrintedAtPrecheck)) {
					throw new ConstraintViolationException(
						"One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}
				if (orderCooking.Any(cookingItem => cookingItem.CookingIsStarted)) {
					throw new ConstraintViolationException(
						"Cooking of one or more products already started. Cannot start cooking twice.");
				}
				// The course bounds are inclusive. Example: a product with no course number, or a
				// course below WAITER_COURSE_NUMBER or above MAX_COURSE_NUMBER, fails the whole
				// request.
				if (orderCooking.Any(cookingItem =>
					!cookingItem.Order.CourseNo.HasValue ||
					cookingItem.Order.CourseNo.Value < EditSessionWriter.WAITER_COURSE_NUMBER ||
					cookingItem.Order.CourseNo.Value > EditSessionWriter.MAX_COURSE_NUMBER)) {
					throw new ConstraintViolationException(
						"One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.",
						20);
				}
				// The serve cheque is printed before cooking is marked started, using a printer
				// counter created from the builder.
				PrintManager.Instance.PrintProductsServeCheque(order, orderCooking, Services.Orders.CreatePrinterCounter(orderBuilder));

				// The cooking start is recorded under the held lock, with the converted items
				// passed in rather than the API ones.
				Services.Orders.StartProductsCooking(orderBuilder, orderCooking, true, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Prints the preliminary banquet cheque for a reserve that is in Expected status, is a
		/// banquet, and has a non-empty order id. The lock is taken on the reserve itself, and the
		/// linked order is loaded only to confirm that it has included items.
		/// </summary>
		private void PrintBanquet(IUser user, IReserveEntity reserve) {
			using (ILockHolder lockHolder = GetLockSilent(reserve)) {
				CheckLock(lockHolder);
				if (reserve.Status != ReserveStatus.Expected) {
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
				}
				if (!reserve.IsBanquet) {
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
				}
				if (reserve.OrderId == System.Guid.Empty) {
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
				}

				var orderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				if (Services.Orders.GetIncludedItems(orderEntity).IsEmpty()) {
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
				}
				PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		/// <summary>
		/// Takes no lock. It only checks that the reserve is in Expected status before printing its
		/// table reservation info.
		/// </summary>
		private static void PrintTableReservedCheque(IUser user, IReserve reserve) {
			if (reserve.Status != ReserveStatus.Expected) {
				throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
			}
			PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}

		/// <summary>
		/// Returns true without notifying anyone when no before-payment handlers are registered.
		/// Otherwise it returns true only when the handlers report no errors for this order id and
		/// token.
		/// </summary>
		private bool ProceedBeforeOrderPayment(IBaseOrderEntity order, ILockedObjectsToken token) {
			if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers) {
				return true;
			}
			Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call {nameof(Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors)} for order #{order.Number} ({order.Id}).");
			return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token);
		}

		/// <summary>
		/// Pays the order, optionally with a given payment type and sum, and pays out to the user.
		/// Before-payment handlers run first, and a rejection throws
		/// BeforeProceedOrderPaymentOperationException. The main cash connection is then checked
		/// and the order entity reloaded by id.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo) {
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) {
				throw new BeforeProceedOrderPaymentOperationException();
			}
			//MainCash может стать ненесущим при завершении операции, во время проверки блокировок или проверок приязки оплат.
			Services.MainCash.CheckMainCashConnected();

			// The reloaded entity replaces the instance passed in, so the lock, the checks and the
			// payment below all use it.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var withSeparateChequesPrinting = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var transactional = ServiceFactory.Instance.MainCash.IsMainCash;

			// Example: with isPaymentLocal false on a server whose IsMainCash is true, payment
			// still runs locally. Only false for both values takes the remote path.
			var localCashPayment = isPaymentLocal || transactional;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			using (ILockHolder lockHolder = GetLockSilent(order)) {
				CheckLock(lockHolder);
				// A null paymentType, as PayOrder passes, skips these checks. Otherwise delivery
				// orders are refused, and the type must be valid for the order and allow
				// pay-on-waiter.
				if (paymentType != null) {
					if (order is IDeliveryOrder) {
						throw new PaymentActionFailedException(
							"Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.",
							remote: false);
					}
					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);
					if (!paymentType.IsPayOnWaiterAllowed()) {
						throw new EntityUsingException(paymentType.Id,
							$"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
					}
				}

				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.ForClosing);
				// Prices are calculated or taken as fixed, and discounts are applied or taken as
				// fixed against those prices. Both results then feed the result-sums check.
				var itemPriceInfos = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var discountItemsWithFixedTotalAdds = Services.Discounts.ApplyOrGetFixedDiscounts(order, itemPriceInfos).ToList();
				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, itemPriceInfos, discountItemsWithFixedTotalAdds);
				if (localCashPayment) {
					Log.Info($"Local payment of order {order.ToLogString()} is possible.");
					try {
						// The local payment runs while the lock is held and receives the locked
						// objects. A RemotePaymentFailure fault is converted by
						// CreatePaymentExceptionWithDetails.
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, withSeparateChequesPrinting, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance);
					} catch (OperationFaultException<RemotePaymentFailure> fault) {
						throw CreatePaymentExceptionWithDetails(fault);
					}
					Log.Info($"Local payment of order {order.ToLogString()} completed.");
				}

			}

			// The remote call happens after the lock is released and sends only ids, with a
			// missing payment type sent as Guid.Empty. Connection failures become
			// PaymentActionFailedException with remote set to false.
			if (!localCashPayment) {
				Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
				try {
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType == null ? Guid.Empty : paymentType.Id, sum,
						withSeparateChequesPrinting, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
				} catch (FrontConnectionException ex) {
					Log.Error($"Remote payment of order {order.ToLogString()} failed. {ex.Message}");
					throw new PaymentActionFailedException(ex.Message, remote: false);
				} catch (OperationFaultException<RemotePaymentFailure> fault) {
					throw CreatePaymentExceptionWithDetails(fault);
				}
				Log.Info($"Remote payment of order {order.ToLogString()} completed.");
			}
		}

		/// <summary>
		/// Passes a null payment type and a zero sum to PayOrderAndPayOutOnUser, so the
		/// payment-type checks there are skipped.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo) {
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, decimal.Zero, apiChequeAdditionalInfo);
		}
	}
}
