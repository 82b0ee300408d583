/*
 * Adapts a plugin's IRemotablePaymentProcessor to the host's IPaymentProcessorWrapper. Operations
 * wrap the host objects they receive (cash register, progress callback, payment item, plugin host,
 * lock token) in plugin-facing objects: printer, view manager, payment data context and operation
 * service. Orders, users, points of sale and payment items are converted with a Projector, and the
 * call is then forwarded. Every forwarded call goes through WrapExpectedExceptions, so the
 * plugin's cancel and failure exceptions reach the host as processor exceptions. The created
 * wrappers are disposed once the call returns or throws.
 */
extern alias IxteMexApiV9;
#region using

using System;
using System.Reactive;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Payment;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;

using Projector = IxteMex.Api.V9.Data.Projector;

#endregion

namespace IxteMex.Api.V9.Payment
{
    internal sealed class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
    {
        /// <summary>
        /// The wrapped plugin processor; every operation below ends in one call to it.
        /// </summary>
        private readonly IRemotablePaymentProcessor paymentProcessor;
        /// <summary>
        /// Plugin host given to each OperationServiceInternal created by Pay, OnPaymentAdded,
        /// OnPreliminaryPaymentEditing and OnPaymentDeleting.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// A null processor or plugin host is rejected with ArgumentNullException before any field
        /// is set. The return flag and payment type group are stored as given and exposed through
        /// the get-only properties further down.
        /// </summary>
        public PaymentProcessorWrapper(IRemotablePaymentProcessor paymentProcessor, IPluginHost plugin, bool canProcessPaymentReturnWithoutOrder, ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            if (paymentProcessor == null) throw new ArgumentNullException(nameof(paymentProcessor));
            if (plugin == null) throw new ArgumentNullException(nameof(plugin));

            this.paymentProcessor = paymentProcessor;
            this.plugin = plugin;
            CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
            ExternalFiscalPaymentTypeGroup = externalFiscalPaymentTypeGroup;
        }

        /// <summary>
        /// Runs func and translates the plugin's two expected outcomes.
        /// PaymentActionCancelledException becomes PaymentProcessorActionCanceledException, and
        /// PaymentActionFailedException becomes PaymentProcessorActionFailedException. Each is
        /// built from the original exception and its KeepInOrder flag, so that flag survives the
        /// translation. Any other exception passes through unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (PaymentActionCancelledException aex)
            {
                throw new PaymentProcessorActionCanceledException(aex, aex.KeepInOrder);
            }
            catch (PaymentActionFailedException aex)
            {
                throw new PaymentProcessorActionFailedException(aex, aex.KeepInOrder);
            }
        }

        /// <summary>
        /// Void overload: the action is adapted to a Func returning System.Reactive's Unit.Default,
        /// so both overloads share the one try/catch above. The Unit result is discarded.
        /// </summary>
        private static void WrapExpectedExceptions(Action action) => WrapExpectedExceptions(() => { action(); return Unit.Default; });

        #region IPaymentProcessor implementation

        /// <summary>
        /// No operation service is created here. The payment type id comes from
        /// paymentItem.BaseType.Id, and the cashier is projected with a fresh Projector.
        /// </summary>
        public void CollectData(
            Guid orderId,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem)
        {
            // The stacked using statements dispose the payment context, then the view manager,
            // then the printer after the plugin call, including when it throws.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
                WrapExpectedExceptions(() => this.paymentProcessor.CollectData(
                    orderId,
                    paymentItem.BaseType.Id,
                    new Projector().CreateFrom(cashier),
                    printer,
                    viewManager,
                    paymentContext));
        }

