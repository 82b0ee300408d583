/*
 * Implements the bill, cooking, banquet and payment operations of the API operation service. Each
 * operation locks the target order or reserve, checks the order's state and the user's
 * permissions, and then hands the work to the order, print or cash-register services.
 * PrintBillCheque and BillOrder share PrecheckBillOperation, and CancelBill uses
 * PrecheckCancelBillOperation, so these checks run inside the lock against a fresh builder. The
 * payment methods first consult plugin handlers, require the main cash connection and reload the
 * order. They then pay locally under the lock, or through the main cash payment service once the
 * lock is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reserves.Banquets;
using Brarovo.CashServer.Services.ECommerce;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview6.Editors;
using IxteMex.Api.V9Preview6.Exceptions;
using IxteMex.Api.V9Preview6.Extensions;
using IApiAppliedDiscountItem = IxteMex.Api.Data.Discounts.IAppliedDiscountItem;
using ApiOrderStatus = IxteMex.Api.Data.Orders.OrderStatus;
using IApiPlace = IxteMex.Api.Data.View.IPlace;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Print;
using Brarovo.CashServer.Services.Data.LoyaltyPrograms;
using Brarovo.CashServer.Services.Data.LoyaltyPrograms.AccrualCampaigns;
using Brarovo.CashServer.Services.EntityBuilders.Orders.LoyaltyPrograms.AccrualCampaigns;
using Brarovo.CashServer.Services.Engines.RemoteLinker;
using IxteMex.Api.V9Preview6.Api;
using IxteMex.Api.V9Preview6.Engines;
using ApiLoyaltyData = IxteMex.Api.Data.Loyalty;
using MealtimeLimits = Brarovo.CashServer.Services.Data.RequiredMealtime;

namespace IxteMex.Api.V9Preview6
{
	// NOTE: Synchronize OperationService.cs
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Print Order Cheques

		/// <summary>
		///     Не выполняет предварительную проверку состояния заказа.
		///     Выбрасывает исключения на любые нарушения корректности состояния заказа.
		/// </summary>
		[HandleLockConflict]
		[AdvancedHandleLockConflict, AdvancedThrowsEntityNotFoundException, AdvancedThrowsExceptions(typeof(EntityUsingException), typeof(InvalidOperationException))]
		private void PrintBillCheque([NotNull] IUser user, [NotNull] IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode)
		{
			// The lock is held for the whole using block and released on dispose. CheckLock runs
			// before anything else reads the order, and lockHolder.LockedObjects is passed to the
			// order service so it works under the same lock.
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				// The builder is created after the lock is taken, so the prechecks and the Bill
				// call see one consistent snapshot of the order.
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				// A Closed order is treated as a reprint. Billing is skipped and only the printout
				// is produced, marked as a reprint.
				var isReprint = order.Status == CashServer.Services.Data.OrderStatus.Closed;
				if (!isReprint)
				{
					try
					{
						// Bill runs before printing, so a failure here means nothing is printed.
						Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
					}
					catch (BillOperationException ex)
					{
						// The service's billing failure is rethrown as EntityUsingException
						// carrying the order Id, with the original message appended.
						throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
					}
				}

				// The last argument is true for every printer selection mode except ALL.
				PrintManager.Instance.PrintBill(orderBuilder, user, isReprint, printerSelectionMode != PrinterSelectionMode.ALL);
			}
		}

		/// <summary>
		/// Прочитать список чеков с учетом наличия соответствующих разрешений
		/// </summary>
		/// <param name="user">пользователь, выполнивший операцию</param>
		/// <param name="order">заказ, для которого печатается чек</param>
		/// <param name="tapeWidth">количество символов в строке чека</param>
		/// <returns>чек</returns>
		[HandleLockConflict(ErrorDescriptionKey = "ERROR_FULL_PRINT_CHEQUE_DOCUMENT_WRITING_TO_FILE")]
		[AdvancedHandleLockConflict(ErrorDescriptionKey = "ERROR_FULL_PRINT_CHEQUE_DOCUMENT_WRITING_TO_FILE"), AdvancedThrowsEntityNotFoundException, AdvancedThrowsExceptions(typeof(EntityUsingException), typeof(PermissionDeniedException), typeof(InvalidOperationException))]
		private string BillOrder([NotNull] IUser user, [NotNull] IBaseOrderEntity order, int tapeWidth)
		{
			// The result is declared outside the using block, so the text is returned only after
			// the lock is released.
			string result;
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);

				// Re-billing a Closed order needs the extra CAN_PRINT_BILL_AGAIN permission on top
				// of the checks in PrecheckBillOperation. For example, a user with only
				// CAN_PRINT_BILL gets a PermissionDeniedException here for a Closed order.
				if (orderBuilder.Status == CashServer.Services.Data.OrderStatus.Closed && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN))
					throw new PermissionDeniedException(String.Format("Printing bill cheque for order in status {0} requires permission {1}",
					                                                  ApiOrderStatus.Closed, Permission.CAN_PRINT_BILL_AGAIN), Permission.CAN_PRINT_BILL_AGAIN.Code,
					                                    Permission.CAN_PRINT_BILL_AGAIN.LocalName);

				try
				{
					// Unlike PrintBillCheque, Bill is called even when the order is already
					// Closed. Fiscalization errors are ignored, so the cheque text can still be
					// produced.
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects, ignoreFiscalizationErrors: true);
				}
				catch (BillOperationException ex)
				{
					throw new EntityUsingException(order.Id, "Can't bill order. " + ex.Message);
				}

				// The cheque is returned as text formatted to tapeWidth characters per line, not
				// sent to a printer.
				result = PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
			}

			return result;
		}

		/// <summary>
		/// Аннулировать предварительный счет с учетом наличия соответствующих разрешений
		/// </summary>
		/// <param name="user"> Пользователь, под которым выполняется операция</param>
		/// <param name="order">Заказ, предварительный счет на который нужно аннулировать</param>
		[HandleLockConflict]
		[AdvancedHandleLockConflict, AdvancedThrowsEntityNotFoundException, AdvancedThrowsExceptions(typeof(PermissionDeniedException), typeof(ConstraintViolationException))]
		private void CancelBill([NotNull] IUser user, [NotNull] IBaseOrderEntity order)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();

				// When the config value is true, PrecheckCancelBillOperation does not require
				// CAN_CANCEL_BILL, and the same flag is passed to the cancel call.
				var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
				PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);

				// Перемещено с правой на левую сторону от операции Services.CashRegister.PrintChequeOnCashRegisterAsync(...)
				// до получения информации о NonCashPayment.ProcessingStatus для чека отмены счёта
				Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockHolder.LockedObjects);
				// The cash-register printout is requested after the cancellation has been applied
				// to the builder.
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
			}
		}

		/// <summary>
		/// The checks run in a fixed order, and the first failing one throws. Status and order kind
		/// come first, then permissions, then content checks (items, product marks, printing), then
		/// the banquet reserve, waiter, order type and result sums.
		/// </summary>
		private void PrecheckBillOperation([NotNull] IUser user, [NotNull] IBaseOrderBuilder orderBuilder)
		{
			// Called before the builder-specific checks, so a non-open order is rejected before
			// any permission is evaluated.
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

			if (orderBuilder is IDeliveryOrderBuilder)
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");

			// ReferenceEquals compares instances, not identities. A user who is not this exact
			// waiter object passes only through the same waiter team or
			// CAN_PRINT_OTHERS_TABLES_BILL.
			if (!ReferenceEquals(user, orderBuilder.Waiter) &&
				!WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) &&
				!user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL))
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
					Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code,
					Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName);

			// CAN_PRINT_BILL is required of every user, including the order's own waiter.
			if (!user.Allowed(Permission.CAN_PRINT_BILL))
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
					Permission.CAN_PRINT_BILL.Code,
					Permission.CAN_PRINT_BILL.LocalName);

			// Order access permissions are checked only when the caller is the waiter instance
			// itself. Users admitted through team or others-tables permission skip this check.
			if (ReferenceEquals(user, orderBuilder.Waiter))
			{
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			// An order with no included items cannot be billed.
			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty())
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");

			// Any not-deleted product still lacking a commodity mark blocks billing. Only the
			// first such item is named in the message.
			var unscannedProductItem = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
			if (unscannedProductItem != null)
				throw new ConstraintViolationException($"Cannot print bill cheque for order ({orderBuilder.ToLogString()}) with unscanned product's mark ({unscannedProductItem.ToLogString()}).");

			// Every item must already have been printed, for example with PrintOrderItemProducts,
			// before the bill can be printed.
			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any())
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");

			// Only orders linked to a reserve are checked here. A banquet must be CONFIRMED, while
			// a plain table reserve does not block billing.
			if (orderBuilder.ReserveId != Guid.Empty)
			{
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.CONFIRMED)
					throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.",
														   reserve.Status.ToApiReserveStatus());
			}

			// Runs after the permission checks that compare against Waiter, so a missing waiter is
			// reported only once those checks have passed.
			if (orderBuilder.Waiter == null)
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");

			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.CheckAndPrintBill);

			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user);
		}

		/// <summary>
		/// Mirrors PrecheckBillOperation for cancellation. The order must be Closed rather than
		/// open, and any linked reserve, banquet or not, must be CONFIRMED.
		/// </summary>
		private void PrecheckCancelBillOperation([NotNull] IUser user, [NotNull] IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
		{
			if (orderBuilder is IDeliveryOrderBuilder)
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");

			if (orderBuilder.Status != CashServer.Services.Data.OrderStatus.Closed)
				throw new ConstraintViolationException(string.Format("Cannot cancel bill for order in status {0}.", orderBuilder.Status));

			// For example, with unconfirmedBillCancellation false and no CAN_CANCEL_BILL, the user
			// is refused. With it true, the permission is not consulted.
			if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_CANCEL_BILL.LocalName} permission to cancel bill.",
					Permission.CAN_CANCEL_BILL.Code,
					Permission.CAN_CANCEL_BILL.LocalName);

			// Unlike bill printing, access permissions are always checked here, and an order with
			// a fiscalization error cannot have its bill cancelled.
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);

			if (orderBuilder.ReserveId != Guid.Empty)
			{
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.Status != ReserveStatus.CONFIRMED)
					throw new ConstraintViolationException("Cannot cancel bill cheque for banquet in status {0}.",
														   reserve.Status.ToApiReserveStatus());
			}

			if (orderBuilder.Waiter == null)
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
		}

		#endregion

		#region Cooking Completion

		/// <summary>
		///     Не выполняет предварительную проверку состояния заказа.
		///     Выбрасывает исключения на любые нарушения корректности состояния заказа.
		/// </summary>
		[HandleLockConflict]
		[AdvancedHandleLockConflict, AdvancedThrowsEntityNotFoundException, AdvancedThrowsExceptions(typeof(ConstraintViolationException), typeof(ArgumentException), typeof(PermissionDeniedException))]
		private void StartProductsCooking([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] IEnumerable<IOrderCookingItem> products)
		{
			// Once the lock is held, the order status is checked on the entity before a builder is
			// created.
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

				var orderBuilder = order.CreateBuilder();

				// The requested items are resolved against the builder and materialized once, so
				// the checks below and the service calls all use the same list.
				var productsList = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();
				// An empty request, or one that resolves to no items, is rejected as an
				// ArgumentException on products.
				if (productsList.Count == 0)
					throw new ArgumentException("Products list is empty", nameof(products));

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				// All four item checks must pass for every item, and any single offending item
				// rejects the whole request.
				if (productsList.Any(p => p.Deleted))
					throw new ConstraintViolationException("One or more products are deleted.");

				if (productsList.Any(p => p.NotPrintedYet))
					throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");

				if (productsList.Any(p => p.CookingStarted))
					throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");

				// Delayed cooking start is allowed only for courses 2 to 20 inclusive. For
				// example, course 1 or course 21 is rejected, while 2 and 20 pass.
				if (productsList.Any(p => p.Course < 2 || p.Course > 20))
					throw new ConstraintViolationException(
						"One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.", 20);

				// The serve cheque is printed before cooking is started in the order service.
				PrintManager.Instance.PrintProductsServeCheque(order, productsList, Services.Orders.CreatePrinterCounter(orderBuilder));

				// The false argument and the locked objects are passed to the order service
				// together with the validated list.
				Services.Orders.StartProductsCooking(orderBuilder, productsList, false, lockHolder.LockedObjects);
			}
		}

		#endregion

		#region Banquets

		/// <summary>
		///     Не выполняет предварительную проверку состояния банкета.
		///     Выбрасывает исключения на любые нарушения корректности состояния банкета.
		/// </summary>
		[HandleLockConflict]
		[AdvancedHandleLockConflict, AdvancedThrowsEntityNotFoundException, AdvancedThrowsExceptions(typeof(ConstraintViolationException))]
		private void PrintBanquet([NotNull] IUser user, [NotNull] IReserveEntity reserve)
		{
			// The reserve is locked, and its status, kind and linked order are checked in turn
			// before the preliminary cheque is printed.
			using (var lockHolder = GetLockSilent(reserve))
			{
				CheckLock(lockHolder);

				if (reserve.Status != ReserveStatus.PLANNED)
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);

				if (!reserve.IsBanquet)
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");

				if (reserve.OrderId == Guid.Empty)
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");

				// The banquet's order is loaded by Id and must have at least one included item.
				var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
				if (Services.Orders.GetIncludedItems(order).IsEmpty())
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");

				PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		/// <summary>
		/// Static and takes no lock. The only check is that the reserve is still PLANNED.
		/// </summary>
		[HandleLockConflict]
		[AdvancedHandleLockConflict, AdvancedThrowsConstraintViolationException]
		private static void PrintTableReservedCheque([NotNull] IUser user, [NotNull] IReserve reserve)
		{
			if (reserve.Status != ReserveStatus.PLANNED)
				throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);

			PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}

		#endregion

		#region Order Payment

		/// <summary>Обертка для полиморфного выполнения метода <see cref="IOrderPaymentPlugin.BeforeProceedOrderPayment"/>.</summary>
		[UsedImplicitly]
		private bool ProceedBeforeOrderPayment([NotNull] IBaseOrderEntity order, [NotNull] ILockedObjectsToken token)
		{
			// Returns true when no handlers are registered. Otherwise returns true only when the
			// handlers report no errors, so false blocks the payment.
			if (!Services.ApiExtensions.Notifications.HasBeforeProceedOrderPaymentHandlers)
				return true;

			Log.Debug($"{nameof(ProceedBeforeOrderPayment)} call {nameof(IOrderPaymentPlugin.OnBeforeProceedOrderPaymentHasErrors)} for order #{order.Number} ({order.Id}).");

			return !Services.ApiExtensions.Notifications.OnBeforeProceedOrderPaymentHasErrors(order.Id, token);
		}

		// NOTE: Synchronize checks with OperationService.PayOrder(...).
		private void PayOrder([NotNull] IUser user, [NotNull] IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// NOTE: Execute before checks for performance.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			// Payment requires a connection to the main cash, whether the payment then runs
			// locally or remotely.
			Services.MainCash.CheckMainCashConnected();

			// The order is reloaded by Id, so the checks and payment below use its current stored
			// state rather than the instance passed in.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			// Local payment is chosen when the caller asks for it or this node is the main cash.
			// For example, isPaymentLocal false on the main cash still pays locally, and false on
			// any other node pays remotely.
			var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
			var payLocal = isPaymentLocal || isMainCash;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			// Only the checks and the local payment run under the order lock. The remote branch
			// runs after the using block has released it.
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);

				// Prices are calculated or taken as fixed, and discounts are applied to them. Both
				// are handed to the result-sum check, so it validates against the same figures.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, orderDiscounts);

				if (payLocal)
				{
					Log.Info("Local payment of order " + order.ToLogString() + " is possible.");

					try
					{
						// A null payment type with a zero sum is passed, which pays the order as a
						// whole.
						Services.Orders.PayOrderAndPayOutOnUser(order, user, null, decimal.Zero, askCashierForMultiCashRegisterPayment,
						                                        chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance);
					}
					catch (OperationFaultException<RemotePaymentFailure> e)
					{
						// A remote payment failure fault is converted into an API exception that
						// carries its details.
						throw CreatePaymentExceptionWithDetails(e);
					}

					Log.Info("Local payment of order " + order.ToLogString() + " completed.");
				}
			}

			// The remote payment is sent by Ids to the main cash payment service, so only the Ids
			// and settings are sent, not the locked entity.
			if (!payLocal)
			{
				Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");

				try
				{
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id,
					                                                      Guid.Empty, // NOTE: Pay order
					                                                      decimal.Zero,
					                                                      askCashierForMultiCashRegisterPayment,
					                                                      chequeAdditionalInfo,
					                                                      PluginCallerDeterminator.Instance);
				}
				catch (FrontConnectionException e)
				{
					// A connection failure to the main cash is logged and surfaced as
					// PaymentActionFailedException with the connection error's message.
					Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + e.Message);
					throw new PaymentActionFailedException(e.Message);
				}
				catch (OperationFaultException<RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}

				Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
			}
		}

		// NOTE: Synchronize checks with OperationService.PayOrderAndPayOutOnUser(...).
		private void PayOrderAndPayOutOnUser([NotNull] IUser user, [NotNull] IBaseOrderEntity order, bool isPaymentLocal,
		                                     [CanBeNull] IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// NOTE: Execute before checks for performance.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
				throw new BeforeProceedOrderPaymentOperationException();

			Services.MainCash.CheckMainCashConnected();

			// As in PayOrder, the order is reloaded by Id after the plugin handlers and the main
			// cash connection check.
			order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

			var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
			var payLocal = isPaymentLocal || isMainCash;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				// The payment type checks apply only when a type is given. Delivery orders are
				// refused, the type must suit the order, and it must allow payment on the waiter.
				if (paymentType != null)
				{
					if (order is IDeliveryOrder)
						throw new PaymentActionFailedException(
							"Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.",
							useDetailedPaymentErrorDialog: false);

					// The type's validity for this order is checked before the pay-on-waiter flag,
					// so an unsuitable type fails here first.
					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);

					if (!paymentType.IsPayOnWaiterAllowed())
						throw new EntityUsingException(paymentType.Id,
							string.Format(
								"Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name, paymentType.Id));
				}

				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);

				// As in PayOrder, the result sums are validated against freshly calculated or
				// fixed prices and discounts before any money moves.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, orderDiscounts);

				if (payLocal)
				{
					Log.Info("Local payment of order " + order.ToLogString() + " is possible.");

					try
					{
						// The chosen payment type and sum are passed through unchanged, and a null
						// type means paying the order as in PayOrder.
						Services.Orders
						              .PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashierForMultiCashRegisterPayment,
						                                       chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance);
					}
					catch (OperationFaultException<RemotePaymentFailure> e)
					{
						throw CreatePaymentExceptionWithDetails(e);
					}

					Log.Info("Local payment of order " + order.ToLogString() + " completed.");
				}
			}

			if (!payLocal)
			{
				Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");

				try
				{
					// A null payment type is sent as Guid.Empty, which the remote service treats
					// as paying the order, matching the PayOrder call.
					Services.MainCashOrderPayment
					              .PayOrderAndPayOutOnUser(order.Id, user.Id,
					                                       paymentType?.Id ?? Guid.Empty,
					                                       sum, askCashierForMultiCashRegisterPayment,
					                                       chequeAdditionalInfo,
					                                       PluginCallerDeterminator.Instance);
				}
				catch (FrontConnectionException e)
				{
					// Connection failures and remote payment faults are mapped to the same API
					// exceptions as in PayOrder.
					Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + e.Message);
					throw new PaymentActionFailedException(e.Message);
				}
				catch (OperationFaultException<RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}

				Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
			}
		}

		#endregion
	}
}
