/*
 * Pays an order remotely in one call and then, when needed, settles the amount against the paying
 * user as a pay-in or pay-out. PayOrderAndPayOutOnUser checks its inputs and any pending silent
 * payments, picks a cash register and recomputes prices, discounts, rounds and taxes. It then
 * checks that payment is possible before using a cafe session and closing the order. If closing
 * throws a BrarovoException, DeletePaymentItems cancels the processed payments and the error is
 * rethrown as a payment exception with a mapped state. After a successful close it closes a linked
 * reserve, finishes delivery bookkeeping and calls PayOutOnWaiter; most failures surface through
 * CreatePaymentException with a RemotePaymentState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System.Linq;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.GeoLocation;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Calories;
using Brarovo.CashServer.Services.Data.Orders.BraratroCardRelated;
using Brarovo.CashServer.Services.Data.Orders.Info;
using Brarovo.CashServer.Services.Data.Orders.Kitchen;
using Brarovo.CashServer.Services.Data.Orders.PackagesPrintInfo;
using Brarovo.CashServer.Services.Data.Orders.PrepayProcessingState;
using Brarovo.CashServer.Services.Data.Orders.SalesEntry;
using Brarovo.CashServer.Services.Data.Organizations;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PayModeApply;
using Brarovo.CashServer.Services.Data.ProcessingOrders;
using Brarovo.CashServer.Services.Data.ProcessingOrders.Details;
using Brarovo.CashServer.Services.Data.ProcessingOrders.Extensions;
using Brarovo.CashServer.Services.Data.Recipies;
using Brarovo.CashServer.Services.Models.OrderRestrictions;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.SalesEntry;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Mappers.OrderRestrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Quik;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders.ProcessingStates;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Mappers;
using Brarovo.CashServer.Services.Mappers.Orders.Deliveries;
using Brarovo.CashServer.Services.Mappers.Orders.Info;
using Brarovo.CashServer.Services.Mappers.Orders.SalesEntry;
using Brarovo.CashServer.Services.Mappers.BraratroCardRelated;
using Brarovo.CashServer.Services.Mappers.Payments;
using Brarovo.CashServer.Services.HoleServices.Orders.OrderRestrictions;
using Brarovo.CashServer.Services.Dto.Images;
using Brarovo.CashServer.Services.Dto.Orders;
using Brarovo.CashServer.Services.Dto.Orders.Calories;
using Brarovo.CashServer.Services.Dto.Orders.Deliveries;
using Brarovo.CashServer.Services.Dto.Orders.BraratroCardRelated;
using Brarovo.CashServer.Services.Dto.Orders.Info;
using Brarovo.CashServer.Services.Dto.Orders.PrepayProcessingState;
using Brarovo.CashServer.Services.Dto.Orders.SalesEntry.Items;
using Brarovo.CashServer.Services.Dto.Organizations;
using Brarovo.CashServer.Services.Dto.ProcessingOrders.Details;
using Brarovo.CashServer.Services.Dto.Recipies;
using Brarovo.CashServer.Services.Dto.Schemes.Orders.SalesEntry;
using Brarovo.CashServer.Services.ServiceInterfaces;
using Brarovo.CashServer.Services.ViewBuilders.ProcessingOrders.Details;
using Brarovo.CashServer.ChequeProcessing.TaskRepository;
using Brarovo.Data.Telemetry;
using IxteMex.Common;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Licensing;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api;
using IxteMex.Api.Data.Common.Schemes;
using IxteMex.Api.Data.Orders.OrderRestrictions;
using Brarovo.CashServer.Services.Dto.Orders.SalesEntry;
using Brarovo.CashServer.Services.Dto.Orders.SalesEntry.Payments;
using IxteMex.Api.UI;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui;
using Brarovo.CashServer.Services.Dto.ProcessingOrders.Filters;
using Brarovo.CashServer.Services.Queries.DeliveryServices;

using Newtonsoft.Json;
using Brarovo.Common.Ui;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для работы с заказами
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Requires non-null order, user and token; paymentType and chequeAdditionalInfo are not
        /// checked here, and a null chequeAdditionalInfo falls back to the order's own value. The
        /// steps run in a fixed order: checks and calculations first, then session use, order
        /// close, reserve and delivery follow-up, and last the waiter pay-in/out.
        /// </summary>
        public void PayOrderAndPayOutOnUser(IBaseOrderEntity order, IUser user, IPaymentType paymentType, decimal paySum, bool defaultCashRegisterIfAmbiguity, ChequeAdditionalInfo chequeAdditionalInfo, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            Log.Info("Payment of order " + order.ToLogString() + " started.");
            // This one message is reused as the text of most payment exceptions thrown below, so
            // callers see the same failure text whichever step failed.
            var logExceptionMessage = "Payment of order " + order.ToLogString() + " failed.";

            if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
            {
                throw CreatePaymentException(RemotePaymentState.DeliveryOrderPrepayAndCloseOnDifferentTerminalNotSupported,
                    $"Payment of delivery order {order.ToLogString()} isn't possible on current terminal.");
            }

            // Runs on the original order before the builder exists and before automatic payments
            // are added. It throws if any non-removed, not externally processed payment item
            // cannot be paid silently, so the call stops before any register or session work.
            var notProcessedSilentPaymentsSum = CalculateNotProcessedSilentPymentsSum(order);

            var orderBuilder = order.CreateBuilder();

            // Only orders already in BILL status get their round discounts refixed, and this
            // happens before the price and discount pipeline below reads the builder.
            if (orderBuilder.Status == OrderStatus.BILL)
            {
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
            }

            // A caller-supplied value overrides the order's cheque info; otherwise the order's
            // value is taken, so the same object reaches both CheckPaymentPossibility and
            // FastOrderClose.
            if (chequeAdditionalInfo != null)
            {
                orderBuilder.ChequeAdditionalInfo = chequeAdditionalInfo;
            }
            else
            {
                chequeAdditionalInfo = orderBuilder.ChequeAdditionalInfo;
            }

            // TryGetCashRegister can itself throw CashRegistersAmbiguity; a null result here means
            // no register could be resolved at all.
            var cashRegister = TryGetCashRegister(orderBuilder, defaultCashRegisterIfAmbiguity, logExceptionMessage);
            if (cashRegister == null)
            {
                throw CreatePaymentException(RemotePaymentState.CashRegisterNotFound, logExceptionMessage);
            }

            Guid? closeTerminalGuid;
            // When closing is not allowed, closeTerminalGuid is used to build a message that
            // points to the terminal to use.
            if (!CheckAvailableCloseFiscalizedOrderBeforePayment(order, out closeTerminalGuid))
            {
                var message = CreateUseTerminalErrorMessage(closeTerminalGuid, CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment);
                throw CreatePaymentException(RemotePaymentState.PayOrderFailed, message);
            }

            // The order of these calls matters: prices feed the discounts, prices and discounts
            // feed the rounds, and taxes need prices and rounds; resultSum is then built from all
            // four.
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
            var appliedDiscountRounds = Services.Discounts
                .RebuildRoundsOrGetFixedDiscounts(orderBuilder, appliedDiscounts, orderPrices)
                .ToArray();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscountRounds);

            var resultSum = Services.Orders.GetResultSum(orderBuilder, orderPrices, appliedDiscountRounds, orderTaxes);
            var needToPayOutOnWaiter = NeedToPayOutOnWaiter(paySum, resultSum, paymentType);

            // Every condition is checked before any session or close work starts, so a non-Ok
            // state leaves the order untouched. The fiscal cheque is not printed before payment on
            // this path.
            var paymentState = CheckPaymentPossibility(orderBuilder, user, paymentType, paySum, resultSum, cashRegister, chequeAdditionalInfo,
                needToPayOutOnWaiter: needToPayOutOnWaiter, printFiscalChequeBeforePayment: false);
            if (paymentState != RemotePaymentState.Ok)
            {
                throw CreatePaymentException(paymentState, logExceptionMessage);
            }

            // The using block disposes the session usage status on every exit, including the
            // exceptions thrown inside it; a null status means the register has no usable cafe
            // session.
            using (var cafeSessionUsingStatus = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionUsingStatus == null)
                {
                    throw CreatePaymentException(RemotePaymentState.CafeSessionNotFound, logExceptionMessage);
                }

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                {
                    throw CreatePaymentException(RemotePaymentState.SomeOfCafeSessionsIsClosed, logExceptionMessage);
                }

                var cafeSession = GetAndCheckCafeSession(cashRegister, resultSum, logExceptionMessage);
                var cashDrawer = GetCashDrawer(cafeSession, user, logExceptionMessage);

                // Automatic payments are added to the builder before the payment item is created;
                // on failure DeletePaymentItems removes every automatic payment again.
                AddAutomaticPayments(orderBuilder, token, logExceptionMessage);

                // paymentItem may be null, and DeletePaymentItems accepts that. resultOrderSum is
                // kept for the waiter pay-out when resultSum is not negative.
                var (paymentItem, resultOrderSum) = CreatePaymentItemIfNeeded(paySum, paymentType, orderBuilder, resultSum, notProcessedSilentPaymentsSum);

                try
                {
                    // The same silent checker is used for both billing and closing, so neither
                    // step asks the user for permission interactively.
                    var permissionChecker = new SilentPermissionChecker(user);
                    PrintAndBillOrderIfRequired(orderBuilder, user, orderPrices, orderTaxes, token, cashRegister, permissionChecker, logExceptionMessage);

                    // Falls back to the paying user when no separate cheque cashier is found for
                    // this session and register.
                    var chequeCashier = Services.LocalDevices.TryGetChequeCashier(cafeSession, cashRegister, user) ?? user;
                    var closed = Services.Orders.FastOrderClose(orderBuilder, chequeCashier, permissionChecker, ServiceBackgroundRunner.Silent, null,
                            token, cashDrawer, cafeSession.CashRegister, determinator, suggestRepeatOnError, null, chequeAdditionalInfo);
                    // A false result from FastOrderClose is reported as PayOrderFailed.
                    if (!closed)
                    {
                        throw CreatePaymentException(RemotePaymentState.PayOrderFailed, logExceptionMessage);
                    }
                }
                catch (BrarovoException ex)
                {
                    // Rollback runs only for BrarovoException; any other exception type leaves
                    // this block with the payment items unchanged.
                    DeletePaymentItems(paymentItem, orderBuilder, cafeSession, user, token);

                    // The first matching exception type decides the state, so if one of these
                    // types derives from another, the more specific one must stay above it; any
                    // unlisted BrarovoException maps to WindowsOperationError.
                    var state = ex is BillOperationException ? RemotePaymentState.OrderBillOperationFailed :
                                ex is PaymentProcessorActionCanceledException ? RemotePaymentState.PaymentsProcessingCanceled :
                                ex is PaymentProcessorActionFailedException ? RemotePaymentState.PaymentsProcessingFailed :
                                ex is BeforeDoChequeOperationException ? RemotePaymentState.BeforeDoChequeOperationFailed :
                                ex is ChequeTaskProcessorException ? RemotePaymentState.ChequeTaskProcessorFailed :
                                ex is CashRegisterOperationException ? RemotePaymentState.CashRegisterOperationFailed :
                                RemotePaymentState.PayOrderFailed;

                    throw CreatePaymentException(state, logExceptionMessage, ex);
                }

                Log.Info("Payment of order " + order.ToLogString() + " completed.");

                // The order is already closed at this point, so if deleting the reserve throws,
                // the payment stays done, but the delivery steps and waiter pay-in/out below are
                // skipped.
                if (order.IsReserveOrder() || order.IsBanquetOrder())
                {
                    var reserveEntity = Services.FrontEntities.TryGet<IReserveEntity>(order.ReserveId);
                    // A missing reserve, or one that is already closed, is left alone.
                    if (reserveEntity != null && reserveEntity.Status != ReserveStatus.Closed)
                    {
                        try
                        {
                            Services.Reserves.Delete(reserveEntity, ReserveCancelCause.None, token);
                            Log.InfoFormat("Reserve {0} closed after order {1} payment", reserveEntity.Id, order.Id);
                        }
                        catch (Exception ex)
                        {
                            Log.Error($"Failed to close reserve {reserveEntity.Id} for order {order.ToLogString()}", ex);
                            throw CreatePaymentException(RemotePaymentState.PayOrderFailed, ex.Message, ex);
                        }
                    }
                }

                if (orderBuilder is IDeliveryOrderBuilder deliveryOrder)
                {
                    var printTimeoption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
                    var isSelfService = deliveryOrder.IsSelfService();

                    // PrintDeliveryBill is called here only when bills print at payment, thanks to
                    // short-circuit evaluation. The order is saved here only for non-self-service
                    // orders, because self-service orders are saved in the branch below anyway.
                    if (printTimeoption == DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT &&
                        Services.Deliveries.PrintDeliveryBill(deliveryOrder) && !isSelfService)
                    {
                        deliveryOrder.ToBaseOrder()
                            .Save(token);
                    }

                    if (isSelfService)
                    {
                        // For self-service, a bill already attempted above under AT_ORDER_PAYMENT
                        // is not printed twice; with any other option the bill is printed only
                        // when the printed bill is out of date.
                        if (!deliveryOrder.Delivery.IsPrintedBillActual && printTimeoption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
                        {
                            Services.Deliveries.PrintDeliveryBill(deliveryOrder);
                        }

                        Services.Deliveries.FireDelayPredictionEventIfNeed(deliveryOrder, user);
                        
                        // One timestamp is read once and used for all three times so they match
                        // exactly; the delivery is then marked Closed and the order is saved.
                        var curTime = DateTime.Now;
                        deliveryOrder.Delivery.LastSendTime = curTime;
                        deliveryOrder.Delivery.ActualTime = curTime;
                        deliveryOrder.Delivery.CloseTime = curTime;
                        deliveryOrder.Delivery.Status = DeliveryStatus.Closed;
                        deliveryOrder.ToBaseOrder().Save(token);

                        // A customer linked to the delivery gets LastOrderDate set to that same
                        // close time; a delivery with no customer skips this.
                        var customer = deliveryOrder.Delivery.GetCustomer();
                        if (customer != null)
                        {
                            var customerBuilder = customer.CreateBuilder();
                            customerBuilder.LastOrderDate = deliveryOrder.Delivery.CloseTime;
                            Services.CommonEntities.Save(customerBuilder.ToCustomer());
                        }
                    }
                }

                // Without a waiter settlement the method ends here, with the order paid and the
                // session released by the using block.
                if (!needToPayOutOnWaiter)
                {
                    return;
                }

                Log.Info($"Pay in/out on waiter {user.Id} started. Order {order.ToLogString()}.");

                // A negative total is passed on as is, so PayOutOnWaiter picks the pay-in type
                // (for example, resultSum −50 gives −50). Otherwise the sum from
                // CreatePaymentItemIfNeeded is used, which picks the pay-out type when positive.
                var sumToPayOut = resultSum < 0 ? resultSum : resultOrderSum;

                PayOutOnWaiter(sumToPayOut, orderBuilder, user, cafeSession, cashDrawer, determinator);

                Log.Info("Pay in/out on waiter complete. Order " + order.ToLogString() + ".");
            }
        }

        /// <summary>
        /// Rolls back a failed payment. Automatic payments are removed from the builder, then every
        /// Processed item is cancelled, plus paymentItem if it is processed and not already listed.
        /// A failed cancellation is logged and the loop goes on, and the order is saved whatever
        /// the outcome.
        /// </summary>
        private void DeletePaymentItems(IPaymentItem paymentItem, IBaseOrderBuilder orderBuilder, [NotNull] ICafeSession cafeSession,
            [NotNull] IUser user, [NotNull] ILockedObjectsToken token)
        {
            // ToList takes a copy, so removing items from orderBuilder.Payments below does not
            // change this sequence. Automatic items that were Processed are still in it for the
            // cancel pass.
            var paymentsList = orderBuilder.GetPaymentItems().ToList();
            foreach (var payment in paymentsList.Where(i => i.IsAutomatic))
            {
                orderBuilder.Payments.Remove(payment);
            }

            var toDelete = paymentsList
                .Where(item => item.Status == PaymentItemStatus.Processed)
                .ToList();

            // paymentItem can be null or missing from the builder's list; Contains uses the item's
            // default equality, so an item already in the list is not cancelled twice.
            if (paymentItem != null
                && paymentItem.Status == PaymentItemStatus.Processed
                && !toDelete.Contains(paymentItem))
            {
                toDelete.Add(paymentItem);
            }

            foreach (var payment in toDelete)
            {
                try
                {
                    payment.Cancel(orderBuilder, token, cafeSession, user);
                    Log.Info($"Payment item {payment} canceled.");

                    // External payments also raise a front event after they are cancelled, so
                    // listeners learn of the removal.
                    if (payment.IsExternal)
                    {
                        Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, payment, user);
                    }
                }
                catch (BrarovoException ex)
                {
                    Log.Error($"Payment item {payment} cancelation failed.", ex);
                }
            }

            // Saved even when some cancellations failed, so the removal of automatic payments and
            // every successful cancellation are kept.
            orderBuilder.ToBaseOrder().Save(token);
        }

        /// <summary>
        /// The sign of sumToPayOut picks the operation, and the signed value is passed unchanged to
        /// both calls. For example, −30 uses the configured PayInType and 30 uses PayOutType. The
        /// pay-in/out runs before the debt change, so if the debt change fails the pay-in/out has
        /// already been done when the exception is thrown.
        /// </summary>
        private void PayOutOnWaiter(decimal sumToPayOut, IBaseOrder order, [NotNull] IUser user,
            ICafeSession cafeSession, ICashDrawer externalCashDrawer, CallerDeterminator determinator)
        {
            // A zero sum would be a no-op operation, so it is logged and skipped instead of
            // failing.
            if (sumToPayOut == decimal.Zero)
            {
                Log.Warn("Pay in/out skipped because payment sum was zero.");
                return;
            }

            var operationType = sumToPayOut < decimal.Zero
                ? Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayInType
                : Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayOutType;

            // The comment is formatted with the order number, so the cash operation can be traced
            // back to its order.
            var comment = string.Format(CashServerLocalResources.PayOutCommentFormat, order.Number);

            if (!Services.PayInOut.PayInOutOnWaiter(sumToPayOut, user, operationType, comment, cafeSession, order.Id, externalCashDrawer, determinator, null))
            {
                throw CreatePaymentException(RemotePaymentState.PayOutOnUserFailed, "Pay in/out was not successful.");
            }

            if (!Services.PayInOut.ChangeWaitersDebt(user, cafeSession.CashRegister, sumToPayOut))
            {
                throw CreatePaymentException(RemotePaymentState.PayOutOnUserFailed, "Change waiters debt was not successful.");
            }
        }

        /// <summary>
        /// Returns the sum of silent payments that are not yet processed, or throws PayOrderFailed
        /// when a blocking item exists. A BrarovoException raised while checking the payment items
        /// is wrapped as PayOrderFailed too.
        /// </summary>
        private decimal CalculateNotProcessedSilentPymentsSum([NotNull] IBaseOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var failureMessage = "Payment of order " + order.ToLogString() + " failed.";
            decimal notProcessedSilentPaymentsSum;
            IPaymentItem notSilentPaymentItem;
            try
            {
                // Only items that are not processed externally and not Removed count, and the
                // first one that cannot be paid silently blocks the payment.
                notSilentPaymentItem = order.Payments
                    .FirstOrDefault(i => !i.IsProcessedExternally
                                         && i.Status != PaymentItemStatus.Removed
                                         && !i.CanPaySilently(order));
                notProcessedSilentPaymentsSum = order.NotProcessedSilentPaymentsSum(true);
            }
            catch (BrarovoException ex)
            {
                throw CreatePaymentException(RemotePaymentState.PayOrderFailed, failureMessage, ex);
            }
            // The sum has already been computed by now, but it is discarded when a blocking item
            // is found; the message names that item and its payment type.
            if (notSilentPaymentItem != null)
            {
                throw CreatePaymentException(RemotePaymentState.PayOrderFailed,
                    $"{failureMessage} Cannot process not “silent” payment item {notSilentPaymentItem.Id} of payment type {notSilentPaymentItem.Type.Id}.");
            }
            return notProcessedSilentPaymentsSum;
        }

        /// <summary>
        /// Resolves the cash register from the group's fiscal override mode. UNSPECIFIED gives the
        /// default register, ORDER_TYPE maps the order type to a register, and any other mode maps
        /// the included items through their cooking place types.
        /// </summary>
        private ICashRegister TryGetCashRegister([NotNull] IBaseOrder order, bool defaultCashRegisterIfAmbiguity, string failureMessage)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var group = Services.Config.Group.Current;
            var allowFiscalGroupOverride = group.AllowFiscalGroupOverride;
            var defaultCashRegister = Services.LocalDevices.DefaultCashRegister;

            if (allowFiscalGroupOverride == FiscalGroupOverrideType.UNSPECIFIED)
            {
                return defaultCashRegister;
            }

            if (allowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE)
            {
                var orderType = order.OrderType;
                // An order without an order type cannot be mapped, so it uses the default
                // register.
                if (orderType == null)
                {
                    return defaultCashRegister;
                }

                return group.GetCashRegisterByOrderType(orderType);
            }

            // Each included item can yield several register entries under the cooking place type
            // mapping, and the API model groups them into one payment info per register.
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var itemsWithCashRegister = Services.Orders.GetIncludedItems(order)
                .SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
            var cashRegisterPaymentModeSelection = ModelFactoryForApi.Instance
                .GetMultiCashRegistersPaymentModeSelectionForApi(group, itemsWithCashRegister, order);
            // With zero infos, or with one info whose register is null, the default register is
            // returned; one info with a register returns that register. SingleOrDefault cannot
            // throw here because the count is at most one.
            if (cashRegisterPaymentModeSelection.PaymentInfos.Count <= 1)
            {
                return cashRegisterPaymentModeSelection.PaymentInfos.Select(p => p.CashRegister).SingleOrDefault() ?? defaultCashRegister;
            }

            if (defaultCashRegisterIfAmbiguity)
            {
                // No exception, but also less freedom in fiscalization in this case
                // (all products will be fiscalized with only one cash register despite it's available setting)
                return defaultCashRegister;
            }

            // More than one register and no fallback allowed means the payment cannot choose
            // between them, so it fails with CashRegistersAmbiguity.
            throw CreatePaymentException(RemotePaymentState.CashRegistersAmbiguity, failureMessage);
        }
    }
}
