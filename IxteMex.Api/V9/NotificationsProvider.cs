/*
 * Relays cash-server events to plugin handlers and gathers what the handlers send back. Plugins
 * register through the Subscribe… methods, each of which stores a handler in its own per-event
 * collection and returns a disposable that removes it again. The On… methods pass each event
 * through one of the CallHandlers overloads. These call every stored handler in turn, log around
 * each call, collect the results or cancellation messages, and drop any handler that throws. Each
 * Has… property reports whether its event's collection is non-empty. The card-scanning,
 * order-bill-with-id and delivery-send members take no subscriptions here, so they always report
 * no handlers.
 */
extern alias IxteMexApiV9;
using AdvancedRpcLib;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Remoting.Messaging;
using System.Xml.Linq;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Always false; OnCardScanning below does nothing, so no plugin is ever told of a card
        /// scan starting.
        /// </summary>
        public bool HasCardScanningHandlers
        {
            get { return false; }
        }

        public void OnCardScanning()
        {
        }

        public bool HasCardScanningFailedHandlers
        {
            get { return false; }
        }

        public void OnCardScanningFailed()
        {
        }

        public bool HasCardScannedHandlers
        {
            get { return false; }
        }

        /// <summary>
        /// Always returns false whatever the data or device type, so no plugin ever handles a
        /// scanned card through this provider.
        /// </summary>
        public bool OnCardScanned(string data, ReaderDeviceType deviceType)
        {
            return false;
        }

        public bool HasBeforeOrderBillWithOrderIdHandlers
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an empty collection, so callers never receive a cancellation message and the
        /// bill goes ahead.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, IUser user,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeDeliverySendHandlers
        {
            get { return false; }
        }

        /// <summary>
        /// Like the bill hook above, always yields no cancellation messages for a delivery.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeliverySend(
            IDeliveryOrderEntity order,
            Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Gives each plugin its own module's custom data, found by module id and the threshold.
        /// Each plugin returns the keys it still uses, and the access dates of those keys are then
        /// updated in one call.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var keysByModule = CallHandlers(beforeCustomDataClearSubscriptions, "BeforeCustomDataClear",
                    s =>
                    {
                        // A null or empty moduleIds means all modules. With moduleIds {3, 5}, a
                        // plugin whose module id is 4 is skipped and adds nothing.
                        if (moduleIds != null && moduleIds.Count > 0 && !moduleIds.Contains(s.Plugin.ModuleId))
                        {
                            return null;
                        }

                        IDictionary<string, string> customData = null;
                        // A failed read is only logged; customData stays null, so that plugin is
                        // skipped instead of the whole clear failing.
                        try
                        {
                            customData = ServiceFactory.Instance.CustomData.GetAll(s.Plugin.ModuleId, threshold);
                        }
                        catch (Exception e)
                        {
                            Log.Error(string.Format("Could not get all custom data for plugin “{0}”, module id {1}.", s.Plugin.Name, s.Plugin.ModuleId), e);
                        }

                        if (customData == null || customData.Count == 0)
                        {
                            return null;
                        }

                        // An exception thrown here is not caught locally. The shared CallHandlers
                        // catch logs it and unsubscribes this plugin.
                        var keys = s.Handler.Invoke(customData);
                        if (keys == null || keys.Count == 0)
                        {
                            return null;
                        }

                        // The null results returned above are dropped by the Where below.
                        // ToDictionary then needs each module id to appear only once among the
                        // kept results.
                        return new { moduleId = s.Plugin.ModuleId, keys };
                    })
                .Where(a => a != null)
                .ToDictionary(a => a.moduleId, a => a.keys);

            // Skips the storage call when no plugin reported any key.
            if (keysByModule.Count > 0)
            {
                ServiceFactory.Instance.CustomData.UpdateAccessDate(keysByModule);
            }
        }

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(Guid orderId,
            Action<string> changeProgressBarMessage)
        {
            // Both e-invoice calls need both of these checks to hold. Otherwise this one returns a
            // single failed result with no number and no message instead of an empty list.
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                Log.Info($@"Cannot retrieve EInvoice number for orderId: {orderId} in OnGetEInvoiceNumber. Incorrect handlers.");
                return new List<GetEInvoiceNumberResult> { new GetEInvoiceNumberResult(null, false, null) };
            }
            // The view manager is null when no progress callback is given, and handlers then
            // receive a null IViewManager. A using block with a null resource simply skips
            // Dispose.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Null results are filtered out. For example, if two handlers answer and one
                // returns null, the list holds one GetEInvoiceNumberResult.
                return CallHandlers(getEInvoiceNumberSubscriptions, "GetEInvoiceNumber",
                    subscription => subscription.Handler.Invoke(ValueTuple.Create(orderId, (IViewManager)viewManager)),
                    result => result != null)
                        .Select(x => new GetEInvoiceNumberResult(x.EInvoiceNumber, x.Succeeded, x.Message))
                        .ToList();
            }
        }

        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                return false;
            }
            // There is no stop condition, so every handler is called. The result is true if at
            // least one handler returned true, and false when none are subscribed.
            return CallHandlers(confirmEInvoiceNumberProcessedSubscriptions, "ConfirmEInvoiceNumberProcessed",
                s => s.Handler.Invoke(ValueTuple.Create(orderId, isEInvoiceNumberSuccessfullyProcessed))).
                Any(x => x);
        }

        /// <summary>
        /// Wraps an Action as a function returning Unit.Default so the generic overload can be
        /// reused. The collected Unit values are discarded.
        /// </summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Action<Subscription<THandler>> invoke)
            where THandler : class
        {
            CallHandlers(subscriptions,
                eventName,
                subscription =>
                {
                    invoke(subscription);
                    return Unit.Default;
                });
        }

        /// <summary>
        /// Runs order handlers that may veto the operation and returns the cancellation messages
        /// they produced. An empty result means no handler cancelled.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            IBaseOrderEntity baseOrder,
            Action<Subscription<THandler>, IOrder> invoke,
            Projector projector = null)
            where THandler : class
        {
            // Returning early avoids projecting the order when nobody listens.
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            // The order is projected once and the same IOrder is handed to every handler. A
            // default Projector is used when the caller supplies none.
            var order = (projector ?? new Projector()).CreateFrom(baseOrder);

            return CallHandlers(subscriptions,
                eventName,
                subscription =>
                {
                    // A handler cancels by throwing OperationCanceledException. It is caught here,
                    // so the plugin stays subscribed; any other exception reaches the generic
                    // catch and the plugin is removed.
                    try
                    {
                        invoke(subscription, order);
                        return null;
                    }
                    catch (OperationCanceledException e)
                    {
                        Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, e.Message);
                        return e.Message;
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Calls each subscription in turn, keeps the results that pass filter, and stops early
        /// once stopCondition holds. Results come back in the collection's enumeration order.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Func<Subscription<THandler>, TResult> invoke,
            Func<TResult, bool> filter = null,
            Func<TResult, bool> stopCondition = null)
            where THandler : class
        {
            if (subscriptions == null)
            {
                throw new ArgumentNullException("subscriptions");
            }
            if (eventName == null)
            {
                throw new ArgumentNullException("eventName");
            }
            if (invoke == null)
            {
                throw new ArgumentNullException("invoke");
            }

            var results = new List<TResult>();

            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat(@"Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    var result = invoke(subscription);
                    Log.DebugFormat(@"End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

                    // A null filter keeps every result. The stop check comes after the add, so a
                    // stopping result that passes the filter is still returned.
                    if (filter == null || filter(result))
                    {
                        results.Add(result);
                    }

                    if (stopCondition != null && stopCondition(result))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}",
                        subscription.Plugin.Name, eventName, e);

                    subscriptions.Remove(subscription);
                }
            }

            return results;
        }

        /// <summary>
        /// Same cancellation scheme as the order overload, but handlers receive only the order id,
        /// so no projection is needed.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            Action<Subscription<THandler>, Guid> invoke)
            where THandler : class
        {
            if (!subscriptions.Any())
            {
                return Array.Empty<string>();
            }
            return CallHandlers(subscriptions, eventName, subscription =>
                {
                    try
                    {
                        invoke(subscription, orderId);
                        return null;
                    }
                    catch (OperationCanceledException e)
                    {
                        Log.DebugFormat($"Plugin “{subscription.Plugin.Name}” has cancelled {eventName}: {e.Message}");
                        return e.Message;
                    }
                },
                x => !string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// Adds the handler to the given collection and ties its removal to both the plugin host
        /// and the returned disposable.
        /// </summary>
        private static IDisposable Subscribe<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers,
            THandler handler,
            IPluginHost plugin,
            string notificationName)
            where THandler : class
        {
            // Only the handler is null-checked; plugin is used below for its name and resources.
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            var subscription = new Subscription<THandler>(handler, plugin);
            handlers.Add(subscription);

            // The Rx Disposable.Create runs its action only on the first Dispose. The subscription
            // is therefore removed, and the unsubscription logged, once, even if both the plugin
            // host and the caller dispose it.
            var unsubscription = Disposable.Create(() =>
            {
                handlers.Remove(subscription);
                Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + notificationName + "”");
            });
            // Registering the unsubscription as a plugin resource lets it be released together
            // with the plugin's other resources, not only when the caller disposes the returned
            // object.
            plugin.AddResource(unsubscription);

            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + notificationName + "”");
            // The wrapper hands the caller a disposable for the same unsubscription as the plugin
            // resource above.
            return new RemotableDisposable(unsubscription);
        }

        /// <summary>
        /// Returns null when there is no progress callback, letting callers skip creating a view
        /// manager.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            if (changeProgressBarMessage != null)
            {
                return new PluginViewManager(changeProgressBarMessage, false);
            }
            return null;
        }

        /// <summary>
        /// Each Subscribe… method below feeds one collection, and the Has… property after it
        /// reports whether that collection holds any subscriptions.
        /// </summary>
        internal IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IViewManager>> handler, IPluginHost plugin)
        {
            return Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");
        }

        /// <summary>
        /// Reads the live count, so it becomes false again once every subscriber has unsubscribed
        /// or been removed after throwing.
        /// </summary>
        public bool HasCafeSessionOpeningHandlers
        {
            get { return cafeSessionOpeningSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IViewManager>> handler, IPluginHost plugin)
        {
            return Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");
        }

        public bool HasCafeSessionClosingHandlers
        {
            get { return cafeSessionClosingSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnNavigatingToPaymentScreen(
            IRemotableAction<ValueTuple<IOrder, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> handler,
            IPluginHost plugin)
        {
            return Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin, "NavigatingToPaymentScreen");
        }

        public bool HasNavigatingToPaymentScreenHandlers
        {
            get { return navigatingToPaymentScreenSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> handler, IPluginHost plugin)
        {
            return Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");
        }

        public bool HasPaymentScreenUpdatedHandlers
        {
            get { return paymentScreenUpdatedSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnBeforeServiceCheque(
            IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");
        }

        public bool HasBeforeServiceChequeHandlers
        {
            get { return beforeServiceChequeSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> handler, IPluginHost plugin)
        {
            return Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");
        }

        public bool HasServiceChequePrintedHandlers
        {
            get { return serviceChequePrintedSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnBeforeOrderBill(
            IRemotableAction<ValueTuple<IOrder, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IOperationService, IViewManager>> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");
        }

        public bool HasBeforeOrderBillHandlers
        {
            get { return beforeOrderBillSubscriptions.Count > 0; }
        }

        /// <summary>
        /// Unlike the action events above, handlers of the three printing events return cheque
        /// extensions for the given order id or document.
        /// </summary>
        internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");
        }

        public bool HasBillChequePrintingHandlers
        {
            get { return billChequePrintingSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler, IPluginHost plugin)
        {
            return Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");
        }

        public bool HasCashChequePrintingHandlers
        {
            get { return cashChequePrintingSubscriptions.Count > 0; }
        }

        internal IDisposable SubscribeOnDocumentInvoicePrinting(
            IRemotableFunc<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> handler,
            IPluginHost plugin)
        {
            return Subscribe(documentInvoicePrintingSubscriptions, handler, plugin, "DocumentInvoicePrinting");
        }

        public bool HasDocumentInvoicePrintingHandlers
        {
            get { return documentInvoicePrintingSubscriptions.Count > 0; }
        }

        /// <summary>
        /// The final event registration; its Has… property follows the same count rule as the
        /// others.
        /// </summary>
        internal IDisposable SubscribeOnOrderStorned(
            IRemotableAction<ValueTuple<IOrder, Guid, IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");
        }

        public bool HasOrderStornedHandlers
        {
            get { return orderStornedSubscriptions.Count > 0; }
        }
    }
}
