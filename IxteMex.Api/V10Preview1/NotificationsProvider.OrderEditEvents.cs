/*
 * Forwards order-editing, deletion, card-scanning, cheque, point-of-sale and culture events from
 * the cash server to plugin subscribers through the versioned plugin API. Most entry points first
 * check a matching Has...Handlers flag and return an empty or false result when it is false.
 * Otherwise they use a new Projector to turn server entities into API objects, then pass them with
 * the subscription list and an event name to the shared CallHandlers or CallHandlersUntilHandled
 * helpers. Each view manager given to handlers is created in a using block, so it is disposed once
 * the handlers return.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Api;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.Operations;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Extensions;
	using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
	using IxteMex.Api.V10Preview1.Data;
	using IxteMex.Api.V10Preview1.Extensions;

	using IDeletionMethod = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeletionMethod;
	using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
	using IOrderModifierItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderModifierItem;
	using IOrderRootItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderRootItem;
	using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;

	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		/// <summary>
		/// Root items are the order's top-level items whose Id is in orderItemsId. Modifier items
		/// are the IChoiceBindingEntry children of any root item whose Id is in the list. For ids
		/// {A, M}, where A is a root item and M a modifier under root B, handlers get one root item
		/// A and one modifier M. Ids matching neither are ignored.
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(
			IBaseOrderEntity baseOrder,
			IReadOnlyCollection<Guid> orderItemsId,
			Brarovo.CashServer.Services.Data.IUser user,
			Action<string> changeProgressBarMessage)
		{
			// Arguments are checked before the handler flag, so a null argument throws even when
			// nothing is subscribed.
			if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
			if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
			if (user == null) throw new ArgumentNullException(nameof(user));

			// With no subscribers, the method returns before any projection work is done.
			if (!HasBeforeDeleteNonPrintedItemsHandlers)
				return Array.Empty<string>();

			// One Projector serves every item here and is also passed to CallHandlers, so all API
			// objects in this call come from the same instance.
			var projector = new Projector();
			var deletingRootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder],
					projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
				.ToArray();
			// Each modifier is projected with the size of the root item it belongs to, taken from
			// item.TryGetOrderItemSize().
			var deletingModifierItems = baseOrder.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
					.Where(i => orderItemsId.Contains(i.Id))
					.Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder],
						projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
				.ToArray();

			var apiUser = projector.CreateFrom(user);

			// GetViewManagerOrNull may give null; a using block on null skips disposal, so
			// handlers may receive a null view manager.
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// CallHandlers supplies the projected order as order, and the tuple cast makes the
				// argument match the handler's tuple type.
				return CallHandlers(beforeDeleteNonPrintedItemsSubscriptions, "BeforeDeleteNonPrintedItems", baseOrder,
					(s, order) => s.Handler.Invoke(((IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
						IUser, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager))(order, deletingRootItems, deletingModifierItems, apiUser,
						viewManager)), projector);
			}
		}

		/// <summary>
		/// Builds the same root and modifier item sets as OnBeforeDeleteNonPrintedItems, plus the
		/// projected deletion method.
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(
			IBaseOrderEntity baseOrder,
			IReadOnlyCollection<Guid> orderItemsId,
			IOrderDeletionMethod deletionMethod,
			Brarovo.CashServer.Services.Data.IUser user,
			Action<string> changeProgressBarMessage)
		{
			if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
			if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
			if (deletionMethod == null) throw new ArgumentNullException(nameof(deletionMethod));
			if (user == null) throw new ArgumentNullException(nameof(user));

			if (!HasBeforeDeletePrintedItemsHandlers)
				return Array.Empty<string>();

			var projector = new Projector();

			// The deletion method is projected once and shared by every handler.
			var apiDeletionMethod = projector.CreateFrom(deletionMethod);
			var deletingRootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder],
					projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
				.ToArray();
			var deletingModifierItems = baseOrder.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
					.Where(i => orderItemsId.Contains(i.Id))
					.Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder],
						projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
				.ToArray();

			var apiUser = projector.CreateFrom(user);

			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				return CallHandlers(beforeDeletePrintedItemsSubscriptions, "BeforeDeletePrintedItems", baseOrder,
					(s, order) => s.Handler.Invoke(((IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
						IDeletionMethod, IUser, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager))(order, deletingRootItems, deletingModifierItems,
						apiDeletionMethod, apiUser, viewManager)), projector);
			}
		}

		/// <summary>
		/// Unlike the item-deletion events, there is no handler-flag check here, and a
		/// PluginViewManager is always created rather than one that may be null.
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeDeleteOrder(
			IBaseOrderEntity baseOrder,
			Brarovo.CashServer.Services.Data.IUser user,
			Action<string> changeProgressBarMessage)
		{
			if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
			if (user == null) throw new ArgumentNullException(nameof(user));

			var projector = new Projector();

			var apiUser = projector.CreateFrom(user);

			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				return CallHandlers(beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder,
					(s, order) => s.Handler.Invoke(((IOrder, IUser, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager))(order, apiUser, viewManager)),
					projector);
			}
		}

		public void OnCardScanning()
		{
			if (!HasCardScanningHandlers)
				return;

			// Handlers take no payload, so VoidValue.Default is passed as the argument.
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
			if (!HasCardScannedHandlers)
				return false;

			// Null card data becomes an empty string before it reaches handlers, and the device
			// type is mapped to its API form.
			var args = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScannedEventArgs(data ?? string.Empty, deviceType.ToApi());
			// Returns true only when the collection built by CallHandlers from the handlers'
			// results is non-empty.
			return CallHandlers(cardScannedSubscriptions, "CardScanned", s => s.Handler.Invoke(args), handled => handled,
				handled => handled).Any();
		}

		public bool OnOrderEditBarcodeScanned(
			string barcode,
			IBaseOrder baseOrder,
			ILockedObjectsToken token,
			Action<string> changeProgressBarMessage)
		{
			// The helper gets the order id, the order-editor extension point and the lock token,
			// and supplies each handler with the order, os and vm; its bool is returned unchanged.
			return CallHandlersUntilHandled(orderEditBarcodeScannedSubscriptions, "OrderEditBarcodeScanned", baseOrder.Id,
				ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((barcode, order, os, vm)));
		}

		public bool OnOrderEditCardSlided(
			CardInputResult card,
			IBaseOrder baseOrder,
			ILockedObjectsToken token,
			Action<string> changeProgressBarMessage)
		{
			// card.ToApi() runs inside the lambda, so the card is converted again for each handler
			// invoked.
			return CallHandlersUntilHandled(orderEditCardSlidedSubscriptions, "OrderEditCardSlided", baseOrder.Id,
				ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((card.ToApi(), order, os, vm)));
		}

		public IReadOnlyCollection<string> OnBeforeDoCheque(
			Guid orderId,
			IReadOnlyCollection<IPaymentItem> paymentItems,
			ILockedObjectsToken token,
			Action<string> changeProgressBarMessage)
		{
			var projector = new Projector();
			// The order entity is loaded only to project the payment items; the helper gets
			// orderId separately and projects the order itself.
			var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
			// ToList with an explicit type argument makes the list typed as the API payment-item
			// interface.
			var apiPaymentItems =
				paymentItems.Select(p => projector.CreateFrom(p, order)).ToList<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem>();

			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// Handlers return nothing here; the string collection comes from the helper.
				return CallHandlers(beforeDoChequeSubscriptions, "BeforeDoCheque", ExtensionPoints.BeforeDoCheque, orderId, token, (s, apiOrder, operationService) =>
					{
						s.Handler.Invoke((apiOrder, apiPaymentItems, operationService, viewManager));
					}, projector);
			}
		}

		public IReadOnlyCollection<Brarovo.CashServer.Services.Data.IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
		{
			if (!HasBillChequePosResolvingHandlers)
				return Array.Empty<Brarovo.CashServer.Services.Data.IPointOfSale>();

			var projector = new Projector();
			// The order is projected once and the same API object goes to every handler.
			var order = projector.CreateFrom(baseOrder);

			return CallHandlers(billChequePosResolvingSubscriptions, "BillChequePosResolving", s =>
				{
					var pos = s.Handler.Invoke((order, isStorno));
					// A handler's API point of sale is mapped back to the server entity by Id. A
					// null from the handler, or a failed TryGet, gives null, which the pos != null
					// predicate then discards.
					return (pos != null) ? ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pos.Id) : null;
				}, pos => pos != null, null);
		}

		public void OnCurrentCultureChanged((System.Globalization.CultureInfo currentCulture, System.Globalization.CultureInfo currentUICulture) culture)
		{
			// With no subscribers, nothing is called.
			if (!HasCurrentCultureChangedHandlers)
				return;

			// Plugins receive the culture and the UI culture together as one tuple.
			CallHandlers(currentCultureChangedSubscriptions, "CurrentCultureChanged", s => s.Handler.Invoke(culture));
		}
	}
}
