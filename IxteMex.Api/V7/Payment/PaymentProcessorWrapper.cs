/*
 * Adapts the cash server's external payment processor calls to a plugin's IPaymentProcessor. Each
 * method wraps the server objects it receives in short-lived adapters and passes them, with
 * entities projected through Projector, to the plugin. The adapters are PluginPrinter for the cash
 * register, PluginViewManager for the progress callback and PluginPaymentDataContext for the
 * payment item. Pay, OnPaymentAdded and OnPreliminaryPaymentEditing also get an
 * OperationServiceInternal built over the plugin host, extension point and lock token. Every
 * forwarded call runs inside WrapExpectedExceptions, which turns the plugin's cancel and failure
 * exceptions into the server's own types. Adapters are disposed in reverse order when the call
 * returns or throws.
 */
extern alias IxteMexApiV7;
using System;
using JetBrains.Annotations;
using System.Reactive;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.Ipc;
using IxteMex.Api.V7.Data;

namespace IxteMex.Api.V7.Payment
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Implements the server's IPaymentProcessorWrapper by delegating to a single plugin processor.
    /// It keeps no per-call state, only the processor, the host and a flag fixed at construction.
    /// </summary>
    internal sealed class PaymentProcessorWrapper: IxteMex.Api.Payment.IPaymentProcessorWrapper
    {
        /// <summary>
        /// The plugin processor that the forwarding methods call; it is never null after
        /// construction.
        /// </summary>
        private readonly IPaymentProcessor _paymentProcessor;
        /// <summary>
        /// The plugin host, used only to build OperationServiceInternal in Pay, OnPaymentAdded and
        /// OnPreliminaryPaymentEditing.
        /// </summary>
        private readonly IPluginHost _plugin;

        /// <summary>
        /// A null processor or host is rejected with ArgumentNullException. The flag is stored as
        /// given and exposed by CanProcessPaymentReturnWithoutOrder.
        /// </summary>
        public PaymentProcessorWrapper([NotNull] IPaymentProcessor paymentProcessor, [NotNull] IPluginHost plugin, bool canProcessPaymentReturnWithoutOrder)
        {
            if (paymentProcessor == null) throw new ArgumentNullException(nameof(paymentProcessor));
            if (plugin == null) throw new ArgumentNullException(nameof(plugin));

            _paymentProcessor = paymentProcessor;
            _plugin = plugin;
            CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
        }

        #region Implementation of IExternalPaymentProcessor

        /// <summary>
        /// Asks the plugin to collect payment data. From paymentItem it passes only the payment
        /// type id taken from BaseType, not a projected item, along with the projected cashier and
        /// the three adapters.
        /// </summary>
        public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
            IExternalPaymentItem paymentItem)
        {
            // These adapters exist only for this call: they are disposed once the plugin call
            // returns or throws.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Projector().CreateFrom(cashier),
                        printer, viewManager, paymentContext);
                });
        }

        /// <summary>
        /// Forwards a refund to the plugin with the payment type id, the transaction id and the
        /// projected point of sale and cashier. No OperationServiceInternal is created here, so
        /// _plugin plays no part.
        /// </summary>
        public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId,
                        projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext);
                });
            }
        }

        /// <summary>
        /// Has the same shape as ReturnPayment but forwards to the plugin's EmergencyCancelPayment.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId,
                        projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext);
                });
            }
        }
        
        /// <param name="transactionId">Идентификатор коллекции, который был получен при оплате (если это не возврат и не отмена) и сохранен в платеже.</param>
        public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem,
            ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            // Pay is the fullest path. Besides the printer, view manager and payment context, it
            // builds an OperationServiceInternal from the host, extensionPoint and token.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(_plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();

                WrapExpectedExceptions(() =>
                {
                    // paymentItem is projected with the order as a second argument, while the
                    // order itself is also projected and passed separately.
                    _paymentProcessor.Pay(sum, projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext);
                });

            }
        }

        /// <summary>
        /// Notifies the plugin that a payment item was added. It uses the same adapter set as Pay
        /// but passes no sum, transaction id or point of sale.
        /// </summary>
        public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(_plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();

                WrapExpectedExceptions(() =>
                    {
                        _paymentProcessor.OnPaymentAdded(
                            projector.CreateFrom(order),
                            projector.CreateFrom(paymentItem, order),
                            projector.CreateFrom(cashier),
                            operationService,
                            printer,
                            viewManager,
                            paymentContext);
                    });
            }
        }

        /// <summary>
        /// Uses the generic WrapExpectedExceptions, so the plugin's true or false reaches the
        /// caller unchanged. A mapped exception replaces any result.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(_plugin, extensionPoint, token))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();

                return WrapExpectedExceptions(() =>
                    _paymentProcessor.OnPreliminaryPaymentEditing(
                        projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order),
                        projector.CreateFrom(cashier),
                        operationService,
                        printer,
                        viewManager,
                        paymentContext));
            }
        }
        
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
        {
            // The out value is set before anything can throw and is never assigned again, so a
            // normal return always yields null bank transaction details.
            bankTransactionDetails = null;
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // No payment item is given here, so no PluginPaymentDataContext is built and the
                // plugin receives paymentTypeId directly.
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.ReturnPaymentWithoutOrder(sum, orderId, paymentTypeId,
                        projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager);
                });
            }
        }
        
        /// <param name="transactionId">Идентификатор коллекции, который был получен при оплате (если это не возврат и не отмена) и сохранен в платеже.</param>
        public void PaySilently(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            IExternalPaymentItem paymentItem)
        {
            // The silent variants receive no progress callback, so no PluginViewManager is
            // created. Apart from the projected data, the plugin gets only the printer and the
            // payment context.
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.PaySilently(sum, projector.CreateFrom(order),
                        projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale),
                        projector.CreateFrom(cashier), printer, paymentContext);
                });
            }
        }

        /// <summary>
        /// The silent counterpart of EmergencyCancelPayment: it takes the same arguments except the
        /// progress callback, so no view manager is built.
        /// </summary>
        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
            {
                var projector = new Projector();
                WrapExpectedExceptions(() =>
                {
                    _paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId,
                        projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext);
                });
            }
        }

        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem, Action<string> changeProgressBarMessage)
        {
            // Calls ReturnPayment with paymentItem and changeProgressBarMessage in swapped
            // positions. The plugin's ReturnPayment therefore runs, with a view manager over the
            // progress callback.
            ReturnPayment(sum, orderId, transactionId, pointOfSale, cashier, cashRegister, changeProgressBarMessage, paymentItem);
        }

        public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
        {
            // Only a payment context is built. The using statement covers the return, so the
            // context is disposed after the plugin's answer has been obtained.
            using (var paymentContext = new PluginPaymentDataContext(paymentItem))
                return WrapExpectedExceptions(() => _paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
        }

        /// <summary>
        /// Fixed by the constructor argument, since the property has no setter.
        /// </summary>
        public bool CanProcessPaymentReturnWithoutOrder { get; }
        /// <summary>
        /// Always reports NotFiscal, whatever the plugin does.
        /// </summary>
        public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup => ExternalFiscalPaymentTypeGroup.NotFiscal;

        #endregion

        /// <summary>
        /// Maps plugin exceptions to the server's exception types, with the original kept as the
        /// inner exception.
        /// </summary>
        private static T WrapExpectedExceptions<T>([NotNull] Func<T> func)
        {
            // Only the two plugin exception types below are translated. Any other exception leaves
            // this method unchanged.
            try
            {
                return func.Invoke();
            }
            catch (PaymentActionCancelledException exc)
            {
                throw new PaymentProcessorActionCanceledException(exc);
            }
            catch (PaymentActionFailedException exc)
            {
                throw new PaymentProcessorActionFailedException(exc);
            }
        }

        /// <summary>
        /// Has an empty body: no adapters are created and the plugin is not called, so deleting a
        /// payment never reaches the plugin through this wrapper.
        /// </summary>
        public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister,
           Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
        }

        /// <summary>
        /// Lets void calls share the exception mapping. The action runs inside a Func that returns
        /// Unit.Default, a placeholder value from System.Reactive that is then discarded.
        /// </summary>
        private static void WrapExpectedExceptions([NotNull] Action action)
        {
            WrapExpectedExceptions(() =>
            {
                action.Invoke();
                return Unit.Default;
            });
        }
    }
}
