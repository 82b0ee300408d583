using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.Data;
using Brarovo.Data.Print;
using Brarovo.Data.Print.DataItems;
using Brarovo.Data.Print.Entities;
using Brarovo.Data.Print.EventInfos;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.LongRunningOperations.Entities;
using Brarovo.CashServer.Services.Data.LongRunningOperations.Exceptions.ClientSide;
using Brarovo.CashServer.Services.Data.LongRunningOperations.Files;
using Brarovo.CashServer.Services.Data.LongRunningOperations.Operation;
using Brarovo.CashServer.Services.Data.Operations;
using Brarovo.CashServer.Services.Data.OrderHistories;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderSessions;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.QueryHelpers;
using Brarovo.CashServer.Services.Ranges;
using IxteMex.Controllers.Core.Interfaces;
using System.Web;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.CafeImplementations;
using Brarovo.CashServer.Services.DbLayers;
using Brarovo.CashServer.Services.Extensions.Collections;
using Brarovo.CashServer.Services.Extensions.Entities;
using Brarovo.CashServer.Services.Extensions.Printing;
using Brarovo.CashServer.Services.Helpers.LoyaltyHelpers;
using Brarovo.Data.Fiscal;
using Brarovo.Common.Data;
using Brarovo.Data.AggregatorDelivery;
using Brarovo.Data.MarkingProduction;
using Brarovo.Data.Online.LoyaltySystem;
using Brarovo.Data.Reporting;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Reporting;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Controllers;
using Brarovo.CrossPlatformUtils;
using Brarovo.CashServer.Services.Extensions.Ranges;
using Brarovo.CashServer.Services.LongRunningOperations;
using Brarovo.CashServer.Services.MobileOrderStatus.Model;
using Brarovo.CashServer.Services.Prepayments;
using Brarovo.CashServer.Services.QueryHelpers.OrderSearch;
using Brarovo.Data.Facade;
using Brarovo.Data.Fiscal.Fields;
using Brarovo.Data.MarkingProduction.ErrorCodes;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.CodeDom;
using Brarovo.Framework.Core;
using Brarovo.CashServer.Services.Security;
using System.Reflection;
using Brarovo.CashServer.Services.QueryHelpers.OrderHistories;
using Brarovo.Data.Restrictions;
using Brarovo.Framework.Common.Reflection;
using Brarovo.CashServer.Services.Extensions.Strings;
using Brarovo.Data.Orders;
using System.Runtime.Caching;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using AggregatorCommissionTransaction = Brarovo.CashServer.Data.AggregatorCommissionTransaction;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        // Built from OrderService.cs (resolved from the container).
#if REPEAT_OF_ORDERSERVICE_PRINTMANAGER
        private static IPrintManager PrintManager { get { return ServiceFactory.Instance.PrintManager; } }
