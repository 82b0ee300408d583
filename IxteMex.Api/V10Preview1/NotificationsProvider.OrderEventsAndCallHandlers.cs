/*
 * Raises order-related notifications to plug-ins. Each public On* method usually checks first that
 * the event has subscribers, then projects the cash server's order data into the V10 preview API
 * model with Data.Projector. Many of them also open a view manager (possibly null) that receives
 * progress messages, and then run the handlers through a chain of CallHandlers overloads. A
 * handler vetoes an operation by throwing OperationCanceledException, and the wrappers turn that
 * into its message, which callers get back as a collection or as a bool. Every overload ends in
 * the generic CallHandlers, which calls subscriptions in order, filters results, may stop early,
 * and drops any subscription whose handler throws anything else.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using Action = System.Action;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using System.Reactive;

// ReSharper disable CommentTypo
// ReSharper disable StringLiteralTypo

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Returns true when at least one handler cancelled with a non-empty message. A
        /// cancellation with an empty message is filtered out by the base-order overload, so it
        /// does not count as an error.
        /// </summary>
        public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforeOrganizationDetailsEditedHandlers)
            {
                return false;
            }

            // The same projector projects the order once, and every handler is handed that single
            // projected instance.
            var projector = new Data.Projector();

            // The view manager may be null when GetViewManagerOrNull yields none, and handlers
            // then receive null. The using block disposes it once all handlers have run.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var cancellationMessages = CallHandlers(beforeOrganizationDetailsEditedSubscriptions, nameof(INotificationService.BeforeOrganizationDetailsEdited), baseOrder, (s, order) =>
                {
                    s.Handler.Invoke((order, viewManager));
                }, projector);

                return cancellationMessages.Any();
            }
        }

        /// <summary>
        /// Accepts either a saved order entity or an order builder. A builder is turned into an
        /// entity with ToBaseOrder, and any other order type throws NotSupportedException before
        /// any handler runs.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforePaymentAdded(Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforePaymentAddedHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Data.Projector();

            var baseOrderEntity = order is IBaseOrderEntity baseOrderEntity1
                ? baseOrderEntity1
                : (order is IBaseOrderBuilder baseOrderBuilder
                    ? baseOrderBuilder.ToBaseOrder()
                    : throw new NotSupportedException($"Order of type {order.GetType()} is not supported."));

            // The payment item is projected once against the resolved order and shared by all
            // handlers, with the same projector as the order.
            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrderEntity);
            // The view manager is disposed in the finally block below, so it is released even if
            // CallHandlers throws.
            var viewManager = GetViewManagerOrNull(changeProgressBarMessage);

            try
            {
                var cancellationMessages = CallHandlers(
                    beforePaymentAddedSubscriptions,
                    nameof(INotificationService.BeforePaymentAdded),
                    baseOrderEntity,
                    (s, apiOrder) => s.Handler.Invoke((apiPaymentItem, apiOrder, viewManager)),
                    projector);
                return cancellationMessages;
            }
            finally
            {
                viewManager?.Dispose();
            }
        }

        /// <summary>
        /// This takes the order id rather than an entity, because the extension-point overload
        /// reads the order again for each handler under the caller's lock token. It returns true if
        /// any handler cancelled with a non-empty message.
        /// </summary>
        public bool OnBeforeProceedOrderPaymentHasErrors(Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforeProceedOrderPaymentHandlers)
            {
                return false;
            }

            var projector = new Data.Projector();

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var cancellationMessages = CallHandlers(
                    beforeProceedOrderPaymentSubscriptions,
                    nameof(INotificationService.BeforeProceedOrderPayment),
                    ExtensionPoints.BeforeProceedOrderPayment,
                    baseOrderId,
                    token, (s, order, os) =>
                    {
                        // os is the per-handler OperationService created by the overload for this
                        // plug-in and ExtensionPoints.BeforeProceedOrderPayment.
                        s.Handler.Invoke((order, viewManager, os));
                    },
                    projector);
                return cancellationMessages.Any();
            }
        }

        /// <summary>
        /// Each tuple pairs an order item id with an amount. The handlers receive the ids as given,
        /// without any projection of the order.
        /// </summary>
        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId,
            IReadOnlyCollection<(Guid, decimal)> returnOrderItemIdsWithAmounts,
            Guid removalTypeId)
        {
            if (!HasPartialOrderItemsRemovalTypeSelectedHandlers)
            {
                return Array.Empty<string>();
            }

            // The null check comes after the subscriber check, so a null list is accepted silently
            // when nobody is subscribed.
            if (returnOrderItemIdsWithAmounts == null)
            {
                throw new ArgumentNullException(nameof(returnOrderItemIdsWithAmounts));
            }

            // The Guid overload passes orderId through unchanged and collects non-empty
            // cancellation messages.
            return CallHandlers(
                partialOrderItemsRemovalTypeSelectedSubscriptions,
                nameof(INotificationService.PartialOrderItemsRemovalTypeSelected),
                orderId,
                (s, orderGuid) =>
                {
                    s.Handler.Invoke((orderGuid, returnOrderItemIdsWithAmounts, removalTypeId));
                });
        }

        /// <summary>
        /// This works like the partial form but without item amounts: handlers get only the order
        /// id and the chosen removal type.
        /// </summary>
        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            if (!HasRemovalTypeSelectedHandlers)
            {
                return Array.Empty<string>();
            }

            return CallHandlers(
                removalTypeSelectedSubscriptions,
                nameof(INotificationService.RemovalTypeSelected),
                orderId,
                (s, orderGuid) =>
                {
                    s.Handler.Invoke((orderGuid, removalTypeId));
                });
        }

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            // Unlike the other On* methods, this one validates its argument before the subscriber
            // check, so a null order throws even when there are no handlers.
            if (order == null) throw new ArgumentNullException(nameof(order));

            if (!HasBeforeDeliverySendHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Data.Projector();
            // The delivery order is projected once, with no customer entity supplied, and the
            // result is shared by all handlers.
            var apiOrder = projector.CreateFrom(order, default(Maybe<ICustomerEntity>));

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // This goes straight to the generic overload, which gives the delivery call its
                // own cancellation catch and log text.
                var cancellationMessages = CallHandlers(
                    beforeDeliverySendSubscriptions,
                    nameof(INotificationService.BeforeDeliverySend),
                    subscription =>
                    {
                        try
                        {
                            // Value is null in case no one handler aborted BeforeDeliverySend
                            subscription.Handler.Invoke((apiOrder, viewManager));
                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            Log.DebugFormat("Plugin \"{0}\" has cancelled BeforeDeliverySend: {1}", subscription.Plugin.Name, ex.Message);
                            // Returning the message makes this handler's veto part of the result.
                            // The loop still goes on to the next handler.
                            return ex.Message;
                        }
                    },
                    // clear cancellation messages list, notification about successful completion for all handlers, returned null
                    cancellationMessage => !string.IsNullOrEmpty(cancellationMessage),
                    // we need all cancellation messages from handlers so we do not have break condition on first cancel
                    null);

                return cancellationMessages;
            }
        }

        /// <summary>
        /// There is no subscriber check here. With no subscriptions, the generic loop runs zero
        /// times and an empty collection comes back, but the view manager is still created and
        /// disposed.
        /// </summary>
        public IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var cancellationMessages =
                    CallHandlers(
                        childOrderCreatedSubscriptions,
                        nameof(INotificationService.ChildOrderCreated),
                        ExtensionPoints.ChildOrderCreated,
                        parentOrderId,
                        childOrderId,
                        token,
                        (s, apiParentOrder, apiChildOrder, operationService) =>
                        {
                            // apiChildOrder may be null when the child order cannot yet be read,
                            // as handled in the parent/child overload.
                            s.Handler.Invoke((apiParentOrder, apiChildOrder, operationService, viewManager));
                        },
                        new Data.Projector());

                return cancellationMessages;
            }
        }

        /// <summary>
        /// Lets each plug-in pick, from its module's custom data, the keys whose access date must
        /// be refreshed before the clear runs.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var moduleKeys = CallHandlers(
                beforeCustomDataClearSubscriptions,
                nameof(INotificationService.BeforeCustomDataClear),
                subscription =>
                {
                    // A null or empty moduleIds means every subscribed plug-in takes part.
                    // Otherwise, plug-ins whose module id is not listed are skipped.
                    if (moduleIds != null && moduleIds.Count > 0 && !moduleIds.Contains(subscription.Plugin.ModuleId))
                    {
                        return null;
                    }

                    IDictionary<string, string> moduleState = null;
                    try
                    {
                        // A failure to read the module's data is logged and treated as no data. It
                        // does not reach the generic loop, so the subscription is kept.
                        moduleState = ServiceFactory.Instance.CustomData.GetAll(subscription.Plugin.ModuleId, threshold);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Could not get all custom data for plugin “{subscription.Plugin.Name}”, module id {subscription.Plugin.ModuleId}.", ex);
                    }

                    if (moduleState == null || moduleState.Count == 0)
                    {
                        return null;
                    }

                    // An exception from the plug-in's own handler does reach the generic loop,
                    // which logs it and removes the subscription.
                    var pluginKeys = subscription.Handler.Invoke(moduleState);

                    if (pluginKeys == null || pluginKeys.Count == 0)
                    {
                        return null;
                    }

                    // The anonymous pair ties the returned keys to the module they belong to, so
                    // the results from all plug-ins can be merged into one dictionary.
                    return new { moduleId = subscription.Plugin.ModuleId, keys = pluginKeys };
                });

            // ToDictionary throws ArgumentException if two plug-ins that returned keys share the
            // same module id.
            var modulesState = moduleKeys.Where(t => t != null).ToDictionary(t => t.moduleId, t => t.keys);
            // UpdateAccessDate is called only when at least one plug-in returned keys, and once
            // for all modules together.
            if (modulesState.Count > 0)
            {
                ServiceFactory.Instance.CustomData.UpdateAccessDate(modulesState);
            }
        }

        /// <summary>
        /// The e-invoice number flow needs exactly one GetEInvoiceNumber handler and exactly one
        /// ConfirmEInvoiceNumberProcessed handler. Otherwise, a single failed result with no number
        /// and no message is returned instead of calling anything.
        /// </summary>
        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(Guid orderId, Action<string> changeProgressBarMessage)
        {
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                Log.Info($"Cannot retrieve EInvoice number for orderId: {orderId} in {nameof(OnGetEInvoiceNumber)}. Incorrect handlers.");

                return
                    new List<GetEInvoiceNumberResult>
                    {
                        new GetEInvoiceNumberResult(eInvoiceNumber: null, succeeded: false, message: null)
                    };
            }

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Null handler results are filtered out, and the rest are copied into
                // GetEInvoiceNumberResult. If the single handler throws, it is removed and the
                // list comes back empty.
                return CallHandlers(
                        getEInvoiceNumberSubscriptions,
                        nameof(INotificationService.GetEInvoiceNumber),
                        subscription =>
                        {
                            return subscription.Handler.Invoke((orderId, viewManager));
                        },
                        handlerResult => handlerResult != null)
                    .Select(
                        x =>
                            new GetEInvoiceNumberResult(x.EInvoiceNumber, x.Succeeded, x.Message)).ToList();
            }
        }

        /// <summary>
        /// This uses the same two-handler guard as OnGetEInvoiceNumber. It returns true only when
        /// some handler returned true, and false when the guard fails or the handler threw and was
        /// removed.
        /// </summary>
        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                return false;
            }

            return CallHandlers(
                    confirmEInvoiceNumberProcessedSubscriptions,
                    nameof(INotificationService.ConfirmEInvoiceNumberProcessed),
                    subscription =>
                    {
                        return subscription.Handler.Invoke((orderId, isEInvoiceNumberSuccessfullyProcessed));
                    })
                .Any(x => x);
        }

        #region helpers

        /// <summary>
        /// This is the point-of-sale form and is reduced to a bool. It gives true when there are no
        /// subscribers, and also when all handlers either proceeded or threw a non-cancellation
        /// exception and were removed.
        /// </summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return true;
            }

            // As V10's: each handler gets the order read again (so it sees what the handlers
            // before it did) and an operation service of its own plug-in for this extension point,
            // under the caller's lock token for the call only; false when it cancelled.
            return CallHandlers(
                    subscriptions,
                    eventName,
                    subscription =>
                    {
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                        {
                            var projector = new Data.Projector();
                            var apiOrder = projector.CreateFrom(GetOrder(orderId));
                            var apiPointOfSale = projector.CreateFrom(pointOfSale);
                            // The comparison is with null rather than with the empty string. So
                            // here, a cancellation with an empty message still counts as
                            // cancelled, unlike in the collection-returning overloads.
                            return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, apiPointOfSale, operationService)) == null;
                        }
                    })
                .All(proceed => proceed);
        }

        /// <summary>
        /// Returns the non-empty cancellation messages. It does not stop at the first cancellation,
        /// so every handler runs.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Data.Projector projector = null)
            where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    // The OperationService is created per handler for that handler's plug-in. It
                    // is disposed as soon as the handler returns, so it cannot be kept for later
                    // use.
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        // A supplied projector is shared across handlers, but the order entity is
                        // fetched again for every handler.
                        var apiOrder = (projector ?? new Data.Projector()).CreateFrom(GetOrder(orderId));
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// There is no count check. An empty subscription collection simply yields an empty result
        /// from the generic loop.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid parentOrderId, Guid childOrderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Data.Projector projector = null)
            where THandler : class
        {
            // The child order may not be readable yet; the handler then gets null for it.
            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        var apiProjector = projector ?? new Data.Projector();
                        var apiParentOrder = apiProjector.CreateFrom(GetOrder(parentOrderId));
                        // TryGet is used for the child only, while the parent goes through
                        // GetOrder, which calls Get.
                        var childOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(childOrderId);
                        var apiChildOrder = childOrder != null ? apiProjector.CreateFrom(childOrder) : null;
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiParentOrder, apiChildOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Runs a handler that may cancel the operation by throwing OperationCanceledException:
        /// null when it lets the operation go on, else its message.
        /// </summary>
        private static string InvokeCancellable<THandler>(Subscription<THandler> subscription, string eventName, Action invoke)
            where THandler : class
        {
            try
            {
                // Exceptions other than OperationCanceledException propagate to the generic loop,
                // which logs them and removes the subscription.
                invoke();
                return null;
            }
            catch (OperationCanceledException ex)
            {
                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// The order-id form: the handler gets the id, not a projected order.
        /// </summary>
        private static string InvokeHandlerWithoutConvert<THandler>(Subscription<THandler> subscription, string eventName,
            ExtensionPoints extensionPoints, Guid orderId, ILockedObjectsToken token,
            Action<Subscription<THandler>, Guid, IOperationService> invoke) where THandler : class
        {
            // The operation service lives only for the handler call and is disposed when it
            // returns.
            using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                return InvokeCancellable(subscription, eventName, () => invoke(subscription, orderId, operationService));
        }

        /// <summary>
        /// This goes through FrontEntities.Get rather than TryGet, so it is used where the order is
        /// expected to exist.
        /// </summary>
        private static IBaseOrderEntity GetOrder(Guid orderId)
        {
            return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
        }

        /// <summary>
        /// This is the action form. The generic overload needs a result type, so Unit.Default is
        /// returned and the collected results are discarded.
        /// </summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Action<Subscription<THandler>> invoke) where THandler : class
        {
            CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    invoke(subscription);
                    return Unit.Default;
                });
        }

        /// <summary>
        /// Calls handlers and passes them given order.
        /// </summary>
        /// <returns>Returns cancellation messages.</returns>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            IBaseOrderEntity baseOrder,
            Action<Subscription<THandler>, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder> invoke,
            Data.Projector projector = null)
            where THandler : class
        {
            // With no subscribers, the method returns before projecting, so nothing is projected
            // needlessly.
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            var apiOrder = (projector ?? new Data.Projector()).CreateFrom(baseOrder);

            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    try
                    {
                        invoke(subscription, apiOrder);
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
        /// Calls handlers and applies to results filter functions if one is provided.
        /// </summary>
        /// <typeparam name="THandler">Handler type</typeparam>
        /// <typeparam name="TResult">Type of the result of a handler</typeparam>
        /// <param name="subscriptions"></param>
        /// <param name="eventName"></param>
        /// <param name="invoke"></param>
        /// <param name="filter"><see langword="null"/> if all results must be included</param>
        /// <param name="stopCondition">Execution of handlers will stop if a handler returns value that match stop condition.</param>
        private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Func<Subscription<THandler>, TResult> invoke,
            Func<TResult, bool> filter = null,
            Func<TResult, bool> stopCondition = null)
            where THandler : class
        {
            // These are the only argument checks. filter and stopCondition may be null, meaning
            // keep every result and never stop early.
            if (subscriptions == null) throw new ArgumentNullException(nameof(subscriptions));
            if (eventName == null) throw new ArgumentNullException(nameof(eventName));
            if (invoke == null) throw new ArgumentNullException(nameof(invoke));

            var results = new List<TResult>();

            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    // An exception thrown here, including one from a projection inside invoke,
                    // skips the filter and stop checks and goes to the catch below.
                    var curResult = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

                    if (filter == null || filter(curResult))
                    {
                        results.Add(curResult);
                    }

                    // The stop check comes after the result was added, so the handler that
                    // triggers the stop still contributes its result.
                    if (stopCondition != null && stopCondition(curResult))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception here, including an OperationCanceledException that invoke does
                    // not catch itself, is logged as a warning rather than rethrown.
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.Plugin.Name, eventName, ex);
                    // The failing subscription is removed from the shared collection, so later
                    // raises of this event no longer call that plug-in. Its result is not added.
                    subscriptions.Remove(subscription);
                }
            }

            return results;
        }

        /// <summary>
        /// This is the order-id form. Handlers get the Guid itself, and non-empty cancellation
        /// messages are collected without stopping early.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            Action<Subscription<THandler>, Guid> invoke)
            where THandler : class
        {
            // Any() is used here where the other overloads check Count. In both cases the method
            // returns an empty array without calling the generic loop.
            return !subscriptions.Any()
                ? Array.Empty<string>()
                : CallHandlers(
                    subscriptions,
                    eventName,
                    subscription =>
                    {
                        try
                        {
                            invoke(subscription, orderId);
                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            // This is the same log text as in InvokeCancellable, so cancellations
                            // read alike whichever overload caught them.
                            Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                            return ex.Message;
                        }
                    },
                    cancellationMessage => !string.IsNullOrEmpty(cancellationMessage)
                );
        }

        #endregion
    }
}
