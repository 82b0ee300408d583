/*
 * Adapts a plugin payment processor from the version 10 API to the host's
 * IPaymentProcessorWrapper, so the cash server can drive payments, refunds, cancellations and
 * payment-item events through one interface. Each operation builds short-lived adapters around
 * host objects: a PluginPrinter for the cash register, a PluginViewManager for the progress
 * callback, a payment data context and, for order-editing events, an OperationServiceInternal. It
 * converts host entities with Data.Projector where the call needs them, calls the processor, and
 * disposes the adapters once the call returns or throws. Every processor call passes through
 * WrapExpectedExceptions, which turns the API's cancel and failure exceptions into the host's own
 * types.
 */
extern alias IxteMexApiV10;
using System;
using System.Reactive;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using CPayment = Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Exceptions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.Ipc;
using IPaymentProcessorWrapper = IxteMex.Api.Payment.IPaymentProcessorWrapper;

namespace IxteMex.Api.V10Preview2.Payment
{
    using IxteMexApiV10::IxteMex.Api;
    sealed partial class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
    {
        /// <summary>
        /// Receiving end of every operation; it is never null after construction.
        /// </summary>
        private readonly IRemotablePaymentProcessor paymentProcessor;
        /// <summary>
        /// Used only to build the OperationServiceInternal for Pay and the payment-item events.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Only the processor and the plugin are checked for null. The return flag and the fiscal
        /// group are stored as given and exposed unchanged through the read-only properties.
        /// </summary>
        public PaymentProcessorWrapper(IRemotablePaymentProcessor paymentProcessor, IPluginHost plugin, Boolean canProcessPaymentReturnWithoutOrder, CPayment.ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");
            if (plugin == null)
                throw new ArgumentNullException("plugin");

            this.paymentProcessor = paymentProcessor;
            this.plugin = plugin;
            this.CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
            ExternalFiscalPaymentTypeGroup = externalFiscalPaymentTypeGroup;
        }

        /// <summary>
        /// Lets the processor gather data for a payment item. The item's base type Id identifies
        /// the payment type, and the cashier is projected to an API user. The usings dispose the
        /// context, the view manager and then the printer after the call, even when it throws.
        /// </summary>
        public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                WrapExpectedExceptions(() => paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Data.Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
            }
        }

