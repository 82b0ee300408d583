/*
 * Adapts the cash server's payment-processor calls to a plugin's IExternalPaymentProcessor. Most
 * calls forward their arguments as received, except the cashier, which is converted to its API
 * form with CreateFrom. OnPaymentAdded also converts the order and the payment item. It wraps the
 * plugin call in an OperationService built from the plugin name, the licensed operations, the
 * extension point and the lock token. Preliminary editing is always allowed, and returns without
 * an order are reported as unsupported and throw.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.V4.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.V4.Extensions;
using IxteMex.Api.V4.Payment;
using IxteMexApiV4::IxteMex.Api.V4.UI;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.Licensing;
using Entity = IxteMex.Api.Data.Entity;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;

namespace IxteMex.Api.V4.Payment
{
    internal sealed class PaymentProcessorWrapper : IPaymentProcessorWrapper
    {
        private readonly IExternalPaymentProcessor paymentProcessor;
        /// <summary>
        /// Used only to build the OperationService in OnPaymentAdded.
        /// </summary>
        private readonly string pluginName;
        /// <summary>
        /// Passed to the OperationService so the plugin's operations during OnPaymentAdded are
        /// limited to these licensed ones.
        /// </summary>
        private readonly LicensableOperations allowedOperations;

        /// <summary>
        /// Throws ArgumentNullException for a null processor or plugin name.
        /// </summary>
        public PaymentProcessorWrapper(IExternalPaymentProcessor paymentProcessor, string pluginName,
            LicensableOperations allowedOperations)
        {
            if (paymentProcessor == null) throw new ArgumentNullException("paymentProcessor");
            if (pluginName == null) throw new ArgumentNullException("pluginName");

            this.paymentProcessor = paymentProcessor;
            this.pluginName = pluginName;
            this.allowedOperations = allowedOperations;
        }

        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IPluginPrinter printManager, PluginViewManager viewManager, IPluginPaymentDataContext paymentContext, IPluginProgressBar progressBar)
        {
            // Only the cashier is converted; the ids and the printing, view, data-context and
            // progress helpers reach the plugin unchanged.
            paymentProcessor.CollectData(orderId, paymentTypeId,
                cashier.CreateFrom(),
                printManager,
                viewManager,
                paymentContext,
                progressBar);
        }

        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IPluginPrinter printManager,
            PluginViewManager viewManager, IPluginPaymentDataContext paymentContext, IPluginProgressBar progressBar)
        {
            paymentProcessor.ReturnPayment(sum, orderId, paymentTypeId, transactionId,
                cashier.CreateFrom(),
                printManager,
                viewManager,
                paymentContext,
                progressBar);
        }

        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IPluginPrinter printManager, PluginViewManager viewManager,
            IPluginPaymentDataContext paymentContext, IPluginProgressBar progressBar)
        {
            paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentTypeId, transactionId,
                cashier.CreateFrom(),
                printManager,
                viewManager,
                paymentContext,
                progressBar);
        }

        public void Pay(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IPluginPrinter printManager,
            PluginViewManager viewManager, IPluginPaymentDataContext paymentContext, IPluginProgressBar progressBar)
        {
            paymentProcessor.Pay(sum, orderId, paymentTypeId, transactionId,
                cashier.CreateFrom(),
                printManager,
                viewManager,
                paymentContext,
                progressBar);
        }

        public void OnPaymentAdded(IBaseOrderEntity order, IPaymentItem paymentItem, IUser cashier, IPluginPrinter printManager,
            PluginViewManager viewManager, IPluginPaymentDataContext paymentContext,
            IPluginProgressBar progressBar, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            // The service is disposed as soon as the plugin call returns, so the plugin can use it
            // only during OnPaymentAdded.
            using (var operationService = new OperationService(pluginName, allowedOperations, extensionPoint, token))
            {
                // The order is converted once and reused for the payment item's conversion, so
                // both refer to the same API order.
                var orderApi = order.CreateFrom();
                // A new, empty Guid-to-Entity dictionary is passed for this conversion, so it
                // starts with nothing from earlier calls.
                var paymentApiItem = paymentItem.CreateFrom(new Dictionary<Guid, Entity>(), orderApi, order);
                paymentProcessor.OnPaymentAdded(orderApi, paymentApiItem, cashier.CreateFrom(), operationService, printManager, viewManager, paymentContext, progressBar);
            }
        }

        public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IPaymentItem paymentItem, IUser cashier,
            IPluginPrinter printManager, PluginViewManager viewManager, IPluginPaymentDataContext paymentContext,
            IPluginProgressBar progressBar, ExtensionPoints extensionPoint, ILockedObjectsToken token)
        {
            // Answers true without consulting the plugin, so this wrapper never blocks preliminary
            // editing.
            return true;
        }

        public void ReturnPaymentWithoutOrder(decimal sum, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IPluginPrinter printManager, PluginViewManager viewManager, IPluginProgressBar progressBar)
        {
            // Matches CanProcessPaymentReturnWithoutOrder, which reports false.
            throw new NotSupportedException("Not supported action");
        }

        public bool CanProcessPaymentReturnWithoutOrder
        {
            get { return false; }
        }
    }
}