#endif

        private bool TryFastSingleOrderClose(IBaseOrderBuilder order,
                                             ICashRegister cashRegister,
                                             IUser cashier,
                                             ILockedObjectsToken token,
                                             IPermissionChecker permissionChecker,
                                             IBackgroundRunner backgroundRunner,
                                             CallerDeterminator determinator,
                                             Action<string> changeProgressBarMessage,
                                             ICashDrawer externalCashDrawer,
                                             bool needHideOnCashRegister,
                                             ChequeAdditionalInfo chequeAdditionalInfo,
                                             DeliveryCancellationParams deliveryCancellation,
                                             bool needOpenDrawer,
                                             TaxationSystem taxationSystem,
                                             bool isNeedPrintEInvoiceCheque,
                                             bool suggestRepeatOnError,
                                             DateTime? closeTime = null,
                                             bool printNeeded = false,
                                             bool isPaymentTypeFastReplacement = false,
                                             OrganizationDetailsInfo organizationDetailsInfo = null)
        {
            // When the cafe session is blocked by other cash operations this returns false, not an
            // exception, so the caller can choose another close path.
            using (var cafeSessionAny = ServiceBase.Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionAny == null)
                {
                    Log.WarnFormat("Cannot close fast single order because some cash operations are blocking the cash register “{0}”.", cashRegister);
                    return false;
                }

                // The disposable returned by TryUseCafeSession only keeps the session held for the
                // duration of the using block; the session itself is read from the indexer.
                var cafeSession = ServiceBase.Services.CafeSessions[cashRegister];

                var delayedSaver = new DelayedOrderSaver(order);
                // Prices, discounts and taxes are fixed once here and passed through the close
                // parameters, so validation and fiscalization all see the same figures.
                var orderPrices = ServiceBase.Services.PriceList.GetFixedOrderPrices(order);
                var appliedDiscounts = order.Discounts.FixedAppliedDiscounts;
                var orderTaxes = ServiceBase.Services.PriceList.GetFixedOrderTaxes(order, orderPrices, appliedDiscounts);

                var closeParameters = GetCloseParameters(cashier,
                                                         order,
                                                         cafeSession,
                                                         externalCashDrawer,
                                                         needHideOnCashRegister,
                                                         chequeAdditionalInfo,
                                                         deliveryCancellation,
                                                         taxationSystem,
                                                         orderPrices,
                                                         orderTaxes,
                                                         needOpenDrawer,
                                                         closeTime,
                                                         organizationDetailsInfo);
                try
                {
                    // The Closed status is set before the closing operation is registered and
                    // before the changes are queued, so the saved state and the operation record
                    // both reflect the close.
                    order.Status = OrderStatus.CLOSED;
                    var operationEntity = RegisterClosingOrder(order);

                    delayedSaver.AddChanges(order, token);
                    order.CloseInfo = closeParameters.GetCloseInfo();
                    if (!ProcessOrderClose(order,
                                           cafeSession,
                                           closeParameters,
                                           token,
                                           delayedSaver,
                                           permissionChecker,
                                           backgroundRunner,
                                           determinator,
                                           suggestRepeatOnError,
                                           changeProgressBarMessage,
                                           printNeeded,
                                           isPaymentTypeFastReplacement,
                                           true,
                                           operationEntity))
                    {
                        // On a false result the operation entity is not marked Executed and no
                        // memo is printed.
                        return false;
                    }

                    // The memo and the VAT invoice print only after a successful close, and only
                    // the copies configured on the payment types, since no memo cheque is
                    // requested here.
                    PrintCashMemo(order, cafeSession, cashier, isNeedPrintMemoCheque: false);
                    PrintVatInvoiceReport(order, cafeSession, isNeedPrintMemoCheque: false, isNeedPrintEInvoiceCheque: isNeedPrintEInvoiceCheque);

                    ServiceBase.Services.PaymentActions.CheckEncashmentSumReachedAfterPayment(determinator);

                    // The operation is marked Executed only after printing and the encashment
                    // check, so any failure before that leaves it unexecuted.
                    operationEntity.Status = OperationStatus.Completed;
                    operationEntity.Save();
                    return true;
                }
                catch (BrarovoException e)
                {
                    Log.Error("Fast single order " + order.ToLogString() + " close failed.", e);
                    throw;
                }
            }
        }

        public void PrintCashMemo(
            IBaseOrder order,
            ICafeSession cafeSession,
            IUser currentUser,
            bool isNeedPrintMemoCheque)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            if (currentUser == null)
                throw new ArgumentNullException("currentUser");

            // Copies follow the largest CashMemoChequeCopiesCount among payment items, not their
            // sum, plus one when a memo cheque is explicitly requested. Example: item types with 1
            // and 2 copies and a requested memo print 3 copies; with no payment items
            // DefaultIfEmpty yields 0, so nothing prints unless a memo is requested.
            var count = order.GetPaymentItems().Select(p => p.Type.CashMemoChequeCopiesCount).DefaultIfEmpty().Max() +
                        (isNeedPrintMemoCheque ? 1 : 0);

            if (count > 0)
            {
                PrintManager.PrintCashMemo(order, cafeSession, count);

                ServiceBase.Services.FrontEvents.FireOrderCashMemoPrinted(order, currentUser, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
            }
        }

        private void ValidateBeforePayment(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            CheckOrderStatus(order.Status);
            // A prepayment larger than the order total is rejected before any payment processing
            // starts.
            if (IsPrepaySumExceedsTotalSum(order, appliedDiscounts, orderPrices, orderTaxes))
                throw new BrarovoException(PaymentPageLocalResources.PrepayIsGreaterThanResultSum);
        }

        private static void ValidateDiscounts(IBaseOrder order)
        {
            ServiceBase.Services.Discounts.ValidateOrder(order);
        }

        private void ValidatePayments(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters)
        {
            var prepaySum = orderBuilder.GetPrepaySum();

            var notDeletedPaymenItemsSum = orderBuilder.GetPaymentItems()
                                                  .Where(pi => pi.Status.NotIn(PaymentItemStatus.Removed, PaymentItemStatus.Problem))
                                                  .Sum(pi => pi.Sum);

            // Change handed back is subtracted so that overpayment in cash does not count toward
            // covering the total. Example: prepay 100, items 500, change 50 gives a payment sum of
            // 550.
            var paymentSum = prepaySum + notDeletedPaymenItemsSum - closeParameters.ChangeSum;
            var resultSum = GetResultSum(orderBuilder, closeParameters.OrderPrices, orderBuilder.Discounts.FixedAppliedDiscounts, closeParameters.OrderTaxes);

            // Split-VAT portions are settled outside these payments, so they are taken off the sum
            // the payments must cover. The whole-order split takes precedence over per-guest
            // splits.
            if (orderBuilder.VatInvoiceParameters?.IsSplitVat == true)
            {
                resultSum -= ServiceFactory.Instance.Orders.GetSplitVatSumForWholeOrder(orderBuilder, closeParameters.OrderPrices, closeParameters.OrderTaxes);
            }
            else if (orderBuilder.PaymentSplitMode == PaymentSplitMode.ByGuests)
            {
                // Only guests whose detailed VAT parameters are marked as split contribute; a
                // missing parameter map counts as 0.
                var totalSplitForGuestsVatSum =
                    orderBuilder.DetailedVatInvoiceParameters?.Where(p => p.Value.IsSplitVat)
                        .Sum(p => GetSplitVatSumForGuest(orderBuilder, p.Key)) ?? 0;
                resultSum -= totalSplitForGuestsVatSum;
            }

            // The non-discount rounding is added to the result sum, so rounding down allows that
            // shortfall. Example: result 1000, rounding -0.4 and payment 999.6 passes, while
            // 999.5 throws.
            if (paymentSum - resultSum - closeParameters.NondiscountRoundingSum < 0)
            {
                Log.WarnFormat("Not Enough Payment for order '{0}'. ResultSum '{1}', paymentSum '{2}' prepaySum '{3}', changeSum '{4}'.", orderBuilder.Id, resultSum, notDeletedPaymenItemsSum, prepaySum, closeParameters.ChangeSum);

                throw new BrarovoException(string.Format(CashServerLocalResources.NotEnoughPaymentErrorFormat, orderBuilder.Number, paymentSum, resultSum));
            }

            // The list is copied because a failing item is removed from Payments while it is being
            // iterated. The failed item is dropped from the order before the error is rethrown,
            // and later items are not validated.
            foreach (var item in orderBuilder.GetPaymentItems().ToList())
            {
                try
                {
                    item.ValidateOrder(orderBuilder);
                }
                catch (Exception)
                {
                    orderBuilder.Payments.Remove(item);
                    throw;
                }
            }
        }

        private void ValidateOrderItems(IBaseOrder order)
        {
            foreach (var item in GetIncludedItems(order).OfType<IServiceOrderItem>())
            {
                ServiceBase.Services.PaymentActions.GetServiceOrderItemProcessor(item.Data).ValidateOrder(item.Dish, order);
            }
        }

        private void ProcessOrderItems(IBaseOrderBuilder orderBuilder, IUser cashier, Guid session, DelayedOrderSaver delayedSaver, ILockedObjectsToken token, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage = null)
        {
            var serviceProductOrderItems = GetIncludedItems(orderBuilder).OfType<IServiceOrderItemBuilder>().ToList();
            if (serviceProductOrderItems.IsEmpty())
            {
                return;
            }

            // Pending order changes are written before service items are processed, since
            // processors act on the saved order.
            delayedSaver.FlushUnsavedChanges();
            try
            {
                foreach (var item in serviceProductOrderItems)
                {
                    ServiceBase.Services.PaymentActions.GetServiceOrderItemProcessor(item.Data).Process(item, orderBuilder, token, session);
                }
            }
            catch (BrarovoException)
            {
                // When the order holds only a service item that is deleted or cancelled, and the
                // order was neither prepaid nor fiscalized before payment, the order itself is
                // deleted. The original error is still rethrown in every case, including when the
                // single item is not a service item.
                if (orderBuilder.Items.Count == 1)
                {
                    var single = orderBuilder.Items[0] as IServiceOrderItemBuilder;
                    if (single == null)
                    {
                        throw;
                    }

                    if (!orderBuilder.WasPrepaid && !orderBuilder.IsFiscalizedBeforePayment())
                    {
                        if (single.IsDeleted() || single.Status == ServiceOrderItemState.Cancelling)
                        {
                            DeleteOrder(orderBuilder, null, token, cashier, permissionChecker, backgroundRunner, changeProgressBarMessage, determinator, suggestRepeatOnError, false, null, true, null);
                        }
                    }
                }
                throw;
            }

        }

        private void ProcessPaymentsItems(IBaseOrderBuilder orderBuilder, IUser cashier, ICafeSession cafeSession, IOrderMultiSaver orderSaver, ILockedObjectsToken token, Action<string> changeProgressBarMessage = null)
        {
            // The list is copied because a failing item that ends up DELETED is removed from
            // Payments inside the loop. Items already processed stay processed when a later one
            // throws.
            foreach (var pi in orderBuilder.GetPaymentItems().Where(pi => pi.Status != PaymentItemStatus.Removed).ToList())
            {
                try
                {
                    Log.Debug(string.Format("Processing payment item [{0}], type [{1}] ({2}), sum '{3}' for order [{4}]", pi.Id, pi.Type.Name, pi.Type.Id, pi.Sum, orderBuilder.Id));
                    pi.Process(orderBuilder, cafeSession, cashier, orderSaver, token, changeProgressBarMessage);
                }
                catch (BrarovoException)
                {
                    Log.Warn(string.Format("Processing payment item [{0}], type [{1}] ({2}), sum '{3}' for order [{4}] failed.", pi.Id, pi.Type.Name, pi.Type.Id, pi.Sum, orderBuilder.Id));

                    if (pi.Status == PaymentItemStatus.Removed)
                    {
                        orderBuilder.Payments.Remove(pi);
                    }
                    throw;
                }
            }
        }

        private void CreateTransactions(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters)
        {
            Log.DebugFormat("Creating transactions for order [{0}]", orderBuilder.Id);

            var payments = orderBuilder.GetPaymentItems().ToList();
            // With no payment items the prepay items supply the document payments. A single
            // payment item is added even when its sum is 0. With several, only non-zero items are
            // added, so zero-sum entries don't create empty transactions.
            switch (payments.Count)
            {
                case 0:
                    orderBuilder.GetPrepayItems().ForEach(item => item.Type.SetDocumentPaymentItem(closeParameters, item));
                    break;

                case 1:
                    payments.Single().AddToEvent(orderBuilder, closeParameters);
                    break;
                default:
                    payments.Where(i => i.Sum != 0).ForEach(item => item.AddToEvent(orderBuilder, closeParameters));
                    break;
            }

            Log.DebugFormat("Transactions for order [{0}] created: {1}", orderBuilder.Id, string.Join(", ", payments.Select(x => string.Format("(PaymentTypeName [{0}] Sum [{1}] IsProcessedAsDiscount [{2}])", x.BaseType.Name, x.Sum, x.IsProcessedAsDiscount))));

            var resultSum = GetResultSum(orderBuilder, closeParameters.OrderPrices, orderBuilder.Discounts.FixedAppliedDiscounts, closeParameters.OrderTaxes);

            foreach (var commissionType in orderBuilder.GetAvailableAggregatorCommissionTypes())
            {
                if (commissionType.Values.Count == 0)
                    continue;
                // One timestamp serves both to pick the rate and to stamp the transaction, so the
                // two always agree.
                var now = DateTime.Now;
                // The active rate is the latest one whose DateFrom is not in the future. Types
                // with no rates, or with only future rates, produce no transaction.
                var commissionValue = commissionType.Values.OrderByDescending(v => v.DateFrom)
                    .FirstOrDefault(value => now >= value.DateFrom);
                if (commissionValue == null)
                    continue;

                // The commission is rounded down with the currency-specific rule. Example: 15% of
                // 1234.50 is 185.175, which is stored rounded down.
                var commissionSum = CurrencyHelper.CurrencySpecificMoneyRound(MoneyUtils.GetPercentOfSum(commissionValue.Percentage, resultSum), toUpperRound: false);
                var transaction = new AggregatorCommissionTransaction(now, commissionType.Account, commissionSum);
                closeParameters.AggregatorCommissionTransactions.Add(transaction);
            }
        }

		private void PrintFiscalChequeBeforePaymentOrder(IBaseOrderBuilder orderBuilder, ICafeSession session, IOrderCloseParameters closeParameters, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage, bool isPaymentTypeFastReplacement = false)
		{
			Log.DebugFormat("Printing fiscal cheque before payment for order {0}, session number {1}", orderBuilder.ToLogString(), session.Number);

			if (session.IsClosed)
			{
				throw new BrarovoException(CashServerLocalResources.CannotCloseOrderSessionIsClosed);
			}

			// A fiscal cheque can be printed before payment only for orders still in NEW status.
			if (orderBuilder.Status.NotIn(OrderStatus.NEW))
			{
				throw new BrarovoException(CashServerLocalResources.CannotCloseOrderWrongOrderStatus + ": " + orderBuilder.Status);
			}

			// VAT is fixed using both kinds of payment-as-discount, so the fiscal cheque reflects
			// those reductions.
			FixVat(orderBuilder, session.CashRegister, closeParameters.OrderPrices, closeParameters.OrderTaxes,
				   closeParameters.DiscountsForPaymentsFiscalizedAsDiscount.Concat(closeParameters.DiscountsForPaymentsProcessedAsDiscount).ToList());

			// The register is recorded before fiscalizing so that a failed payment can be traced
			// to it.
			orderBuilder.CashRegisterIdPaymentFailed = session.CashRegister.Id;
			var result = FiscalizeOrder(orderBuilder, session, closeParameters, token, determinator, suggestRepeatOnError, OperationType.FiscalizedBeforePaymentFull, changeProgressBarMessage, isPaymentTypeFastReplacement);
			if (result != null && result.Success)
			{
				orderBuilder.BillInProgress = false;

				var cashregisterResult = result as CashRegisterResult;
				// Non-cash-register results leave an empty sign instead of null.
				orderBuilder.FiscalDocumentSign = cashregisterResult?.DocumentSign ?? string.Empty;
				// Every payment is flagged as fiscalized locally so that it is not fiscalized
				// again at close.
				orderBuilder.Payments.ForEach(p => p.IsFiscalizedLocally = true);

				orderBuilder.ToBaseOrder().Save(token);

				// Only logging here; when fiscalization runs on the main terminal, the terminal
				// that did it is recorded.
				if (ServiceBase.Services.LocalDevices.FiscalizeOnMainTerminalInstead)
				{
					ICashRegister cashregister = session.CashRegister;
					IAgent agent = ServiceBase.Services.ServerEntities.Get<IAgent>(cashregister.AgentId);
					Log.Debug($"Fiscal cheque before payment printed remotely on terminal {agent.Name}({agent.Id}) (Cashregister {cashregister.Name}({cashregister.Id}))");
				}
			}

			Log.DebugFormat("Printed fiscal cheque before payment for order {0}, session number {1}.", orderBuilder.ToLogString(), session.Number);
		}
    }
}
