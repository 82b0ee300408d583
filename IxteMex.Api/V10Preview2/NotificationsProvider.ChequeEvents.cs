/*
 * Relays cash-server events about bills, cheque and invoice printing, storno, reserve restoration,
 * order splitting and item addition to plug-in subscribers, turning host entities into API objects
 * of the V10 alias through a new Projector on each call. Each public method checks its arguments,
 * builds the projected values once, and passes a per-subscriber delegate to a CallHandlers
 * overload over the matching subscription collection, so all subscribers share those values. The
 * "before" events return strings; CallHandlersWithoutConvert shows how such strings come from
 * cancellations. The printing events turn non-null plug-in cheque extensions into host types. The
 * other events only notify.
 */
extern alias IxteMexApiV10;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
internal sealed partial class NotificationsProvider : Brarovo.CashServer.Services.Api.INotificationsProvider
{
    /// <summary>
    /// The order is not projected here. The overload gets the order id, the token and the
    /// projector, and hands the delegate an API order and an operation service for each subscriber.
    /// Only the user is projected up front.
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<string> OnBeforeOrderBill(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, System.Action<string> changeProgressBarMessage)
    {
        if (baseOrder == null)
        {
            throw new System.ArgumentNullException("baseOrder");
        }
        if (user == null)
        {
            throw new System.ArgumentNullException("user");
        }
        if (token == null)
        {
            throw new System.ArgumentNullException("token");
        }
        // The projector projects the user here and is also passed to CallHandlers, so one instance
        // serves both the user and the order projection of this call.
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = apiProjector.CreateFrom(user);
        // The using block disposes the view manager only after CallHandlers has returned, so it
        // stays usable through every subscriber's call.
        using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
        {
            return CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IOperationService operationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>>(this.beforeOrderBillSubscriptions, "BeforeOrderBill", ExtensionPoints.BeforeOrderBill, baseOrder.Id, token, delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IOperationService operationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>> s, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder apiOrder, IOperationService operationService)
            {
                // The closure captures apiUser and viewManager, so every subscriber gets the same
                // user object and view manager in its tuple.
                s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager));
            }, apiProjector);
        }
    }
    /// <summary>
    /// This variant carries only the order id. The handler tuple holds the Guid instead of a
    /// projected order. That is why CallHandlersWithoutConvert is used and no projector is handed
    /// on.
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(System.Guid orderId, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, System.Action<string> changeProgressBarMessage)
    {
        if (user == null)
        {
            throw new System.ArgumentNullException("user");
        }
        if (token == null)
        {
            throw new System.ArgumentNullException("token");
        }
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = apiProjector.CreateFrom(user);
        using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
        {
            // The delegate gets the id back from CallHandlersWithoutConvert as orderIdInternal.
            // That is the same orderId passed in just before it.
            return CallHandlersWithoutConvert<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(System.Guid orderId, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IOperationService operationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>>(this.beforeOrderBillWithOrderIdSubscriptions, "BeforeOrderBillWithOrderId", ExtensionPoints.BeforeOrderBillWithOrderId, orderId, token, delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(System.Guid orderId, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IOperationService operationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>> s, System.Guid orderIdInternal, IOperationService operationService)
            {
                s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager));
            });
        }
    }
    /// <summary>
    /// Returns the cancellation messages raised by subscribers for the extension point. When the
    /// collection is empty it returns at once, so no OperationService or plug-in scope is ever
    /// created.
    /// </summary>
    private static System.Collections.Generic.IReadOnlyCollection<string> CallHandlersWithoutConvert<THandler>(ReadOptimizedConcurrentCollection<IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<THandler>> subscriptions, string eventName, ExtensionPoints extensionPoints, System.Guid orderId, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, System.Action<IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<THandler>, System.Guid, IOperationService> invoke) where THandler : class
    {
        if (subscriptions.Count == 0)
        {
            return System.Array.Empty<string>();
        }
        // Each subscriber's handler gets an operation service of its own plug-in for the extension
        // point, under the caller's token (as V10's); a handler result counts as an objection only
        // when it is a non-empty cancellation message.
        return IxteMex.Api.V10Preview2.NotificationsProvider.CallHandlers<THandler, string>(subscriptions, eventName, (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<THandler> s) =>
        {
            // The using block disposes each operation service right after its own handler
            // finishes, both when the handler returns and when it cancels. Services are never
            // shared between subscribers.
            using (var operationService = new OperationService(new OperationServiceInternal(s.Plugin, extensionPoints, token)))
            {
                try
                {
                    invoke(s, orderId, operationService);
                    // Null marks a handler that returned normally. The predicate passed below
                    // rejects null, so such a subscriber adds nothing to the result.
                    return null;
                }
                catch (System.OperationCanceledException ex)
                {
                    // Cancelling by throwing OperationCanceledException is how a plug-in objects.
                    // Its message is logged and returned as that subscriber's result. No other
                    // exception type is caught here. Example: three subscribers return normally,
                    // cancel with an empty message, and cancel with "Shift closed". The results
                    // are null, "" and "Shift closed". Only "Shift closed" passes the predicate.
                    Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", s.Plugin.Name, eventName, ex.Message);
                    return ex.Message;
                }
            }
        }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage), null);
    }
    /// <summary>
    /// Each subscriber gets the order id and may return cheque extensions. Results that are null
    /// fail the predicate. Each remaining result becomes a host ChequeExtensions with its four text
    /// parts copied in order. ToList builds the returned list eagerly.
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions> OnBillChequePrinting(System.Guid orderId)
    {
        return (from x in CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<System.Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>(this.billChequePrintingSubscriptions, "BillChequePrinting", (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<System.Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>> s) => s.Handler.Invoke(orderId), (IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions cheque) => cheque != null, null)
        select new Brarovo.CashServer.Services.Data.ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).ToList<Brarovo.CashServer.Services.Data.ChequeExtensions>();
    }
    /// <summary>
    /// The document must also implement IDocumentEntity. Otherwise the cast below throws
    /// InvalidCastException before any subscriber runs.
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions> OnDocumentInvoicePrinting(Brarovo.CashServer.Services.Data.Documents.IDocument document)
    {
        if (document == null)
        {
            throw new System.ArgumentNullException("document");
        }
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument doc = apiProjector.CreateFrom((Brarovo.CashServer.Services.Data.Documents.IDocumentEntity)document);
        // The one projected document is handed to every subscriber. Null results are dropped and
        // the rest are copied into host ChequeExtensions in the same way as for bill cheques.
        return (from x in CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>(this.documentInvoicePrintingSubscriptions, "DocumentInvoicePrinting", (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>> s) => s.Handler.Invoke(doc), (IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions textDocumentExtensions) => textDocumentExtensions != null, null)
        select new Brarovo.CashServer.Services.Data.ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).ToList<Brarovo.CashServer.Services.Data.ChequeExtensions>();
    }
    /// <summary>
    /// Unlike the bill cheque event, the non-null shortened extensions from all subscribers are
    /// merged into one object. One sequence holds the before-cheque parts and another the
    /// after-cheque parts, both in the order of result. Example: results (A1, A2) and (B1, B2) give
    /// before-cheque [A1, B1] and after-cheque [A2, B2].
    /// </summary>
    public Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions OnCashChequePrinting(System.Guid orderId)
    {
        System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> result = CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<System.Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>(this.cashChequePrintingSubscriptions, "CashChequePrinting", (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<System.Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>> s) => s.Handler.Invoke(orderId), (IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions cheque) => cheque != null, null);
        // result is an already returned collection, so both query expressions read the same items.
        return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(from x in result
        select x.BeforeCheque, from x in result
        select x.AfterCheque);
    }
    /// <summary>
    /// Notification only: nothing is returned, and subscribers cannot cancel the storno through
    /// this method. The new order id is passed through as it is.
    /// </summary>
    public void OnOrderStorned(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, System.Guid newOrderId, Brarovo.CashServer.Services.Data.IUser user)
    {
        if (baseOrder == null)
        {
            throw new System.ArgumentNullException("baseOrder");
        }
        if (user == null)
        {
            throw new System.ArgumentNullException("user");
        }
        // The count is checked before projecting, so with no subscribers neither the order nor the
        // user is converted.
        if (this.orderStornedSubscriptions.Count == 0)
        {
            return;
        }
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order = apiProjector.CreateFrom(baseOrder);
        IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = apiProjector.CreateFrom(user);
        // The return value of CallHandlers is discarded. The projected order and user are made
        // once and shared by every subscriber.
        CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Guid newOrderId, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)>>(this.orderStornedSubscriptions, "OrderStorned", delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Guid newOrderId, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)>> s)
        {
            s.Handler.Invoke((order, newOrderId, apiUser));
        });
    }
    /// <summary>
    /// Notification with the projected reserve and the id of the order it was previously tied to.
    /// </summary>
    public void OnReserveRestored(Brarovo.CashServer.Services.Data.IReserveEntity reserve, System.Guid previousOrderId)
    {
        if (reserve == null)
        {
            throw new System.ArgumentNullException("reserve");
        }
        // Returning early when no handlers exist skips building the projector and the reserve
        // projection.
        if (!this.HasReserveRestoredHandlers)
        {
            return;
        }
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserveProjector = apiProjector.CreateFrom(reserve);
        // Every subscriber gets the same projected reserve instance and previous order id.
        CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserve, System.Guid previousOrderId)>>(this.reserveRestoredSubscriptions, "ReserveRestored", delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserve, System.Guid previousOrderId)>> s)
        {
            s.Handler.Invoke((reserveProjector, previousOrderId));
        });
    }
    /// <summary>
    /// Notification after an order has been split across cash registers. The array of new order ids
    /// is passed to handlers as it is, without copying here.
    /// </summary>
    public void OnOrderSplittedByCashRegisters(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, System.Guid[] newOrderIds, Brarovo.CashServer.Services.Data.IUser user)
    {
        if (newOrderIds == null)
        {
            throw new System.ArgumentNullException("newOrderIds");
        }
        if (user == null)
        {
            throw new System.ArgumentNullException("user");
        }
        // An early return keeps an event with no subscribers from projecting anything.
        if (this.orderSplittedByCashRegistersSubscriptions.Count == 0)
        {
            return;
        }
        IxteMex.Api.V10Preview2.Data.Projector apiProjector = new IxteMex.Api.V10Preview2.Data.Projector();
        IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order = apiProjector.CreateFrom(baseOrder);
        IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = apiProjector.CreateFrom(user);
        // Each subscriber gets the same order, array and user objects. Nothing is returned to the
        // caller.
        CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Guid[] newOrderIds, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)>>(this.orderSplittedByCashRegistersSubscriptions, "OrderSplittedByCashRegisters", delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Guid[] newOrderIds, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)>> s)
        {
            s.Handler.Invoke((order, newOrderIds, apiUser));
        });
    }
    /// <summary>
    /// Sorts the requested item ids by kind into three projected arrays before calling subscribers.
    /// Root items are looked up in baseOrder.Items. Compound components and modifiers are looked up
    /// among each root's included children. An id that matches nothing is left out without error.
    /// Example: ids {R, M}, where R is a root item and M is a modifier under R, give roots [R],
    /// components [] and modifiers [M].
    /// </summary>
    public System.Collections.Generic.IReadOnlyCollection<string> OnBeforeAddOrderItems(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, System.Collections.Generic.IReadOnlyCollection<System.Guid> orderItemsId, Brarovo.CashServer.Services.Data.IUser user, System.Action<string> changeProgressBarMessage)
    {
        if (baseOrder == null)
        {
            throw new System.ArgumentNullException("baseOrder");
        }
        if (orderItemsId == null)
        {
            throw new System.ArgumentNullException("orderItemsId");
        }
        if (user == null)
        {
            throw new System.ArgumentNullException("user");
        }
        // When there are no handlers it returns an empty array, before any items are projected.
        if (!this.HasBeforeAddOrderItemsHandlers)
        {
            return System.Array.Empty<string>();
        }
        IxteMex.Api.V10Preview2.Data.Projector projector = new IxteMex.Api.V10Preview2.Data.Projector();
        // Each root item is projected with the order's prices, discounts and taxes, read from the
        // projector by baseOrder. orderItemsId.Contains is applied to every candidate item, so the
        // cost grows with items times ids.
        IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem[] addingRootItems = baseOrder.Items.Where((Brarovo.CashServer.Services.Data.Orders.IRootOrderItem i) => orderItemsId.Contains(i.Id)).Select((Brarovo.CashServer.Services.Data.Orders.IRootOrderItem i) => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>();
        // Components are projected with the size taken from their owning root item
        // (TryGetOrderItemSize), not from the component itself.
        IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent[] addingComponentItems = baseOrder.Items.SelectMany((Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) => from i in item.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.ICompoundItemComponent>()
        where orderItemsId.Contains(i.Id)
        select projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>();
        // Modifiers are matched as IChoiceBindingEntry children and projected with the owning root
        // item's size and the same price, discount and tax data.
        IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem[] addingModifierItems = baseOrder.Items.SelectMany((Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) => from i in item.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry>()
        where orderItemsId.Contains(i.Id)
        select projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>();
        IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = projector.CreateFrom(user);
        using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
        {
            // This overload takes baseOrder itself along with the projector and hands the delegate
            // the projected order. The view manager is disposed only after all subscribers have
            // run.
            return CallHandlers<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem> rootItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent> componentItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem> modifierItems, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>>(this.beforeAddOrderItemsSubscriptions, "BeforeAddOrderItems", baseOrder, delegate (IxteMex.Api.V10Preview2.NotificationsProvider.Subscription<IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem> rootItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent> componentItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem> modifierItems, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user, IxteMexApiV10::IxteMex.Api.UI.IViewManager viewManager)>> subscription, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order)
            {
                // Every subscriber gets the same three arrays, user and view manager, together
                // with the order projected for it.
                subscription.Handler.Invoke((order, addingRootItems, addingComponentItems, addingModifierItems, apiUser, viewManager));
            }, projector);
        }
    }
}
}
