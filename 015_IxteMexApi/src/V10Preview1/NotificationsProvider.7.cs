extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Extensions;
using ChequeExtensions = IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques.ChequeExtensions;
using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
using ShortenedChequeExtensions = IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        public void OrderAddingCancel(IOrder apiOrder, IOperationService operationService)
        {
            ForEachOrderAddingSubscription(s => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)));
        }

        public void OrderAddedCancel(Guid orderIdInternal, IOperationService operationService)
        {
            ForEachOrderAddedSubscription(s => s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager)));
        }

        /// <summary>
        /// The cheque extensions returned here are the combined result of the subscription loop.
        /// </summary>
        public ChequeExtensions OnOrderCalculatePrices(Guid orderId)
        {
            return ForEachOrderCalculatePricesSubscription(s => s.Handler.Invoke(orderId));
        }

        public ChequeExtensions OnOrderCreatePayments(IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument doc)
        {
            return ForEachOrderCreatePaymentsSubscription(s => s.Handler.Invoke(doc));
        }

        public ShortenedChequeExtensions OnOrderPricesCalculated(Guid orderId)
        {
            return ForEachOrderPricesCalculatedSubscription(s => s.Handler.Invoke(orderId));
        }

        public void OnOrderNumCreated(IOrder order, Guid newOrderId)
        {
            // Raised when an order is split: order is the source, and newOrderId identifies the
            // new order.
            ForEachOrderSplittedSubscription(s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        // An older OnReserveChanged; the built copy is OnReserveRestored (NotificationsProvider.ChequeEvents.cs), the member INotificationsProvider declares.
#if REPEAT_OF_NOTIFICATIONS_PROVIDER_CHEQUE_EVENTS
        public void OnReserveChanged(BaseOrder brdOrder, Brarovo.CashServer.Services.Data.Brd.IReserve reserve, Guid previousOrderId)
        {
            // Subscribers receive reserveProjector and the previous order id. brdOrder and reserve
            // are not passed on.
            ForEachReserveChangedSubscription(s => s.Handler.Invoke((reserveProjector, previousOrderId)));
        }
#endif

        public void OnOrderItemsAdded(Guid[] newOrderIds, IOrder order)
        {
            ForEachAdditionOrderItemsSubscription(s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        public void OnOrderItemsAdded(IReadOnlyCollection<Guid> orderItemsId, Data.Projector projector, IBaseOrderEntity baseOrder, IOrder order)
        {
            // Only root items whose Id appears in orderItemsId are projected. Ids that match
            // nothing are ignored, and a duplicate Id still yields one entry per matching item.
            // With an empty collection, all three lists are empty, but the subscription call below
            // is still made. ToList projects once, so every subscriber receives the same
            // materialized list rather than re-running CreateFrom against later order state.
            var addingRootItems = baseOrder
                .RootItems()
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(
                    i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .ToList();

            // Components are searched inside every top-level item, including its included
            // children. Each is projected with the size of the item that contains it, since a
            // component's price depends on that size.
            var addingComponentItems = baseOrder
                .OrderItems
                .SelectMany(item => item
                    .WithIncludedChildren()
                    .OfType<ICompoundItemComponent>()
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(
                        i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToList();

            // Modifiers (choice binding entries) are collected the same way as components, with
            // the owning item's size passed to the projection.
            var addingModifierItems = baseOrder
                .OrderItems
                .SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(
                        i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToList();

            ForEachOrderItemsAddedSubscription(subscription => subscription.Handler.Invoke((order, addingRootItems, addingComponentItems, addingModifierItems, apiUser, viewManager)));
        }

        /// <summary>
        /// deletingItemsAmount is not passed to subscribers by this overload.
        /// </summary>
        public void OnOrderItemsDeleted(
            IReadOnlyCollection<Guid> orderItemsId, IReadOnlyCollection<decimal> deletingItemsAmount, Data.Projector projector, IBaseOrderEntity baseOrder, IOrder order)
        {
            // Items are projected from baseOrder as it stands at this call. If they are already
            // gone from it, they will not appear in the lists.
            var deletingRootItems = baseOrder
                .RootItems()
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(
                    i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .ToList();

            // Only modifiers are gathered here; deleted compound components are not reported
            // separately, unlike in the items-added notification.
            var deletingModifierItems = baseOrder
                .OrderItems
                .SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(
                        i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToList();

            ForEachOrderItemsDeletedSubscription(subscription => subscription.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiUser, viewManager)));
        }

        public void OnOrderItemsDeleted(
            IReadOnlyCollection<Guid> orderItemsId,
            Data.Projector projector,
            IBaseOrderEntity baseOrder,
            IOrder order,
            IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeletionMethod apiDeletionMethod)
        {
            // Same selection as in the other deletion overload. This one also forwards how the
            // items were deleted.
            var deletingRootItems = baseOrder
                .RootItems()
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(
                    i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .ToList();

            var deletingModifierItems = baseOrder
                .OrderItems
                .SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(
                        i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToList();

            ForEachOrderItemsDeletedSubscription(subscription => subscription.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiDeletionMethod, apiUser, viewManager)));
        }

        public void OnOrderClosed(Data.Projector projector, IOrder order)
        {
            // Delayed-print subscribers are notified before the general closed notification.
            // Keeping this order means they see the order before closed handlers run. For any
            // other status, only the closed notification is sent.
            if (order.Status == OrderPrintState.Delayed)
            {
                ForEachPrintingDelayedSubscription(s => s.Handler.Invoke((order, apiUser, viewManager)));
            }

            ForEachOrderClosedSubscription(s => s.Handler.Invoke((order, apiUser, viewManager)));
        }

        public void OnOrderCard(IOrder order)
        {
            ForEachOrderCardSubscription(s => s.Handler.Invoke((order, apiUser, viewManager)));
        }

        public bool OnCardScanned(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScannedEventArgs args)
        {
            return ForEachCardScannedSubscription(s => s.Handler.Invoke(args));
        }

        /// <summary>
        /// Despite its name, this overload raises the custom barcode scan notification. The boolean
        /// comes from the subscription loop.
        /// </summary>
        public bool OnCardScanned(string barcode, IOrder order, IOperationService operationService, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm)
        {
            return ForEachCustomBarcodeScanSubscription(s => s.Handler.Invoke((barcode, order, operationService, vm)));
        }

        public bool OnCardScanned(CardInputResult card, IOrder order, IOperationService operationService, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm)
        {
            // The card result is converted with ToApi, so subscribers never see CardInputResult
            // itself.
            return ForEachCustomCardScanSubscription(
                s => s.Handler.Invoke((card.ToApi(), order, operationService, vm)));
        }

        public void OnOrderPaymentItemDeleted(Data.Projector projector, IBaseOrderEntity order, IReadOnlyList<IPaymentItem> paymentItems)
        {
            // Each payment item is projected against the order cast to IBaseOrder. The list is
            // built once and shared by all subscribers.
            var apiPaymentItems =
                paymentItems
                .Select(p => projector.CreateFrom(p, (IBaseOrder)order))
                .ToList();

            // The order is converted with AsApiOrder for subscribers, and they receive Operations
            // rather than a caller-supplied operation service.
            ForEachOrderPaymentItemDeletedSubscription(s => s.Handler.Invoke((order.AsApiOrder(), apiPaymentItems, Operations, viewManager)));
        }

        public void OnOrderPaymentItemPrinting(Data.Projector projector, IOrder order, IPaymentItem paymentItem)
        {
            var apiPaymentItem = projector.CreateFrom(paymentItem, order);
            ForEachOrderPaymentItemPrintingSubscription(s => s.Handler.Invoke((apiPaymentItem, order, viewManager)));
        }

        public void OnOrderPrinting(Data.Projector projector, IOrder order)
        {
            // Same ordering rule as in OnOrderClosed: the delayed-printing notification comes
            // first, then the general printing one.
            if (order.Status == OrderPrintState.Delayed)
            {
                ForEachOrderPrintingDelayedSubscription(s => s.Handler.Invoke((order, viewManager)));
            }

            ForEachOrderPrintingSubscription(s => s.Handler.Invoke((order, viewManager, Operations)));
        }

        public IPointOfSale CalculatePointOfSale(IOrder order, bool isStorno)
        {
            return ForEachCalculatePointOfSaleSubscription(s =>
            {
                var apiPointOfSale = s.Handler.Invoke((order, isStorno));
                // A null from a subscriber stays null. Otherwise only its Id is used to look up
                // the server's own point of sale, so the caller never gets the add-on's instance
                // back. If that Id matches no server entity, the result is whatever TryGet yields
                // for a miss.
                return apiPointOfSale == null ? null : ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(apiPointOfSale.Id);
            });
        }

        public void OnCultureChanged(ValueTuple<System.Globalization.CultureInfo, System.Globalization.CultureInfo> culture)
        {
            ForEachCultureChangedSubscription(s => s.Handler.Invoke(culture));
        }
    }
}