        /// <summary>
        /// Refund within an order; orderId may be null and is passed on unchanged. The point of
        /// sale goes through the local projector, the cashier through a separate new Projector. The
        /// payment type id is taken from paymentItem.BaseType.Id.
        /// </summary>
        public void ReturnPayment(
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem)
        {
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() => this.paymentProcessor.ReturnPayment(
                    sum,
                    orderId,
                    paymentItem.BaseType.Id,
                    transactionId,
                    projector.CreateFrom(pointOfSale),
                    new Projector().CreateFrom(cashier),
                    printer,
                    viewManager,
                    paymentContext));
            }
        }

        /// <summary>
        /// Same arguments, wrappers and projections as ReturnPayment, but forwarded to the plugin's
        /// EmergencyCancelPayment.
        /// </summary>
        public void EmergencyCancelPayment(
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem)
        {
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.EmergencyCancelPayment(
                        sum,
                        orderId,
                        paymentItem.BaseType.Id,
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager,
                        paymentContext));
            }
        }

        /// <summary>
        /// Passes the projected order and the payment item projected together with that order, plus
        /// the transaction id. extensionPoint and token reach the plugin only inside the
        /// OperationServiceInternal.
        /// </summary>
        public void Pay(
            decimal sum,
            IBaseOrderEntity order,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            // The operation service is created for this call and passed to the plugin. It is
            // disposed after the call together with the other wrappers.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                // Pay forwards to the plugin's interactive Pay, handing it the view manager and
                // operation service created above.
                WrapExpectedExceptions(
                    () => this.paymentProcessor.Pay(
                        sum,
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier),
                        operationService,
                        printer,
                        viewManager,
                        paymentContext));
            }
        }

        /// <summary>
        /// Forwards the projected order, the payment item projected against that order and the
        /// cashier, together with the printer and payment context.
        /// </summary>
        public void OnPaymentAdded(
            IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.OnPaymentAdded(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        paymentContext));
            }
        }

        /// <summary>
        /// Returns the plugin's bool unchanged. WrapExpectedExceptions&lt;bool&gt; carries it out
        /// of the using block, so the wrappers are disposed after the value is obtained and before
        /// the caller receives it.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(
            IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token)
        {
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                return WrapExpectedExceptions(
                    () => this.paymentProcessor.OnPreliminaryPaymentEditing(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        paymentContext));
            }
        }

        /// <exception cref="PaymentProcessorMethodNotSupportedException"/>
        public void ReturnPaymentWithoutOrder(
            decimal sum,
            Guid? orderId,
            Guid paymentTypeId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            out IBankTransactionDetails bankTransactionDetails)
        {
            // C# requires the out parameter to be assigned before a normal return. Nothing below
            // sets it, so this wrapper always reports null.
            bankTransactionDetails = null;

            // Here the view manager is optional: with a null changeProgressBarMessage it is null,
            // and the plugin receives null. A using statement accepts null by skipping Dispose. No
            // payment data context is created, and the payment type id comes from the
            // paymentTypeId argument because no payment item is given.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = changeProgressBarMessage != null ? new PluginViewManager(changeProgressBarMessage, false) : null)
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.ReturnPaymentWithoutOrder(
                        sum,
                        orderId,
                        paymentTypeId,
                        projector.CreateFrom(pointOfSale),
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager));
            }
        }

        /// <exception cref="PaymentProcessorMethodNotSupportedException"/>
        public void PaySilently(
            decimal sum,
            IBaseOrderEntity order,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            IExternalPaymentItem paymentItem)
        {
            // Silent variant of Pay: no view manager or operation service is created. Besides the
            // projected order, payment item, point of sale and cashier, the plugin receives only
            // the printer and payment context.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.PaySilently(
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

        /// <exception cref="PaymentProcessorMethodNotSupportedException"/>
        public void EmergencyCancelPaymentSilently(
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            IExternalPaymentItem paymentItem)
        {
            // Silent variant of EmergencyCancelPayment: same ids and projections, but only a
            // printer and a payment context are created and passed.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.EmergencyCancelPaymentSilently(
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

        /// <exception cref="PaymentProcessorMethodNotSupportedException"/>
        public void ReturnPaymentSilently(
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            IExternalPaymentItem paymentItem,
            Action<string> changeProgressBarMessage)
        {
            // Same shape as EmergencyCancelPaymentSilently, forwarding to the plugin's
            // ReturnPaymentSilently with the payment type id from paymentItem.BaseType.Id.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.ReturnPaymentSilently(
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
        /// Only a payment context is created, with no printer. Expected plugin exceptions are
        /// translated like those of any other call rather than being turned into false.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
        {
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                return WrapExpectedExceptions(
                    () => this.paymentProcessor.CanPaySilently(
                        sum,
                        orderId,
                        paymentItem.BaseType.Id,
                        paymentContext));
            }
        }

        /// <summary>
        /// Set once in the constructor from the host's argument and never read from the plugin.
        /// </summary>
        public bool CanProcessPaymentReturnWithoutOrder { get; }

        /// <summary>
        /// Likewise fixed at construction.
        /// </summary>
        public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

        #endregion

        /// <summary>
        /// Mirrors OnPaymentAdded: the same wrappers and the same forwarded arguments, but calling
        /// the plugin's OnPaymentDeleting.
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
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(
                    () => this.paymentProcessor.OnPaymentDeleting(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        paymentContext));
            }
        }
    }
}
