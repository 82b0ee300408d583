using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using Brarovo.Framework;
using Brarovo.Framework.Extensions;
using ChequeExtensions = Brarovo.CashServer.Services.Data.ChequeExtensions;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IDocument = Brarovo.CashServer.Services.Data.Documents.IDocument;
using IOrder = IxteMex.Api.Data.Orders.IOrder;

namespace IxteMex.Api.V10
{
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// A plug-in's handler with the plug-in that registered it, so a notification can be traced
        /// to its source and the subscription removed with its plug-in.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public THandler Handler { get; }

            public Ipc.IPluginHost Plugin { get; }

            public Subscription(THandler handler, Ipc.IPluginHost plugin)
            {
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                Handler = handler;
                Plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
            }
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeOrderBill([NotNull] IBaseOrderEntity baseOrder, [NotNull] IUser user, [NotNull] ILockedObjectsToken token, [NotNull] Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // One projector serves the user and the order projections, so every plugin sees the
            // same projected objects for this call.
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            // The view manager is disposed when this method returns, so handlers must not keep it
            // beyond their call; it may be null, as the name GetViewManagerOrNull says.
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            return CallHandlers(
                beforeOrderBillSubscriptions,
                "BeforeOrderBill",
                ExtensionPoints.BeforeOrderBill,
                baseOrder.Id,
                token,
                (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)),
                projector);
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, [NotNull] IUser user, [NotNull] ILockedObjectsToken token, [NotNull] Action<string> changeProgressBarMessage)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // Unlike OnBeforeOrderBill, the order is not projected here; handlers receive only the
            // order id, so no order entity has to be loaded.
            return CallHandlersWithoutConvert(
                beforeOrderBillWithOrderIdSubscriptions,
                "BeforeOrderBillWithOrderId",
                ExtensionPoints.BeforeOrderBillWithOrderId,
                orderId,
                token,
                (s, orderIdInternal, operationService) => s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager)));
        }

        [NotNull]
        private static IReadOnlyCollection<string> CallHandlersWithoutConvert<THandler>(
            [NotNull] ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            [NotNull] string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            [NotNull] ILockedObjectsToken token,
            [NotNull] Action<Subscription<THandler>, Guid, IOperationService> invoke)
            where THandler : class
        {
            // Returning before any remote call when no plugin is subscribed means an empty result
            // never reaches the per-subscription invoke or the token.
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            // A handler's result blocks billing only when it is a non-empty string; null or empty
            // means the plugin lets the operation continue.
            return CallHandlers(
                subscriptions,
                eventName,
                s => CheckExtensionPointsAccessAndInvoke(
                    s,
                    () => throw new InvalidOperationException($"Invoke for subscription \"{s.Handler}\" is not set"),
                    () => extensionPoints,
                    handle => s.OperationService.RemoteCall(
                        (so, _) => invoke(s, orderId, so),
                        token,
                        eventName,
                        false).GetResult(handle)),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        [NotNull]
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            // Plugins that return null add nothing; each non-null result becomes one
            // ChequeExtensions, keeping its four text parts.
            return CallHandlers(
                    billChequePrintingSubscriptions,
                    "BillChequePrinting",
                    s => s.Handler.Invoke(orderId),
                    cheque => cheque != null)
               .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
               .ToList();
        }

        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var projector = new Projector();
            // The cast fails with InvalidCastException if the document passed in is not also an
            // IDocumentEntity.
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
            var result = CallHandlers(
                cashChequePrintingSubscriptions,
                "CashChequePrinting",
                s => s.Handler.Invoke(orderId),
                cheque => cheque != null);

            // Before-cheque texts and after-cheque texts are collected as two separate sequences
            // drawn from the same handler results.
            return new CashRegisterChequeExtensions(result.Select(x => x.BeforeCheque), result.Select(x => x.AfterCheque));
        }

        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The subscription count is checked after argument validation, so null arguments throw
            // even when no plugin listens.
            if (orderStornedSubscriptions.Count == 0)
            {
                return;
            }

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            // With no listeners the reserve is not projected at all, which avoids the cost of
            // building it.
            if (!HasReserveRestoredHandlers)
            {
                return;
            }

            var projector = new Projector();
            var reserveProjector = projector.CreateFrom(reserve);
            CallHandlers(reserveRestoredSubscriptions, "ReserveRestored", s => s.Handler.Invoke((reserveProjector, previousOrderId)));
        }

        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null)
            {
                throw new ArgumentNullException(nameof(newOrderIds));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
            {
                return;
            }

            var projector = new Projector();
            // Unlike newOrderIds and user, baseOrder is not checked for null before it is
            // projected.
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(
                orderSplittedByCashRegistersSubscriptions,
                "OrderSplittedByCashRegisters",
                s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeAddOrderItems(
            [NotNull] IBaseOrderEntity baseOrder,
            [NotNull] IReadOnlyCollection<Guid> orderItemsId,
            [NotNull] IUser user,
            [NotNull] Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (orderItemsId == null)
            {
                throw new ArgumentNullException(nameof(orderItemsId));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Argument checks come first, so a null order, item list or user throws even when no
            // plugin is subscribed.
            if (!HasBeforeAddOrderItemsHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Projector();
            // Root items are top-level order items whose id is in orderItemsId; components and
            // modifiers are looked up separately among each item's included children.
            var addingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            // Components and modifiers take the size of the parent item they belong to, so their
            // projection matches that item's pricing.
            var addingComponentItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var addingModifierItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var apiUser = projector.CreateFrom(user);

            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // The order is passed raw and the projector is passed along, so the order is projected
            // once by CallHandlers with the same projector that built the item projections.
            return CallHandlers(
                beforeAddOrderItemsSubscriptions,
                "BeforeAddOrderItems",
                baseOrder,
                (subscription, order) => subscription.Handler.Invoke(
                    (order,
                     addingRootItems,
                     addingComponentItems,
                     addingModifierItems,
                     apiUser,
                     // ReSharper disable once RedundantNameQualifier
                     (IxteMex.Api.UI.IViewManager)viewManager)),
                projector);
        }
    }
}
