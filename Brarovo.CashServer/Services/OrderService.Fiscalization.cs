/*
 * Handles the fiscal side of closing an order on a cash register: printing the sale cheque at
 * payment, reusing a cheque printed before payment, and printing a return cheque that reverses a
 * before-payment fiscalization. CloseOrderOperation applies discounts and VAT, saves the order and
 * may open the drawer. It then either calls FiscalizeOrder or, for orders fiscalized before
 * payment, takes the completed FiscalizedBeforePaymentFull operation and uses a correction cheque
 * or that operation's stored result before CloseSuccessfullyPaidOrder runs. The builder is saved
 * through the lock token before each cash register call and refreshed from the front entity
 * afterwards, because the printing call may replace the stored entity. Register failures become
 * CashRegisterOperationException with the agent's message or a generic unknown-error text.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Configs.CashServer.Settings;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.ApiExtensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.DependencyInjection;
using Brarovo.CashServer.Services.EntityBuilders.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.ExchangeService;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.StorageEntities;
using Brarovo.CashServer.Services.Taxation;
using Brarovo.CashServer.Services.Taxation.Nds;
using Brarovo.CashServer.UpgradeTool.Core.Persistence;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Algorithms;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.Data.ChequeTask;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Reverses the before-payment fiscal cheque of an order and then clears the order's fiscal
        /// signature. It does nothing for orders not fiscalized before payment. The cheque data
        /// comes from the completed FiscalizedBeforePaymentFull operation, and the register is the
        /// one passed in or the one that ran that operation; each missing piece raises an exception
        /// before anything is printed.
        /// </summary>
        private void ReturnChequeForFiscalizedBeforePaymentOrderIfRequired(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IUser cashier, IOrderPrices orderPrices, IOrderTaxes orderTaxes, CallerDeterminator determinator, ICashRegister receiptCashRegister = null, Action<string> changeProgressBarMessage = null)
        {
            // The return comes before the determinator check, so a null determinator is accepted
            // for orders that need no return cheque.
            if (!orderBuilder.IsFiscalizedBeforePayment())
                return;

            if (determinator == null)
                throw new ArgumentNullException(nameof(determinator));

            var fullPaymentLongRunningOperation = Services.LongRunningOperationsHelper.TryGetCompleted(orderBuilder.Id, OperationType.FiscalizedBeforePaymentFull);
            // The request task is a front-agent DTO that is converted to the data ChequeTask; a
            // null anywhere in the chain, or a task of another type, lands in the error branch.
            if (!((fullPaymentLongRunningOperation?.Request?.Task as Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask)?.ConvertFromDTO<ChequeTask>() is ChequeTask chequeTask))
            {
                Log.Error($"Skipped the printing of the return cheque on cash register for fiscalized order {orderBuilder.ToLogString()}: no data on the fiscal payment cheque.");
                throw new BrarovoException(CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment);
            }

            // An explicitly given receipt register wins; otherwise the lookup takes the
            // non-deleted register whose Id matches the operation's CashRegisterId.
            var cashRegister = receiptCashRegister
                               ?? Services.ServerEntities.GetAllNotDeleted<ICashRegister>(x => x.Id == fullPaymentLongRunningOperation.CashRegisterId).FirstOrDefault();
            // A register that has no cafe session is rejected the same way as a register that
            // cannot be found.
            if (cashRegister == null || Services.CafeSessions[cashRegister] == null)
            {
                var error = CashServerLocalResources.NoCashRegisterForReturnFiscalChequeBeforePayment;
                Log.Error(error);
                throw new CashRegisterOperationException(error);
            }

            // The builder's current state is persisted before printing, and this instance is later
            // compared with the stored entity to detect a replacement.
            var baseOrder = orderBuilder.ToBaseOrder();
            baseOrder.Save(token);

            var result = Services.CashRegister.PrintReturnChequeForFiscalizedBeforePaymentOrder(
                orderBuilder,
                cashRegister,
                chequeTask,
                cashier,
                Services.ApiExtensions.Notifications.OnCashChequePrinting(orderBuilder.Id),
                token,
                orderPrices,
                orderTaxes,
                determinator,
                OperationType.FiscalizedBeforePaymentFullRefundOnDelete,
                changeProgressBarMessage);

            if (!result.Success)
            {
                // Only an AgentErrorResult supplies a message; any other failed result is reported
                // as an unknown error.
                var error = result is AgentErrorResult ? result.Message : CommonLocalResources.UnknownError;
                Log.Error(error);
                throw new CashRegisterOperationException(error);
            }

            // Copying data from actual entity to builder, which may have been changed
            var entity = Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
            // A different instance means the printing call stored a new entity, so the builder
            // takes its state first; otherwise the save below would overwrite those changes.
            if (!ReferenceEquals(entity, baseOrder))
                orderBuilder.Update(entity);

            // No signature - no fiscalization
            orderBuilder.FiscalDocumentSign = null;
            // Reset together with the signature and persisted by the save on the next line.
            orderBuilder.BillCancelledAfterFiscalization = false;
            orderBuilder.ToBaseOrder().Save(token);

            // Remote-terminal printing is only logged here; the agent is looked up by the
            // register's AgentId just for the message.
            if (Services.LocalDevices.FiscalizeOnMainTerminalInstead)
            {
                var agent = Services.ServerEntities.Get<IAgent>(cashRegister.AgentId);
                Log.Debug($"Return fiscal cheque printed remotely on terminal {agent.Name}({agent.Id}) (Cashregister {cashRegister.Name}({cashRegister.Id}))");
            }

            Log.InfoFormat("Printed return fiscal cheque for order {0}.", orderBuilder.ToLogString());
        }

        /// <summary>
        /// Closes a paid order within an open session. Discounts and VAT are settled before the
        /// close info is built, and the order is saved with CashRegisterIdPaymentFailed set to the
        /// session's register before any printing. This leaves a record of which register the
        /// payment was attempted on until FiscalizeOrder resets it. The order is then fiscalized
        /// now, or the earlier before-payment cheque is reused, and it is finished by
        /// CloseSuccessfullyPaidOrder.
        /// </summary>
        private void CloseOrderOperation(
            IBaseOrderBuilder orderBuilder,
            ICafeSession session,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage,
            bool isPaymentTypeFastReplacement = false)
        {
            Log.DebugFormat("Closing order [{0}], session number [{1}]", orderBuilder.Id, session.Number);

            if (session.IsClosed)
                throw new BrarovoException(CashServerLocalResources.CannotCloseOrderSessionIsClosed);

            CheckOrderStatus(orderBuilder.Status);

            // An order waiting for the register's auth response can only be closed with a payment
            // event that carries Auth.
            if (orderBuilder.Status == OrderStatus.WaitForCashRegisterAuthResponse && closeParameters.PaymentEvent.Auth == null)
                throw new BrarovoException(CashServerLocalResources.CannotCloseOrderOparationMustBeAuth + ": " + orderBuilder.Number);

            Services.Discounts.OrderPayment(orderBuilder, token);
            var discountItemsAfterApplying = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, closeParameters.OrderPrices).ToList();
            // VAT is fixed against the discount items returned after applying, so the taxes in
            // closeParameters match the final discounts.
            FixVat(orderBuilder, session.CashRegister, closeParameters.OrderPrices, closeParameters.OrderTaxes, discountItemsAfterApplying);
            orderBuilder.CloseInfo = closeParameters.GetCloseInfo();
            orderBuilder.CashRegisterIdPaymentFailed = session.CashRegister.Id;
            orderBuilder.ToBaseOrder().Save(token);

            // The drawer opens here only when FastDrawerOpen is off, the caller asks for it, and
            // some payment that is neither a prepay nor fiscalized externally has a type with
            // OpenCashDrawerOnPay. For example, a single cash payment with that flag and Prepay
            // false opens it, while an order paid only by prepayments does not.
            if (!Services.Config.CashServerConfig.FastDrawerOpen
                && orderBuilder.Payments.Where(p => p.Prepay == false && p.IsFiscalizedExternally == false).Any(payment => payment.Type.OpenCashDrawerOnPay)
                && closeParameters.NeedOpenDrawer)
            {
                Services.CashRegister.OpenDrawer(session.CashRegister, closeParameters.ExternalCashDrawer, false, changeProgressBarMessage);
            }

            CashRegisterResult cashRegisterResult;
            if (!orderBuilder.IsFiscalizedBeforePayment())
            {
                // The as-cast yields null when the agent result is not a CashRegisterResult, and
                // that null is passed on to CloseSuccessfullyPaidOrder.
                cashRegisterResult = FiscalizeOrder(
                    orderBuilder,
                    session,
                    closeParameters,
                    token,
                    determinator,
                    suggestRepeatOnError,
                    OperationType.FullPayment,
                    changeProgressBarMessage,
                    isPaymentTypeFastReplacement) as CashRegisterResult;
            }
            else
            {
                // The before-payment cheque must exist as a completed operation with a request
                // task, and it must have been run on a local register. Otherwise the error names
                // the operation's register so the user can close the order there.
                var fiscalizationOperation = Services.LongRunningOperationsHelper.TryGetCompleted(orderBuilder.Id, OperationType.FiscalizedBeforePaymentFull);
                if (fiscalizationOperation?.Request?.Task == null)
                    throw new BrarovoException(CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment);

                if (!Services.LongRunningOperationsHelper.IsLocalCashRegisterOperation(fiscalizationOperation))
                    throw new BrarovoException(CreateUseTerminalErrorMessage(fiscalizationOperation.CashRegisterId, CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment));

                // When no correction cheque is needed (null), the stored response of the
                // before-payment operation is used as the close result.
                cashRegisterResult = (PrintCorrectionChequeIfRequired(
                                          fiscalizationOperation,
                                          orderBuilder,
                                          session,
                                          closeParameters,
                                          token,
                                          determinator,
                                          suggestRepeatOnError,
                                          changeProgressBarMessage,
                                          isPaymentTypeFastReplacement)
                                      ?? fiscalizationOperation.Response?.Result) as CashRegisterResult;
            }

            CloseSuccessfullyPaidOrder(orderBuilder, closeParameters, cashRegisterResult, session, token);

            Log.Debug($"Closed order [{orderBuilder.Id}], session number [{session.Number}].");
        }

        /// <summary>
        /// Prints the sale cheque for the order on the session's register and, on success, records
        /// the results on the builder and saves it. billInProgress is written to the builder only
        /// after a successful print. The out chequeTask and chequeExtensions are used only for the
        /// delayed receipt.
        /// </summary>
        private AgentPostResult FiscalizeOrder(
            IBaseOrderBuilder orderBuilder,
            ICafeSession session,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            OperationType operationType,
            Action<string> changeProgressBarMessage,
            bool isPaymentTypeFastReplacement = false,
            bool billInProgress = true)
        {
            var baseOrder = orderBuilder.ToBaseOrder();
            baseOrder.Save(token);

            try
            {
                var result = Services.CashRegister.PrintCheque(
                    session.CashRegister,
                    baseOrder,
                    orderBuilder.CloseInfo ?? closeParameters.GetCloseInfo(),
                    closeParameters.NonCashChange,
                    closeParameters.ExternalCashDrawer,
                    closeParameters.NeedHideOnCashRegister,
                    closeParameters.OrderPrices,
                    closeParameters.OrderTaxes,
                    closeParameters.DiscountsForPaymentsProcessedAsDiscount.Concat(closeParameters.DiscountsForPaymentsFiscalizedAsDiscount).ToList(),
                    token,
                    determinator,
                    suggestRepeatOnError,
                    operationType,
                    out var chequeTask,
                    out var chequeExtensions,
                    changeProgressBarMessage,
                    closeParameters.OrganizationDetails,
                    closeParameters.ChequeAdditionalInfo,
                    closeParameters.TaxationSystem,
                    closeParameters.NeedOpenDrawer,
                    isPaymentTypeFastReplacement,
                    closeParameters.IsNeedPrintEInvoiceCheque);

                // Only logs; the print call above has already run whatever the flag's value.
                if (orderBuilder.BillInProgress)
                {
                    Log.Info("Order payment 'Bill In Progress flag'. Pay on cash register skipped.");
                }

                if (result.Success)
                {
                    var orderPaymentEvent = closeParameters.BuildPaymentEvent(orderBuilder);
                    // The event is raised before the builder is refreshed, so it sees the
                    // builder's state as it was when printing finished.
                    OrderEventHelper.FireOrderFiscalChequePrinted(orderBuilder, (OrderPaymentEvent)orderPaymentEvent);

                    // Refresh order builder just in case
                    var entity = Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
                    if (!ReferenceEquals(entity, baseOrder))
                        orderBuilder.Update(entity);

                    int? additionalOrderNumber = null;
                    // A virtual register with the licensed module gets an extra order number from
                    // the main cash. The number is requested only when the sum is non-zero or
                    // there are items, so a zero-sum order with no items gets none. A failed
                    // connection becomes a BrarovoException with the main-cash-unavailable message
                    // and keeps the cause as the inner exception.
                    if (session.CashRegister.IsVirtual() && Services.License.IsModulePresent(21058901))
                    {
                        var orderSum = GetOrderSum(orderBuilder, closeParameters);
                        if (orderSum != 0m || orderBuilder.Items.Count != 0)
                        {
                            try
                            {
                                additionalOrderNumber = Services.MainCashInfo.GetNextAdditionalOrderNumber();
                            }
                            catch (FrontConnectionException ex)
                            {
                                Log.Error($"Error getting additional order number for order {baseOrder.Id}");
                                throw new BrarovoException(CommonUILocalResources.MainCashUnavialiable, ex);
                            }
                        }
                    }

                    orderBuilder.BillInProgress = billInProgress;
                    // The payment finished, so the marker of a register with a failed payment set
                    // by CloseOrderOperation is cleared.
                    orderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;
                    orderBuilder.IsShutdownOnClosing = false;
                    var cashRegisterResult = result as CashRegisterResult;
                    ApplySuccessfullyCashRegisterResult(orderBuilder, closeParameters, session, cashRegisterResult, additionalOrderNumber);

                    orderBuilder.ToBaseOrder().Save(token);

                    // The delayed receipt is printed only for a full payment that received an
                    // additional order number.
                    if (additionalOrderNumber.HasValue && operationType == OperationType.FullPayment)
                    {
                        Services.CashRegister.PrintDelayedReceiptChequeIfRequired(session.CashRegister, baseOrder, chequeTask, chequeExtensions, closeParameters);
                    }

                    return result;
                }

                var error = result is AgentErrorResult ? result.Message : CommonLocalResources.UnknownError;

                throw new CashRegisterOperationException(CashServerLocalResources.CashRegisterError + ": " + error);
            }
            catch (ChequeTaskProcessorException)
            {
                orderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;
                orderBuilder.ToBaseOrder().Save(token);
                throw;
            }
        }

        /// <summary>
        /// A document number from the register takes priority; the additional order number is
        /// stored as a fiscal cheque number only when the result has no document.
        /// </summary>
        private void ApplySuccessfullyCashRegisterResult(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, ICafeSession session, CashRegisterResult cashRegisterResult, int? additionalOrderNumber)
        {
            var orderSum = GetOrderSum(orderBuilder, closeParameters);

            if (cashRegisterResult != null && cashRegisterResult.HaveDocument)
                orderBuilder.FiscalChequeNumbers.Add(cashRegisterResult.DocumentNumber);
            else if (additionalOrderNumber.HasValue)
                orderBuilder.FiscalChequeNumbers.Add(additionalOrderNumber.Value.ToString());

            Services.CashRegister.ProcessChequeAdditionalInfo(orderSum, closeParameters.ChequeAdditionalInfo, session.CashRegister, closeParameters.Cashier, cashRegisterResult);
        }

        /// <summary>
        /// Sums payments whose type prints a cheque and that are not fiscalized externally, then
        /// subtracts the change. For example, cash 1000 plus card 500, both printing cheques, with
        /// 200 change gives 1300. With null closeParameters or no change, nothing is subtracted.
        /// </summary>
        private decimal GetOrderSum(IBaseOrder order, IOrderCloseParameters closeParameters)
        {
            return order.GetPaymentItems().Where(p => p.Type.PrintCheque && p.IsFiscalizedExternally == false).Sum(p => p.Sum)
                   - (closeParameters?.ChangeSum ?? 0);
        }

        /// <summary>
        /// Returns silently on success; on failure it throws with the CashRegisterError prefix.
        /// Unlike the builder-based variant above, it neither logs the error nor updates the order.
        /// </summary>
        private void PrintReturnChequeForFiscalizedBeforePaymentOrder(
            IBaseOrder order,
            ICashRegister cashRegister,
            ChequeTask chequeTask,
            IUser cashier,
            CashRegisterChequeExtensions chequeExtensions,
            ILockedObjectsToken token,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            CallerDeterminator determinator,
            OperationType operationType,
            Action<string> changeProgressBarMessage)
        {
            var result = Services.CashRegister.PrintReturnChequeForFiscalizedBeforePaymentOrder(
                order,
                cashRegister,
                chequeTask,
                cashier,
                chequeExtensions,
                token,
                orderPrices,
                orderTaxes,
                determinator,
                operationType,
                changeProgressBarMessage);

            if (result.Success)
                return;

            var error = result is AgentErrorResult ? result.Message : CommonLocalResources.UnknownError;
            throw new CashRegisterOperationException(CashServerLocalResources.CashRegisterError + ": " + error);
        }
    }
}
