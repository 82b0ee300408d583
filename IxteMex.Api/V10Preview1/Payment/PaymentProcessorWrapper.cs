/*
 * Forwards cash-server payment operations to a plugin's remotable payment processor. Each call
 * first builds short-lived plugin-side helpers in nested using blocks: a printer over the cash
 * register, a view manager over the progress callback, a payment data context over the payment
 * item, and, for order-changing calls, an operation service. It then converts entities with
 * Projector and runs the processor call through WrapExpectedExceptions. That wrapper turns the
 * plugin's cancelled or failed exceptions into cash-server exceptions. The only state kept between
 * calls is the processor, the plugin host and two values fixed in the constructor.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Payment;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1.Payment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Обертка над IRemotablePaymentProcessor для глобализации плагинов. Переадресовывает вызовы к IRemotablePaymentProcessor,
    /// но при этом преобразует все касовские типы в типы API.
    /// </summary>
    [UsedImplicitly]
    internal sealed class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
    {
        /// <summary>
        /// Target of every forwarded call; the constructor rejects null.
        /// </summary>
        private readonly IRemotablePaymentProcessor paymentProcessor;
        /// <summary>
        /// Used only to build OperationServiceInternal in Pay, OnPaymentAdded,
        /// OnPreliminaryPaymentEditing and OnPaymentDeleting.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Only the processor and plugin host are null-checked; the flag and payment type group are
        /// stored as given and exposed through get-only properties.
        /// </summary>
        public PaymentProcessorWrapper(IRemotablePaymentProcessor paymentProcessor, IPluginHost plugin, bool canProcessPaymentReturnWithoutOrder, ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");
            if (plugin == null)
                throw new ArgumentNullException("plugin");

            this.paymentProcessor = paymentProcessor;
            this.plugin = plugin;
            CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
            ExternalFiscalPaymentTypeGroup = externalFiscalPaymentTypeGroup;
        }

        /// <summary>
        /// The lambdas capture disposable helpers, but WrapExpectedExceptions runs them
        /// synchronously before the using blocks end, so the captured objects are still live during
        /// the call. The payment type reaches the plugin as paymentItem.BaseType.Id, and no
        /// operation service is created here.
        /// </summary>
        public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
                WrapExpectedExceptions(() =>
                    paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// orderId may be null and is passed through unchanged; the payment type again comes from
        /// paymentItem.BaseType.Id.
        /// </summary>
        public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                // Point of sale and cashier are projected to API types inside the lambda, so a
                // projection exception also passes through WrapExpectedExceptions.
                WrapExpectedExceptions(() =>
                    paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Same helper setup and argument order as ReturnPayment; only the processor method
        /// differs.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                    paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Unlike the return and cancel calls, the whole order is projected, and the payment item
        /// is projected together with that order. An OperationServiceInternal built from the plugin
        /// host, extension point and lock token is also handed over.
        /// </summary>
        public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                // One Projector instance projects the order, payment item, point of sale and
                // cashier.
                WrapExpectedExceptions(() =>
                    paymentProcessor.Pay(sum, projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// No sum or transaction id here; the plugin receives the projected order and item plus the
        /// same four helpers as Pay.
        /// </summary>
        public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                Projector projector = new Projector();
                WrapExpectedExceptions(() => paymentProcessor.OnPaymentAdded(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
            }
        }

        /// <summary>
        /// The plugin's bool comes back through the generic WrapExpectedExceptions. Returning from
        /// inside the using block still disposes every helper after the result has been obtained.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                Projector projector = new Projector();
                // A cancelled or failed exception from the plugin becomes a cash-server exception
                // instead of a false result.
                return WrapExpectedExceptions(() => paymentProcessor.OnPreliminaryPaymentEditing(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
            }
        }

        /// <summary>
        /// The out parameter is set to null on entry, and this method assigns it nothing else.
        /// </summary>
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale,
            IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
            out IBankTransactionDetails bankTransactionDetails)
        {
            bankTransactionDetails = null;
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = changeProgressBarMessage != null ? new PluginViewManager(changeProgressBarMessage, false) : null)
            {
                // This is the only method where the progress callback is optional: a null callback
                // gives the processor a null view manager, and using skips disposal of null. The
                // payment type comes directly from paymentTypeId, since no payment item or data
                // context exists here.
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                    paymentProcessor.ReturnPaymentWithoutOrder(sum, orderId, paymentTypeId,
                        projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager));
            }
        }

        /// <summary>
        /// Fixed at construction and never recomputed.
        /// </summary>
        public bool CanProcessPaymentReturnWithoutOrder { get; }

        /// <summary>
        /// The silent variant gives the plugin only a printer and a payment data context, with no
        /// view manager or operation service.
        /// </summary>
        public void PaySilently(decimal sum, [NotNull] IBaseOrderEntity order, Guid transactionId,
            [NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] ICashRegister cashRegister,
            [NotNull] IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                    paymentProcessor.PaySilently(sum, projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier), printer, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Like EmergencyCancelPayment but without a view manager; the payment type id still comes
        /// from the payment item's base type.
        /// </summary>
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, [NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] ICashRegister cashRegister, [NotNull] IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                    paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Follows the same pattern as EmergencyCancelPaymentSilently: the processor receives a
        /// printer and a payment data context only.
        /// </summary>
        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, [NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] ICashRegister cashRegister, [NotNull] IExternalPaymentItem paymentItem, Action<string> changeProgressBarMessage)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                    paymentProcessor.ReturnPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Needs neither printer nor cashier; only the data context is built, and the plugin's
        /// answer is returned after it is disposed.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, [NotNull] IExternalPaymentItem paymentItem)
        {
            // ReSharper disable AccessToDisposedClosure
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                return WrapExpectedExceptions(
                    () => paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
            }
            // ReSharper restore AccessToDisposedClosure
        }

        /// <summary>
        /// Set once in the constructor and returned as is.
        /// </summary>
        public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

        /// <summary>
        /// Обернуть все исключения, которые модуль оплаты может кинуть в рамках ожидаемого (PaymentActionFailedException, PaymentActionCancelledException)
        /// в свои исключения из касового сервера, которые не являются ExpectedPluginException. Данная обработка нужна для игнорирования исключения и продолжения обработки
        /// при платежах из кассы, т.к. нам надо знать причину ошибки из плагина, тогда как для причин, заданных наследниками ExpectedPluginException, такого не делаем.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            // Any exception other than the two caught types propagates unchanged, so only these
            // two expected outcomes are translated.
            try
            {
                return func();
            }
            catch (PaymentActionCancelledException exception)
            {
                // The new exception is built from the caught one and keeps its KeepInOrder value.
                throw new PaymentProcessorActionCanceledException(exception, exception.KeepInOrder);
            }
            catch (PaymentActionFailedException exception)
            {
                // Failure is mapped the same way, to the cash-server failed exception, again
                // carrying KeepInOrder.
                throw new PaymentProcessorActionFailedException(exception, exception.KeepInOrder);
            }
        }

        /// <summary>
        /// Mirrors OnPaymentAdded: the same four helpers, the order and item projected together,
        /// and exceptions translated by the same wrapper.
        /// </summary>
        public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                Projector projector = new Projector();
                WrapExpectedExceptions(() => paymentProcessor.OnPaymentDeleting(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
            }
        }

        /// <summary>
        /// Adapts a void action to the generic overload by returning Unit.Default, so a single
        /// implementation does the exception translation for both void and value-returning calls.
        /// </summary>
        private static void WrapExpectedExceptions(Action action)
        {
            WrapExpectedExceptions(() =>
            {
                action();
                return Unit.Default;
            });
        }
    }
}
