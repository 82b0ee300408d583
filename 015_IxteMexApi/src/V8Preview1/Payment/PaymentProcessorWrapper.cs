/*
 * Forwards each payment operation the host requests to the wrapped RemotablePaymentProcessor. For
 * each call it builds short-lived helpers from the host arguments: a PluginPrinter over the cash
 * register, a PluginViewManager over the progress-message callback, a PluginPaymentDataContext
 * over the payment item, and, for some operations, an OperationServiceInternal tied to the plugin
 * host, extension point and lock token. Host entities are converted with Projector before they are
 * passed on. Every forwarded call runs through WrapExpectedExceptions, which turns the processor's
 * cancel and fail exceptions into wrapper exceptions. The helpers are disposed when the call
 * returns or throws.
 */
namespace IxteMex.Api.V8Preview1.Payment {
    using System;
    using System.Reactive;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Ipc;
    using IxteMex.Api.Payment;
    using IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.UI;
    using IxteMex.Api.V8Preview1.Data;

    internal sealed partial class PaymentProcessorWrapper : IPaymentProcessorWrapper {
        /// <summary>
        /// Host handle that is passed to OperationServiceInternal in Pay, OnPaymentAdded and
        /// OnPreliminaryPaymentEditing; the other operations do not use it.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Stores the processor, the plugin host and the fixed return-without-order flag; only the
        /// two object arguments are checked.
        /// </summary>
        public PaymentProcessorWrapper(
            RemotablePaymentProcessor paymentProcessor,
            IPluginHost plugin,
            bool canProcessPaymentReturnWithoutOrder)
        {
            // Null checks run before any assignment, so a failed construction leaves no half-built
            // wrapper.
            if (paymentProcessor == null) {
                throw new ArgumentNullException("paymentProcessor");
            }
            if (plugin == null) {
                throw new ArgumentNullException("plugin");
            }

            this.paymentProcessor = paymentProcessor;
            this.plugin = plugin;
            // The flag is set only here and has a private setter, so it stays fixed for the
            // wrapper's lifetime.
            this.CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
        }