        /// <summary>
        /// Refunds sum for an optional order; a null orderId is forwarded as is. While the call
        /// runs, the processor can report progress through the view manager and print through the
        /// printer.
        /// </summary>
        public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(() =>
                        paymentProcessor.ReturnPayment(
                            sum,
                            orderId,
                            paymentItem.BaseType.Id,
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            new Data.Projector().CreateFrom(cashier),
                            printer,
                            viewManager,
                            paymentContext));
            }
        }

        /// <summary>
        /// Same shape as ReturnPayment, with the same transaction Id, point of sale and cashier
        /// projections, but routed to the processor's EmergencyCancelPayment.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
                                           IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(() =>
                        paymentProcessor.EmergencyCancelPayment(
                            sum,
                            orderId,
                            paymentItem.BaseType.Id,
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            new Data.Projector().CreateFrom(cashier),
                            printer,
                            viewManager,
                            paymentContext));
            }
        }

        /// <summary>
        /// Takes a payment for the order. The payment item is projected together with the order as
        /// CreateFrom(paymentItem, order). The call goes to the processor's PaySilently with the
        /// printer and payment context.
        /// </summary>
        public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem,
                        ExtensionPoints extensionPoint,
                        ILockedObjectsToken token)
        {
            // Disposal runs in reverse order: payment context, operation service, view manager,
            // then printer. The operation service, built from the plugin, extension point and lock
            // token, exists only for the span of the processor call.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(() =>
                        paymentProcessor.PaySilently(
                            sum,
                            projector.CreateFrom(order),
                            projector.CreateFrom(paymentItem, order),
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            projector.CreateFrom(cashier),
                            printer,
                            paymentContext));
            }
        }

        /// <summary>
        /// Notifies the processor that the payment item was added to the order, using the same
        /// adapter set and projections as Pay. The method returns nothing, so a cancel or failure
        /// reaches the host only as a thrown exception, translated by WrapExpectedExceptions.
        /// </summary>
        public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(() =>
                        paymentProcessor.OnPaymentAddedSilently(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), printer, paymentContext));
            }
        }

        /// <summary>
        /// Gives the processor a chance to answer before a payment item is edited, with the same
        /// adapters and projections as OnPaymentAdded.
        /// </summary>
        public Boolean OnPreliminaryPaymentEditing(
            IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                // The generic overload carries the processor's Boolean back to the caller. The
                // return inside the usings still disposes all four adapters before the value
                // leaves the method.
                return WrapExpectedExceptions(() =>
                        paymentProcessor.OnPreliminaryPaymentEditing(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), printer, paymentContext));
            }
        }

        /// <summary>
        /// Refund with no payment item. The payment type arrives as paymentTypeId, and a
        /// NoOrderPaymentDataContext takes the place of the item context to collect what the
        /// processor reports.
        /// </summary>
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
                                                                                                    out CPayment.IBankTransactionDetails bankTransactionDetails)
        {
            // Created outside the usings and not disposed, so it can still be read after the
            // printer and view manager are gone.
            var noOrderContext = new NoOrderPaymentDataContext();
            // When changeProgressBarMessage is null, no view manager is built and null is passed
            // to the processor; a using over null simply skips Dispose.
            using (var printer = new PluginPrinter(cashRegister))
                using (var viewManager = changeProgressBarMessage == null ? null : new PluginViewManager(changeProgressBarMessage, false))
            {
                    var projector = new Data.Projector();
                    WrapExpectedExceptions(() =>
                        paymentProcessor.ReturnPaymentWithoutOrder(
                            sum,
                            orderId,
                            paymentTypeId,
                            projector.CreateFrom(pointOfSale),
                            new Data.Projector().CreateFrom(cashier),
                            printer,
                            viewManager,
                            noOrderContext));
            }
            // Reached only when the processor returned normally. If it threw, the exception leaves
            // the method before this line and the out value is never assigned. ConvertFromApi
            // turns the collected API details into the host's IBankTransactionDetails.
            bankTransactionDetails = noOrderContext.GetBankTransactionDetails().ConvertFromApi();
        }

        /// <summary>
        /// Non-interactive payment with only a printer and payment context, and otherwise the same
        /// projections and processor call as Pay.
        /// </summary>
        public void PaySilently(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(() =>
                        paymentProcessor.PaySilently(
                            sum,
                            projector.CreateFrom(order),
                            projector.CreateFrom(paymentItem, order),
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            projector.CreateFrom(cashier),
                            printer,
                            paymentContext));
            }
        }

        /// <summary>
        /// Non-interactive emergency cancel. As in the interactive version, the payment type comes
        /// from the item's base type Id.
        /// </summary>
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(
                    () => paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer,
                                                                      paymentContext));
            }
        }

        /// <summary>
        /// Non-interactive refund that forwards to ReturnPaymentSilently with only the printer and
        /// payment context.
        /// </summary>
        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem,
            Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();
                WrapExpectedExceptions(
                    () =>
                        paymentProcessor.ReturnPaymentSilently(
                            sum,
                            orderId,
                            paymentItem.BaseType.Id,
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            projector.CreateFrom(cashier),
                            printer,
                            paymentContext));
            }
        }

        /// <summary>
        /// Asks the processor whether a non-interactive payment of sum is possible; orderId may be
        /// null. Only the payment context is built, because nothing is printed or shown.
        /// </summary>
        public Boolean CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
        {
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                return WrapExpectedExceptions(() => paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
            }
        }

        #region Properties

        public Boolean CanProcessPaymentReturnWithoutOrder { get; }

        public CPayment.ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

        #endregion
        #region Helper methods

        /// <summary>
        /// Runs func and maps the two expected API exceptions to the host's types, passing the
        /// caught exception and its KeepInOrder flag to the new exception. Any other exception, and
        /// any return value, pass through unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (IxteMexApiV10::IxteMex.Api.Exceptions.PaymentActionCancelledException exc)
            {
                throw new PaymentProcessorActionCanceledException(exc, exc.KeepInOrder);
            }
            catch (IxteMexApiV10::IxteMex.Api.Exceptions.PaymentActionFailedException exc)
            {
                throw new PaymentProcessorActionFailedException(exc, exc.KeepInOrder);
            }
        }

        /// <summary>
        /// Notifies the processor before a payment item is deleted, with the same four adapters and
        /// projections as OnPaymentAdded, forwarding to OnPaymentDeletingSilently.
        /// </summary>
        public void OnPaymentDeleting(
            IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Data.Projector();

                WrapExpectedExceptions(() =>
                    paymentProcessor.OnPaymentDeletingSilently(projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        paymentContext));
            }
        }

        /// <summary>
        /// Lets void calls share the generic overload's catch clauses. The action is wrapped in a
        /// Func that returns Rx's Unit.Default as a placeholder result, and that result is
        /// discarded.
        /// </summary>
        private static void WrapExpectedExceptions(Action action)
        {
            WrapExpectedExceptions<Unit>(
                () =>
                {
                    action();
                    return Unit.Default;
                });
        }

        #endregion
    }
}
