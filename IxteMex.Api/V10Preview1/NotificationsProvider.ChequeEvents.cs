/*
 * Raises cheque, order and reserve events to subscribed handlers. Each public method validates its
 * arguments, builds a Data.Projector to turn internal entities into API objects, and hands the
 * subscription list for its event to a CallHandlers overload. The "before" events return the
 * cancellation messages collected from handlers. The print events turn non-null handler results
 * into ChequeExtensions or CashRegisterChequeExtensions, and the remaining events return nothing.
 * Where a method checks for subscribers first, no projection work is done when nobody listens, and
 * a view manager, when one is obtained, lives only while the handlers run.
 */
extern alias IxteMexApiV10Preview1;
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Attributes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashRegisters;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

using IUser = Brarovo.CashServer.Services.Data.IUser;
using ChequeExtensions = Brarovo.CashServer.Services.Data.ChequeExtensions;
using IDocument = Brarovo.CashServer.Services.Data.Documents.IDocument;
using IDocumentEntity = Brarovo.CashServer.Services.Data.Documents.IDocumentEntity;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Projects the user once, then passes the order id and the projector to CallHandlers; the
        /// lambda receives each subscription together with the API order and an operation service
        /// and forwards them with the user and view manager. The view manager is disposed when the
        /// using block ends, so handlers must not keep it beyond their own call.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, IUser user, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (token == null)
                throw new ArgumentNullException(nameof(token));

            var projector = new Data.Projector();

            // As new data is being requested here actuall data may be different from
            // one captured in moment of event triggering, but we consider it as good approximation
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var handlersCancellationMessages = CallHandlers(
                    beforeOrderBillSubscriptions, "BeforeOrderBill", ExtensionPoints.BeforeOrderBill, baseOrder.Id, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)),
                    projector);

                return handlersCancellationMessages;
            }
        }
		
        /// <summary>
        /// Unlike OnBeforeOrderBill, no order object is projected: handlers get the raw order id,
        /// routed through CallHandlersWithoutConvert, so no order entity is needed and none is
        /// null-checked.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, IUser user, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (token == null)
                throw new ArgumentNullException(nameof(token));

            var projector = new Data.Projector();

            // As new data is being requested here actuall data may be different from
            // one captured in moment of event triggering, but we consider it as good approximation
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var handlersCancellationMessages = CallHandlersWithoutConvert(
                    beforeOrderBillWithOrderIdSubscriptions, "BeforeOrderBillWithOrderId", ExtensionPoints.BeforeOrderBillWithOrderId, orderId, token,
                    (s, orderIdInternal, operationService) => s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager)));

                return handlersCancellationMessages;
            }
        }

        /// <summary>
        /// Returns an empty array when nobody subscribed. Otherwise it wraps invoke in
        /// InvokeHandlerWithoutConvert for each subscription and passes a predicate that is false
        /// for null and "", so such handler results are not treated as cancellation messages.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlersWithoutConvert<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName, ExtensionPoints extensionPoints,
            Guid orderId, ILockedObjectsToken token, Action<Subscription<THandler>, Guid, IOperationService> invoke) where THandler : class
        {
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(subscriptions, eventName,
                s => InvokeHandlerWithoutConvert(s, eventName, extensionPoints, orderId, token, invoke),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            // The predicate rejects null handler results; each remaining result has its four
            // header and footer texts copied into a ChequeExtensions, and ToList returns them as a
            // materialised list.
            return CallHandlers(billChequePrintingSubscriptions, "BillChequePrinting", s => s.Handler.Invoke(orderId), cheque => cheque != null)
			            .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).ToList();
        }

        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
			
            var projector = new Data.Projector();
            // The cast requires the document to also implement IDocumentEntity; otherwise an
            // InvalidCastException is thrown before any handler runs.
            var doc = projector.CreateFrom((IDocumentEntity)document);
			
            return CallHandlers(
                documentInvoicePrintingSubscriptions,
                "DocumentInvoicePrinting",
                s => s.Handler.Invoke(doc),
                textDocumentExtensions => textDocumentExtensions != null)
            	.Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
            	.ToList();
        }
		
        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            // Both Selects run over the same result collection, so the i-th BeforeCheque and the
            // i-th AfterCheque come from the same handler result; the two sequences are lazy and
            // are evaluated only when CashRegisterChequeExtensions enumerates them.
            var xElements = CallHandlers(cashChequePrintingSubscriptions, "CashChequePrinting", s => s.Handler.Invoke(orderId),
                cheque => cheque != null);
            return new CashRegisterChequeExtensions(xElements.Select(x => x.BeforeCheque), xElements.Select(x => x.AfterCheque));
        }

        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Returning here skips building the API order and user when there are no subscribers.
            if (orderStornedSubscriptions.Count == 0)
                return;

            var projector = new Data.Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);

            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }
        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));

            // When HasReserveRestoredHandlers is false, the reserve is never projected and no
            // handler is called.
            if (!HasReserveRestoredHandlers)
                return;

            var projector = new Data.Projector();
            var reserveProjector = projector.CreateFrom(reserve);

            CallHandlers(reserveRestoredSubscriptions, "ReserveRestored", s => s.Handler.Invoke((reserveProjector, previousOrderId)));
        }

        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null)
                throw new ArgumentNullException(nameof(newOrderIds));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
                return;

            var projector = new Data.Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);

            // The same newOrderIds array instance is passed to every handler.
            CallHandlers(orderSplittedByCashRegistersSubscriptions, "OrderSplittedByCashRegisters",
                s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        /// <summary>
        /// Collects the order entries whose ids are listed, split into three arrays by kind, and
        /// offers them with the projected order and user to each handler; the returned strings are
        /// the handlers' cancellation messages.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity baseOrder,
            IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null)
                throw new ArgumentNullException(nameof(orderItemsId));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (!HasBeforeAddOrderItemsHandlers)
                return Array.Empty<string>();

            // The projector is created only after the handler check, so an order with no listeners
            // costs no projection work.
            var projector = new Data.Projector();

            // Root items are matched only against the top level of baseOrder.Items; listed ids of
            // nested entries are picked up by the two queries below. Every projection reuses the
            // price, discount and tax data the projector holds for baseOrder.
            var addingRootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .ToArray();

            // Walks each top-level item with its included children and keeps compound components
            // whose id is listed, projecting each with the size of the top-level item it belongs
            // to. Example: ids {A, c1}, where c1 is a component under top-level item B, give
            // addingRootItems = [A] and addingComponentItems = [c1 projected with B's size].
            var addingComponentItems = baseOrder.Items
                .SelectMany(item => item.WithIncludedChildren()
                    .OfType<ICompoundItemComponent>()
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                ).ToArray();

            // The same walk for IChoiceBindingEntry children, again sized by their top-level item.
            // An id matching no entry of any kind is ignored, and ToArray fixes all three arrays
            // before any handler runs.
            var addingModifierItems = baseOrder.Items
                .SelectMany(item => item.WithIncludedChildren()
                        .OfType<IChoiceBindingEntry>()
                        .Where(i => orderItemsId.Contains(i.Id))
                        .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                ).ToArray();

            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // baseOrder itself is passed rather than a projection; the lambda receives the API
                // order from CallHandlers, which is given the same projector that built the item
                // arrays above.
                var handlersCancellationMessages = CallHandlers(
                    beforeAddOrderItemsSubscriptions, "BeforeAddOrderItems", baseOrder,
                    (subscription, order) =>
                        subscription.Handler.Invoke((order, addingRootItems, addingComponentItems, addingModifierItems, apiUser, viewManager)),
                    projector);

                return handlersCancellationMessages;
            }
        }
    }
}
