/*
 * Dispatches order, payment, delivery, custom-data and e-invoice events to plugin subscriptions
 * and turns the plugins' reactions into results for the caller. Most public On methods first check
 * a handler-presence flag, project internal entities into API objects with a Projector, and hold a
 * view manager for as long as the handlers run. Each then passes a per-subscription lambda to a
 * CallHandlers overload. These overloads turn an OperationCanceledException from a plugin into a
 * cancellation message and funnel into one generic loop. That loop calls the subscriptions in
 * order, filters their results and removes any subscription whose handler throws another
 * exception.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Runtime.InteropServices;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Plugins;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using log4net;
using Brarovo.CashServer.Services.Data.LockInfo;
using Orders = IxteMexApiV10::IxteMex.Api.Data.Orders;
using Organization = IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Returns true when at least one handler cancels with a non-empty message. The order is
        /// projected once, and that same API object is passed to every handler.
        /// </summary>
        public bool OnBeforeOrganizationDetailsEditedHasErrors(
            IBaseOrderEntity baseOrder,
            Action<string> changeProgressBarMessage
            )
        {
            // Returns before any projector or view manager is created when nobody is subscribed.
            if (!HasBeforeOrganizationDetailsEditedHandlers)
                return false;

            var projector = new Projector();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // A handler that throws anything other than OperationCanceledException is logged
                // and unsubscribed by the core loop, and it does not count as an error here.
                return CallHandlers(
                    beforeOrganizationDetailsEditedSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.BeforeOrganizationDetailsEdited),
                    baseOrder,
                    (s, order) => s.Handler.Invoke((order, viewManager)),
                    projector)
                    .Any(); // any error
            }
        }

        /// <summary>
        /// Returns the cancellation messages of handlers that refused the payment; an empty
        /// collection means no handler cancelled.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforePaymentAdded(
            IPaymentItem paymentItem,
            IBaseOrder order,
            Action<string> changeProgressBarMessage)
        {
            if (!HasBeforePaymentAddedHandlers)
                return Array.Empty<string>();

            var projector = new Projector();

            // Only order entities and order builders are accepted; a builder is converted to a
            // base order first, and any other type raises NotSupportedException.
            var baseOrderEntity = order as IBaseOrderEntity
                                  ?? (order as IBaseOrderBuilder)?.ToBaseOrder()
                                  ?? throw new NotSupportedException(
                                      $"Order of type {order.GetType()} is not supported.");

            // One projector instance creates the payment item here and, inside CallHandlers, the
            // order as well.
            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrderEntity);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforePaymentAddedSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.BeforePaymentAdded),
                    baseOrderEntity,
                    (s, o) => s.Handler.Invoke((apiPaymentItem, o, viewManager)),
                    projector);
            }
        }

        /// <summary>
        /// Returns true if any handler cancelled. Each handler gets its own OperationService bound
        /// to its plugin, ExtensionPoints.BeforeProceedOrderPayment and the lock token, and the
        /// order is read again before every handler.
        /// </summary>
        public bool OnBeforeProceedOrderPaymentHasErrors(
            Guid baseOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage
            )
        {
            if (!HasBeforeProceedOrderPaymentHandlers)
                return false;

            var projector = new Projector();

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The projector passed here is reused for the per-subscription projection instead
                // of a new one each time.
                return CallHandlers(
                    beforeProceedOrderPaymentSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.BeforeProceedOrderPayment),
                    ExtensionPoints.BeforeProceedOrderPayment,
                    baseOrderId,
                    token,
                    (s, order, os) => s.Handler.Invoke((order, viewManager, os)),
                    projector)
                    .Any(); // any error
            }
        }

        /// <summary>
        /// Only the order id goes through CallHandlers; the item ids with amounts and the removal
        /// type are captured and handed unchanged to every handler.
        /// </summary>
        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId,
            IReadOnlyCollection<ValueTuple<Guid, decimal>> returnOrderItemIdsWithAmounts,
            Guid removalTypeId)
        {
            if (!HasPartialOrderItemsRemovalTypeSelectedHandlers)
                return Array.Empty<string>();
            // This check runs only after the handler check, so a null list is accepted without
            // error when nobody is subscribed.
            if (returnOrderItemIdsWithAmounts == null)
                throw new ArgumentNullException("returnOrderItemIdsWithAmounts");

            return CallHandlers(
                partialOrderItemsRemovalTypeSelectedSubscriptions,
                nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.PartialOrderItemsRemovalTypeSelected),
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, returnOrderItemIdsWithAmounts, removalTypeId)));
        }

        /// <summary>
        /// Handlers receive only the two ids; the result holds the non-empty cancellation messages.
        /// </summary>
        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            if (!HasRemovalTypeSelectedHandlers)
                return Array.Empty<string>();

            return CallHandlers(
                removalTypeSelectedSubscriptions,
                nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.RemovalTypeSelected),
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, removalTypeId)));
        }

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            // The null check comes before the handler check, so a null order is rejected even with
            // no subscribers.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (!HasBeforeDeliverySendHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // The delivery order is projected once without customer data (an empty Maybe), and all
            // handlers share the result.
            var apiOrder = projector.CreateFrom(order, default(Maybe<ICustomerEntity>));

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeDeliverySendSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.BeforeDeliverySend),
                    subscription =>
                    {
                        // Cancellation is caught here, so the plugin stays subscribed; any other
                        // exception reaches the core loop, which removes the subscription.
                        try
                        {
                            subscription.Handler.Invoke((apiOrder, viewManager));
                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            Log.DebugFormat("Plugin \"{0}\" has cancelled BeforeDeliverySend: {1}", subscription.Plugin.Name, ex.Message);
                            return ex.Message;
                        }
                    },
                    cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
            }
        }

        /// <summary>
        /// There is no handler-presence check, so a view manager is obtained even with no
        /// subscriptions; the loop then returns an empty collection.
        /// </summary>
        public IReadOnlyCollection<string> OnChildOrderCreated(
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Per subscription, the parent and child orders are read again and a fresh
                // OperationService is bound to ExtensionPoints.ChildOrderCreated and the lock
                // token.
                return CallHandlers(
                    childOrderCreatedSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.ChildOrderCreated),
                    ExtensionPoints.ChildOrderCreated,
                    parentOrderId,
                    childOrderId,
                    token,
                    (s, apiParentOrder, apiChildOrder, operationService) =>
                        s.Handler.Invoke((apiParentOrder, apiChildOrder, operationService, viewManager)),
                    new Projector());
            }
        }

        /// <summary>
        /// For each plugin that takes part, its custom data from GetAll(moduleId, threshold) is
        /// offered to its handler. The keys returned are grouped by module and passed to
        /// UpdateAccessDate in a single call.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var keysToRemove = CallHandlers(
                beforeCustomDataClearSubscriptions,
                nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.BeforeCustomDataClear),
                s =>
                {
                    // A null or empty moduleIds lets every plugin take part; otherwise plugins of
                    // other modules yield null, which the filter below drops.
                    if ((moduleIds != null) && (moduleIds.Count > 0) && !moduleIds.Contains(s.Plugin.ModuleId))
                        return null; // this handler is not subscribed for current module

                    IDictionary<string, string> value = null;

                    // A failure to read the data is logged and treated like no data, so the
                    // remaining plugins are still processed.
                    try
                    {
                        value = ServiceFactory.Instance.CustomData.GetAll(s.Plugin.ModuleId, threshold);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Could not get all custom data for plugin “{s.Plugin.Name}”, module id {s.Plugin.ModuleId}.", ex);
                    }

                    if ((value == null) || (value.Count == 0))
                        return null; // we do the check, maybe it can be thrown inside the ServiceFactory

                    // The handler receives the whole dictionary and returns the keys to pass on;
                    // null or empty answers are dropped.
                    var keys = s.Handler.Invoke(value);

                    if ((keys == null) || (keys.Count == 0))
                        return null;

                    // Pairs the module with its keys; for example, module 7 returning "a" and "b"
                    // ends up as the entry 7 → {"a", "b"}.
                    return new
                    {
                        moduleId = s.Plugin.ModuleId,
                        keys,
                    };
                },
                a => a != null)
                .ToDictionary(a => a.moduleId, a => a.keys);

            // UpdateAccessDate is called only when at least one plugin returned keys.
            if (keysToRemove.Count > 0)
                ServiceFactory.Instance.CustomData.UpdateAccessDate(keysToRemove);
        }

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(
            Guid orderId, 
            Action<string> changeProgressBarMessage)
        {
            // Both handler counts must be exactly one. Otherwise no plugin is called, and a single
            // result with a null number, Succeeded false and a null message is returned.
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                Log.Info($"Cannot retrieve EInvoice number for orderId: {orderId} in OnGetEInvoiceNumber. Incorrect handlers.");
                
                return new []
                {
                    new GetEInvoiceNumberResult(null, false, null)
                };
            }

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Null handler results are dropped, so the list is empty if the handler returns
                // null or throws; a throwing handler is also unsubscribed.
                return CallHandlers(
                        getEInvoiceNumberSubscriptions,
                        nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.GetEInvoiceNumber),
                        subscription => subscription.Handler.Invoke((orderId, viewManager)),
                        result => result != null)
                    .Select(x => new GetEInvoiceNumberResult(x.EInvoiceNumber, x.Succeeded, x.Message))
                    .ToList();
            }
        }

        /// <summary>
        /// Returns true when any handler reports true. It returns false without calling a handler
        /// when either exactly-one check fails.
        /// </summary>
        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                return false;
            }
            
            // No filter is given, so the bool of every handler that completed is kept; a throwing
            // handler adds nothing.
            return CallHandlers(
                    confirmEInvoiceNumberProcessedSubscriptions,
                    nameof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService.ConfirmEInvoiceNumberProcessed),
                    s => s.Handler.Invoke((orderId, isEInvoiceNumberSuccessfullyProcessed)))
                .Any(x => x);
        }

        /// <summary>
        /// Returns true when no handler cancelled, including when there are no subscriptions. A
        /// handler that throws another exception is unsubscribed and does not make the result
        /// false.
        /// </summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, Orders.IOrder, Organization.IPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            if (subscriptions.Count == 0)
                return true;

            return CallHandlers(
                    subscriptions,
                    eventName,
                    subscription =>
                    {
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                        {
                            // The order is read again for each subscription, so
                            // every plugin sees the state as it is after earlier handlers ran.
                            var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
                            // A new projector per subscription projects both the freshly read
                            // order and the point of sale.
                            var projector = new Projector();
                            var apiOrder = projector.CreateFrom(order);
                            var apiPointOfSale = projector.CreateFrom(pointOfSale);

                            try
                            {
                                invoke(subscription, apiOrder, apiPointOfSale, operationService);

                                return true;
                            }
                            catch (OperationCanceledException ex)
                            {
                                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);

                                // A cancellation only yields false; the remaining handlers still
                                // run.
                                return false;
                            }
                        }
                    })
                .All(result => result);
        }

        /// <summary>
        /// Returns the non-empty cancellation messages. A supplied projector is reused for every
        /// subscription; otherwise each subscription gets a new one.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, Orders.IOrder, IOperationService> invoke,
            Projector projector = null)

            where THandler : class
        {
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    // The OperationService is disposed right after the handler, whether it
                    // completed or cancelled.
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        // The order is read again for each subscription rather than once before
                        // the loop.
                        var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
                        var apiOrder = (projector ?? new Projector()).CreateFrom(order);

                        try
                        {
                            invoke(subscription, apiOrder, operationService);

                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);

                            return ex.Message;
                        }
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Has no empty-collection shortcut; with no subscriptions the core loop simply returns an
        /// empty list.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, Orders.IOrder, Orders.IOrder, IOperationService> invoke,
            Projector projector = null)
            where THandler : class
        {
            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        var parentOrder = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(parentOrderId);

                        // The child order may not be readable yet; handlers still run, with a null child order.
                        var childOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(childOrderId);
                        
                        // Parent and child are projected through the same projector instance
                        // within a subscription.
                        var apiProjector = projector ?? new Projector();
                        
                        var apiParentOrder = apiProjector.CreateFrom(parentOrder);
                        var apiChildOrder = childOrder != null ? apiProjector.CreateFrom(childOrder) : null;

                        try
                        {
                            invoke(subscription, apiParentOrder, apiChildOrder, operationService);

                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            Log.DebugFormat("Plugin \"{0}\" has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);

                            return ex.Message;
                        }
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Wraps the action so that it returns Unit.Default, which lets the generic loop be reused;
        /// the collected Unit values are discarded.
        /// </summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Action<Subscription<THandler>> invoke)
            where THandler : class
        {
            CallHandlers(subscriptions, eventName, subscription =>
            {
                invoke(subscription);

                return Unit.Default;
            });
        }

        /// <summary>
        /// Returns the non-empty cancellation messages of handlers given one projected order.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            IBaseOrderEntity baseOrder,
            Action<Subscription<THandler>, Orders.IOrder> invoke,
            Projector projector = null)
            where THandler : class
        {
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            // Projection happens once before the loop, so every handler receives the same API
            // order instance.
            var order = (projector ?? new Projector()).CreateFrom(baseOrder);

            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    try
                    {
                        invoke(subscription, order);

                        return null;
                    }
                    catch (OperationCanceledException ex)
                    {
                        Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);

                        return ex.Message;
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Core dispatch loop. It calls each subscription in turn, keeps results that pass the
        /// filter, and optionally stops early. Each subscription appears in the logs as a begin/end
        /// pair.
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
                throw new ArgumentNullException(nameof(subscriptions));
            if (eventName == null)
                throw new ArgumentNullException(nameof(eventName));
            if (invoke == null)
                throw new ArgumentNullException(nameof(invoke));

            var result = new List<TResult>();

            // Handlers run one after another on the caller's thread, in the collection's
            // enumeration order.
            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

                    var handlerResult = invoke(subscription);

                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

                    // A null filter keeps every result, including null ones.
                    if ((filter == null) || filter(handlerResult))
                        result.Add(handlerResult);

                    // The stop condition is checked after the result has been added, so the result
                    // that triggers the stop is part of the output.
                    if ((stopCondition != null) && stopCondition(handlerResult))
                        break;
                }
                catch (Exception ex)
                {
                    // Any exception not turned into a result by the wrapping lambda lands here.
                    // The subscription is removed from the shared collection, so later dispatches
                    // of this event skip it, and the loop moves on. For example, with handlers A,
                    // B and C where B throws InvalidOperationException, only A's and C's results
                    // are returned.
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.Plugin.Name, eventName, ex);
                    subscriptions.Remove(subscription);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the non-empty cancellation messages of handlers that receive only the order id.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            Action<Subscription<THandler>, Guid> invoke)
            where THandler : class
        {
            // Uses Any() for the emptiness check instead of Count, as the other overloads do.
            if (!subscriptions.Any())
                return Array.Empty<string>();

            return CallHandlers(subscriptions, eventName, subscription =>
            {
                try
                {
                    invoke(subscription, orderId);

                    return null;
                }
                catch (OperationCanceledException ex)
                {
                    Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);

                    return ex.Message;
                }
            }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }
    }
}
