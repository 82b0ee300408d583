/*
 * Raises order-editing, item and order deletion, card-scanning, cheque, point-of-sale and culture
 * notifications to the plugin subscriptions held by this provider. Most methods validate their
 * arguments and return an empty result early when no handler is registered. They then turn server
 * entities into API objects through a fresh Projector. Finally they pass a lambda that invokes
 * each subscription to CallHandlers or CallHandlersUntilHandled. Where a view manager is needed,
 * it lives in a using block and is disposed once the handler calls return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10
{
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        #region INotificationsProvider implementation

        /// <summary>
        /// Builds the API view of the items being deleted and passes it, with the order, user and a
        /// view manager, to each BeforeDeleteNonPrintedItems subscription. The result is the
        /// collection CallHandlers returns.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null)
                throw new ArgumentNullException(nameof(orderItemsId));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Returning before any projection keeps the call cheap when no plugin listens.
            if (!HasBeforeDeleteNonPrintedItemsHandlers)
                return Array.Empty<string>();

            // A new projector is created per call, and its OrdersPrices, OrdersDiscounts and
            // OrdersTaxes lookups are indexed by baseOrder for every projected item.
            var projector = new Projector();

            // Root items are top-level entries of baseOrder.Items whose Id is in orderItemsId. For
            // ids {A, M}, where A is a top-level dish and M a modifier under dish B, only A lands
            // here.
            var deletingRootItems =
                baseOrder.Items
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                    .ToArray();

            // Modifiers are searched among each item's included children of type
            // IChoiceBindingEntry and projected with the owning item's size. In the {A, M}
            // example, M lands here. ToArray runs the query once, so every handler sees the same
            // arrays.
            var deletingModifierItems =
                baseOrder.Items
                    .SelectMany(item => item.WithIncludedChildren()
                        .OfType<IChoiceBindingEntry>()
                        .Where(i => orderItemsId.Contains(i.Id))
                        .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder,
                            projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                    .ToArray();

            var apiUser = projector.CreateFrom(user);

            // GetViewManagerOrNull may yield null, and a using statement simply skips disposal in
            // that case.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeDeleteNonPrintedItemsSubscriptions, "BeforeDeleteNonPrintedItems",
                    baseOrder, (s, order) => s.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiUser, viewManager)), projector);
            }
        }

        /// <summary>
        /// Same flow as the non-printed variant, except that the deletion method is also projected
        /// and forwarded to each BeforeDeletePrintedItems handler.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder,
            IReadOnlyCollection<Guid> orderItemsId,
            IOrderDeletionMethod deletionMethod,
            IUser user,
            Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null)
                throw new ArgumentNullException(nameof(orderItemsId));
            if (deletionMethod == null)
                throw new ArgumentNullException(nameof(deletionMethod));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (!HasBeforeDeletePrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();

            // The deletion method is projected once, before the items, with the same projector.
            var apiDeletionMethod = projector.CreateFrom(deletionMethod);

            var deletingRootItems =
                baseOrder.Items
                    .Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                    .ToArray();

            var deletingModifierItems =
                baseOrder.Items
                    .SelectMany(item => item.WithIncludedChildren()
                        .OfType<IChoiceBindingEntry>()
                        .Where(i => orderItemsId.Contains(i.Id))
                        .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder,
                            projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                    .ToArray();

            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeDeletePrintedItemsSubscriptions, "BeforeDeletePrintedItems",
                    baseOrder, (s, order) => s.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiDeletionMethod, apiUser, viewManager)), projector);
            }
        }

        /// <summary>
        /// Unlike the item-deletion methods, there is no early exit when no handlers are
        /// registered. A PluginViewManager is always created, with false as its second argument.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                return CallHandlers(beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder,
                    (s, order) => s.Handler.Invoke((order, apiUser, viewManager)), projector);
            }
        }

        public void OnCardScanning()
        {
            if (!HasCardScanningHandlers)
                return;

            // Handlers receive VoidValue.Default because this notification carries no payload.
            CallHandlers(cardScanningSubscriptions, "CardScanning", s => s.Handler.Invoke(VoidValue.Default));
        }

        public void OnCardScanningFailed()
        {
            if (!HasCardScanningFailedHandlers)
                return;

            CallHandlers(cardScanningFailedSubscriptions, "CardScanningFailed", s => s.Handler.Invoke(VoidValue.Default));
        }

        public bool OnCardScanned(string data, Brarovo.Framework.Common.CardProcessor.ReaderDeviceType deviceType)
        {
			// False means no plugin handled the scan.
			if (!HasCardScannedHandlers)
				return false;

			// A null card string is replaced with an empty string before it reaches handlers, and
			// the reader type is converted with ToApi.
			var args = new CardScannedEventArgs(data ?? "", deviceType.ToApi());

			// Each handler's boolean is passed through both handled => handled lambdas. The method
			// returns true when the resulting collection has any element.
			return CallHandlers(cardScannedSubscriptions, "CardScanned", s => s.Handler.Invoke(args), handled => handled, handled => handled).Any();
        }

        public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Reads baseOrder.Id directly and delegates to CallHandlersUntilHandled at the
            // OrderEditor extension point with the lock token and progress callback. The lambda
            // forwards the barcode with the order, operation service and view manager it receives.
            return CallHandlersUntilHandled(orderEditBarcodeScannedSubscriptions, "OrderEditBarcodeScanned", baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, os, vm) => s.Handler.Invoke((barcode, order, os, vm)));
        }

        public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // card.ToApi() sits inside the lambda, so the conversion runs on every handler
            // invocation.
            return CallHandlersUntilHandled(orderEditCardSlidedSubscriptions, "OrderEditCardSlided", baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, os, vm) => s.Handler.Invoke((card.ToApi(), order, os, vm)));
        }

        public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // No handler-existence check is made here. The order entity is loaded from
            // FrontEntities by id so that payment items can be projected in its context.
            var projector = new Projector();
            var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
            // ToList projects the payment items once, and the same list is shared by every
            // handler.
            var apiPaymentItems = paymentItems.Select(p => projector.CreateFrom(p, order)).ToList();

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // This CallHandlers overload receives the BeforeDoCheque extension point, the
                // order id and the lock token. It supplies the API order and an operation service
                // to the lambda.
                return CallHandlers(beforeDoChequeSubscriptions, "BeforeDoCheque", ExtensionPoints.BeforeDoCheque, orderId, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiPaymentItems, operationService, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
        {
            if (!HasBillChequePosResolvingHandlers)
                return Array.Empty<IPointOfSale>();

            var projector = new Projector();
            // The order is projected once and the same API object goes to every handler, together
            // with the storno flag.
            var order = projector.CreateFrom(baseOrder);

            return CallHandlers(billChequePosResolvingSubscriptions, "BillChequePosResolving", s =>
                {
                    // A handler may return null, meaning it offers no point of sale.
                    var pos = s.Handler.Invoke((order, isStorno));

                    if (pos == null)
                        return null;

                    // The returned point of sale is looked up by Id in ServerEntities, so callers
                    // get the server entity rather than the plugin's object. TryGet can still
                    // yield null for an unknown id.
                    return ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pos.Id);
                },
                pos => pos != null);
        }
        /// <summary>
        /// The culture pair is passed through unchanged, so handlers see both the culture and the UI
        /// culture.
        /// </summary>
        public void OnCurrentCultureChanged((System.Globalization.CultureInfo currentCulture, System.Globalization.CultureInfo currentUICulture) culture)
        {
            // Skips the call entirely when no plugin subscribed to culture changes.
            if (!HasCurrentCultureChangedHandlers)
                return;

            CallHandlers(currentCultureChangedSubscriptions, "CurrentCultureChanged", s => s.Handler.Invoke(culture));
        }

        #endregion INotificationsProvider implementation
    }
}