        /// <summary>
        /// Forwards data collection with the payment type id taken from paymentItem.BaseType and a
        /// projected cashier; no operation service is supplied.
        /// </summary>
        public void CollectData(
            Guid orderId,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem)
        {
            // The stacked using blocks dispose the helpers in reverse order once the processor
            // call ends, whether it returns or throws.
            using(var printer = new PluginPrinter(cashRegister))
            using(var viewManager = new PluginViewManager(changeProgressBarMessage))
            using(var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                // The call sits in a lambda, so the projections and the BaseType lookup run inside
                // WrapExpectedExceptions' try block, not before it.
                Action action =
                    () =>
                    this.paymentProcessor.CollectData(
                        orderId,
                        paymentItem.BaseType.Id,
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager,
                        paymentContext);
                // Only the cancelled and failed exception types are rewrapped; any other exception
                // reaches the caller unchanged.
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Forwards a refund: the sum, the optional order id, the payment type id and the
        /// transaction id pass through, while the point of sale and cashier are projected.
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
            using(var printer = new PluginPrinter(cashRegister))
            using(var viewManager = new PluginViewManager(changeProgressBarMessage))
            using(var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                // A single projector converts the point of sale here, and a separate instance
                // converts the cashier.
                var projector = new Projector();
                Action action =
                    () =>
                    this.paymentProcessor.ReturnPayment(
                        sum,
                        orderId,
                        paymentItem.BaseType.Id,
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager,
                        paymentContext);
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Same argument shape and helper set as ReturnPayment, but the call goes to the
        /// processor's emergency-cancel entry point.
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
            using(var printer = new PluginPrinter(cashRegister))
            using(var viewManager = new PluginViewManager(changeProgressBarMessage))
            using(var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                Action action =
                    () =>
                    this.paymentProcessor.EmergencyCancelPayment(
                        sum,
                        orderId,
                        paymentItem.BaseType.Id,
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager,
                        paymentContext);
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// The main payment path takes a full order entity, which is projected, instead of an order
        /// id.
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
            using(var printer = new PluginPrinter(cashRegister))
            using(var viewManager = new PluginViewManager(changeProgressBarMessage))
            using(var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using(var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                Action action =
                    () =>
                    this.paymentProcessor.Pay(
                        sum,
                        projector.CreateFrom(order),
                        paymentItem.BaseType.Id,
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier),
                        printer,
                        viewManager,
                        operationService,
                        paymentContext);
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Gives the processor a projected order and a payment item projected together with that
        /// order, so it can react before the payment is removed.
        /// </summary>
        public void OnPaymentDeleting(IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                // CreateFrom(paymentItem, order) passes the whole projected item, whereas most
                // other operations pass only paymentItem.BaseType.Id.
                Action action =
                    () =>
                        this.paymentProcessor.OnPaymentDeleting(
                            projector.CreateFrom(order),
                            projector.CreateFrom(paymentItem, order),
                            projector.CreateFrom(cashier),
                            printer,
                            viewManager,
                            paymentContext);

                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Like OnPaymentDeleting, but it also supplies an operation service built from the
        /// extension point and lock token.
        /// </summary>
        public void OnPaymentAdded(IBaseOrderEntity order,
            IExternalPaymentItem paymentItem,
            IUser cashier,
            ICashRegister cashRegister,
            Action<string> changeProgressBarMessage,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token) {

            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                Action action =
                    () => this.paymentProcessor.OnPaymentAdded(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        viewManager,
                        operationService,
                        paymentContext);

                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Returns the processor's boolean answer about preliminary payment editing; the result
        /// passes through the generic wrapper unchanged.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
            ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint,
            ILockedObjectsToken token) {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(this.plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();

                Func<bool> func =
                    () => this.paymentProcessor.OnPreliminaryPaymentEditing(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        printer,
                        viewManager,
                        operationService,
                        paymentContext);

                // The generic overload returns the processor's result directly, so no Unit
                // conversion is needed.
                return WrapExpectedExceptions(func);
            }
        }

        /// <summary>
        /// Takes a payment type id directly instead of a payment item, so no payment data context
        /// is created for this call.
        /// </summary>
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId,
            IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage) {
            // Only the printer and view manager are created; the processor receives no payment
            // context.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage)) {
                var projector = new Projector();
                Action action =
                    () => this.paymentProcessor.ReturnPaymentWithoutOrder(
                        sum,
                        orderId,
                        paymentTypeId,
                        projector.CreateFrom(pointOfSale),
                        new Projector().CreateFrom(cashier),
                        printer,
                        viewManager);
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Silent variant: no view manager or progress callback is created, so the processor gets
        /// no view manager, only a printer and a payment context.
        /// </summary>
        public void PaySilently(
            decimal sum,
            IBaseOrderEntity order,
            Guid transactionId,
            IPointOfSale pointOfSale,
            IUser cashier,
            ICashRegister cashRegister,
            IExternalPaymentItem paymentItem)
        {
            // The payment item is projected together with the order, as in the OnPayment*
            // callbacks, rather than reduced to its type id.
            using(var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                Action action =
                    () =>
                    this.paymentProcessor.PaySilently(
                        sum,
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        transactionId,
                        projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier),
                        printer,
                        paymentContext);
                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Silent counterpart of EmergencyCancelPayment: no view manager is passed, and the payment
        /// type id comes from paymentItem.BaseType.
        /// </summary>
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId,
            IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                var projector = new Projector();
                Action action =
                    () =>
                        this.paymentProcessor.EmergencyCancelPaymentSilently(
                            sum,
                            orderId,
                            paymentItem.BaseType.Id,
                            transactionId,
                            projector.CreateFrom(pointOfSale),
                            projector.CreateFrom(cashier), 
                            printer,
                            paymentContext);

                WrapExpectedExceptions(action);
            }
        }

        /// <summary>
        /// Asks the processor whether a silent payment is possible; only a payment data context is
        /// built, with no printer or view manager.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
        {
            using (var paymentContext = new PluginPaymentDataContext(paymentItem)) {
                Func<bool> func =
                    () =>
                    this.paymentProcessor.CanPaySilently(
                        sum,
                        orderId,
                        paymentItem.BaseType.Id,
                        paymentContext);

                // A cancelled or failed exception here surfaces as a wrapper exception, not as
                // false.
                return WrapExpectedExceptions(func);
            }
        }

        /// <summary>
        /// Value given at construction and never checked by the wrapper itself; callers read it to
        /// decide whether ReturnPaymentWithoutOrder applies.
        /// </summary>
        public bool CanProcessPaymentReturnWithoutOrder { get; private set; }


        /// <summary>
        /// Runs func and returns its value. Each of the two expected payment exceptions is rethrown
        /// as its matching wrapper type, with the original passed to the wrapper's constructor;
        /// everything else propagates unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func) {
            try {
                return func();
            }
            catch(PaymentActionCancelledException cancelled) {
                // A processor-side cancellation becomes PaymentActionCancelledWrapperException, so
                // callers can tell it apart from a failure.
                throw new PaymentActionCancelledWrapperException(cancelled);
            }
            catch(PaymentActionFailedException aborted) {
                // A processor-side failure becomes PaymentActionFailedWrapperException.
                throw new PaymentActionFailedWrapperException(aborted);
            }
        }

        /// <summary>
        /// Adapts void calls to the generic overload so both share one try/catch; the Unit result
        /// is discarded.
        /// </summary>
        private static void WrapExpectedExceptions(Action action) {
            // Wrap to Func<Unit>, because we don't need typed void
            WrapExpectedExceptions(() => {
                action();
                return Unit.Default;
            });
        }
    }
}
