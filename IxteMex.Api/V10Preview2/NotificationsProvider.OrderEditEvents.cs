/*
 * Forwards order-editing, deletion, card, cheque and culture events from the cash server to plugin
 * subscriptions in API form. Each method validates its input, skips all work when a Has...Handlers
 * check shows no subscribers, and builds API views of orders, items, users and payments with a
 * Projector. It then passes them to a CallHandlers or CallHandlersUntilHandled overload along with
 * the matching subscription collection and an event name. Results are returned to the caller as
 * string collections, a boolean or resolved points of sale.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Провайдер событий
	/// </summary>
	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		/// <summary>
		/// Обработчик события удаления распечатанных блюд
		/// </summary>
		/// <param name="baseOrder">Заказ</param>
		/// <param name="orderItemsId">Идентификаторы удаляемых блюд</param>
		/// <param name="deletionMethod">Метод удаления блюд</param>
		/// <param name="user">Пользователь</param>
		/// <param name="changeProgressBarMessage">Делегат обновления</param>
		public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage)
		{
			// The arguments are checked before the subscriber check, so a null argument throws
			// even when no plugin listens.
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));
			if (orderItemsId == null)
				throw new ArgumentNullException(nameof(orderItemsId));
			if (deletionMethod == null)
				throw new ArgumentNullException(nameof(deletionMethod));
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// With no subscribers, nothing is projected and no view manager is created.
			if (!HasBeforeDeletePrintedItemsHandlers)
				return Array.Empty<string>();

			// One projector serves the whole call: its OrdersPrices, OrdersDiscounts and
			// OrdersTaxes lookups feed every item projection, and the same instance is passed to
			// CallHandlers.
			Projector projector = new Projector();
			// The deletion method is converted once, and the same API object is shared by all
			// handlers.
			IDeletionMethod apiDeletionMethod = projector.CreateFrom(deletionMethod);

			// Фильтруем ROI по идентификаторам
			IOrderRootItem[] deletingRootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
				.ToArray();

			// Фильтруем модификаторы по идентификаторам
			IOrderModifierItem[] deletingModifierItems = baseOrder.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
						.Where(i => orderItemsId.Contains(i.Id))
						.Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
				.ToArray();

			// The user is projected once, outside the handler lambda, so handlers share one API
			// user instance.
			IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = projector.CreateFrom(user);

			// A using statement accepts a null reference and then disposes nothing, so handlers
			// may receive null as the view manager.
			using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// The root and modifier arrays are already materialised by ToArray, so each
				// handler sees the same fixed items rather than re-running the projections. An id
				// that matches neither a root item nor a choice binding entry simply yields
				// nothing.
				IReadOnlyCollection<string> handled = CallHandlers(
					beforeDeletePrintedItemsSubscriptions,
					"BeforeDeletePrintedItems",
					baseOrder,
					(s, order) => s.Handler.Invoke(new ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IViewManager>(order, deletingRootItems, deletingModifierItems, apiDeletionMethod, apiUser, viewManager)),
					projector);

				// Returning inside the using keeps the view manager alive until all handlers have
				// run, and disposes it before the caller gets the result.
				return handled;
			}
		}

		/// <summary>
		/// Обработчик события удаления нераспечатанных блюд
		/// </summary>
		/// <param name="baseOrder">Заказ</param>
		/// <param name="orderItemsId">Идентификаторы удаляемых блюд</param>
		/// <param name="user">Пользователь</param>
		/// <param name="changeProgressBarMessage">Делегат обновления</param>
		public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
		{
			// The same checks as the printed-items variant, without a deletion method.
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));
			if (orderItemsId == null)
				throw new ArgumentNullException(nameof(orderItemsId));
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// No subscribers means no projection work and an empty result.
			if (!HasBeforeDeleteNonPrintedItemsHandlers)
				return Array.Empty<string>();

			// Same filtering as for printed items: root items are matched by Id among top-level
			// Items. Modifiers are matched inside each root item's included children, and each is
			// projected with its parent's size.
			Projector projector = new Projector();

			// Фильтруем ROI по идентификаторам
			IOrderRootItem[] deletingRootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
				.ToArray();

			// Фильтруем модификаторы по идентификаторам
			IOrderModifierItem[] deletingModifierItems = baseOrder.Items
				.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
						.Where(i => orderItemsId.Contains(i.Id))
						.Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
				.ToArray();

			// Projected once, outside the handler lambda, so every handler receives the same API
			// user.
			IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = projector.CreateFrom(user);

			using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// The tuple literal carries no deletion method, unlike the printed-items event.
				IReadOnlyCollection<string> handled = CallHandlers(beforeDeleteNonPrintedItemsSubscriptions,
					"BeforeDeleteNonPrintedItems",
					baseOrder,
					(subscription, order) => subscription.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiUser, viewManager)),
					projector);

				// The view manager is disposed after this return value is computed.
				return handled;
			}
		}

		/// <summary>
		/// Обработчик события удаления заказа
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
		{
			// There is no Has...Handlers check here, so the user projection and view manager are
			// built even with no subscribers.
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			Projector projector = new Projector();

			IxteMexApiV10::IxteMex.Api.Data.Security.IUser apiUser = projector.CreateFrom(user);

			// The view manager is constructed directly with false, so unlike the other deletion
			// events it is never null.
			using (PluginViewManager viewManager = new PluginViewManager(changeProgressBarMessage, false))
			{
				// Handlers receive only the order, the user and the view manager.
				IReadOnlyCollection<string> handled = CallHandlers(
					beforeDeleteOrderSubscriptions,
					"BeforeDeleteOrder",
					baseOrder,
					(s, order) => s.Handler.Invoke((order, apiUser, viewManager)),
					projector);

				return handled;
			}
		}

		/// <summary>
		/// Обработчик события Сканирования карты
		/// </summary>
		public void OnCardScanning()
		{
			// An early exit when nobody subscribed.
			if (HasCardScanningHandlers == false)
				return;

			// The event carries no data, so VoidValue.Default stands in as the handler argument.
			CallHandlers(
				cardScanningSubscriptions,
				"CardScanning",
				s => s.Handler.Invoke(VoidValue.Default));
		}

		/// <summary>
		/// Обработчик события Ошибочного сканирования карты
		/// </summary>
		public void OnCardScanningFailed()
		{
			// An early exit when nobody subscribed.
			if (HasCardScanningFailedHandlers == false)
				return;

			// Like CardScanning, handlers receive VoidValue.Default.
			CallHandlers(
				cardScanningFailedSubscriptions,
				"CardScanningFailed",
				s => s.Handler.Invoke(VoidValue.Default));
		}

		/// <summary>
		/// Обработчик события Сканирования карты со считывателя
		/// </summary>
		/// <param name="data">Считанная информация</param>
		/// <param name="deviceType">Тип устройства</param>
		public bool OnCardScanned(string data, Brarovo.Framework.Common.CardProcessor.ReaderDeviceType deviceType)
		{
			// With no subscribers, the scan is reported as not handled.
			if (HasCardScannedHandlers == false)
				return false;

			// A null reading becomes an empty string, and the device type is mapped to its API
			// enum, so handlers never receive null data.
			var args = new IxteMexApiV10::IxteMex.Api.Data.Device.CardScannedEventArgs(data ?? string.Empty, deviceType.ToApi());
			// Both trailing lambdas pass each handler's boolean through unchanged. The method
			// returns true only when the collection from CallHandlers has at least one element.
			return CallHandlers(
				cardScannedSubscriptions,
				"CardScanned",
				s => s.Handler.Invoke(args),
				handled => handled,
				handled => handled).Any();
		}

		/// <summary>
		/// Обработчик события <see cref="INotifications.BillChequePosResolving" />.
		/// </summary>
		public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
		{
			// No subscribers gives an empty set of points of sale.
			if (!HasBillChequePosResolvingHandlers)
				return Array.Empty<IPointOfSale>();

			Projector projector = new Projector();
			// The order is projected once, and all handlers share that API order.
			IOrder order = projector.CreateFrom(baseOrder);

			var resolved = CallHandlers(
				billChequePosResolvingSubscriptions,
				"BillChequePosResolving",
				s => {
					// A handler returns an API point of sale; only its Id is used, to fetch the
					// server-side entity through TryGet.
					var pos = s.Handler.Invoke((order, isStorno));
					// A null from the handler stays null without any lookup.
					return pos == null
						? null
						: ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pos.Id);
				},
				pos => pos != null);

			// The second lambda tests the mapped server entity, not the handler's return value,
			// for null.
			return resolved;
		}

		/// <summary>
		/// Обработчик события скана ШК в редактировании заказа
		/// </summary>
		/// <param name="barcode">Считанный ШК</param>
		/// <param name="baseOrder">Заказ</param>
		/// <param name="token">Токен</param>
		/// <param name="changeProgressBarMessage">Делегат обновления</param>
		/// <returns>True - если ШК обработан</returns>
		public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// baseOrder.Id is read without a null check, so a null order throws
			// NullReferenceException. The helper supplies the order, operation service and view
			// manager to each handler, and its boolean is returned as is.
			return CallHandlersUntilHandled(
				orderEditBarcodeScannedSubscriptions,
				"OrderEditBarcodeScanned",
				baseOrder.Id,
				ExtensionPoints.OrderEditor,
				token,
				changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((barcode, order, os, vm)));
		}

		/// <summary>
		/// Событие карт ввода карточного счета в редактировании заказа
		/// </summary>
		/// <param name="card">Результат считывания</param>
		/// <param name="baseOrder">Заказ</param>
		/// <param name="token">Токен</param>
		/// <param name="changeProgressBarMessage">Делегат обновления</param>
		/// <returns>True - если карта обработана</returns>
		public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// The card result is converted by CardInputResultExtensions.ToApi inside the lambda,
			// so the conversion runs on each handler invocation.
			return CallHandlersUntilHandled(
				orderEditCardSlidedSubscriptions,
				"OrderEditCardSlided",
				baseOrder.Id,
				ExtensionPoints.OrderEditor,
				token,
				changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((Extensions.CardInputResultExtensions.ToApi(card), order, os, vm)));
		}

		/// <summary>
		/// Обработчик события перед проведением чека заказа
		/// </summary>
		/// <param name="orderId">Идентификатор заказа</param>
		/// <param name="paymentItems">Оплаты, проводимые чеком</param>
		/// <param name="token">Токен</param>
		/// <param name="changeProgressBarMessage">Делегат обновления</param>
		public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// There is no subscriber check here: the order is loaded and the payments are
			// projected on every call.
			Projector projector = new Projector();

			// The order is fetched from FrontEntities by id, because the payment projection needs
			// it as context.
			IBaseOrderEntity order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);

			// ToList materialises the payments before handlers run, so all handlers share one
			// list.
			List<IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem> apiPaymentItems =
				paymentItems.Select(p => projector.CreateFrom(p, order)).ToList();

			using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// This overload takes the PaymentScreen extension point, the order id and the lock
				// token, and hands each handler the API order and an operation service.
				IReadOnlyCollection<string> handled = CallHandlers(
					beforeDoChequeSubscriptions,
					"BeforeDoCheque",
					ExtensionPoints.PaymentScreen,
					orderId,
					token,
					(s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiPaymentItems, operationService, viewManager)),
					projector);

				// The view manager is disposed when this return leaves the using block.
				return handled;
			}
		}

		/// <summary>
		/// Обработчик события <see cref="INotifications.CurrentCultureChanged" />.
		/// </summary>
		public void OnCurrentCultureChanged((System.Globalization.CultureInfo currentCulture, System.Globalization.CultureInfo currentUICulture) culture)
		{
			// Handlers receive the culture and the UI culture together as one tuple.
			if (!HasCurrentCultureChangedHandlers)
				return;

			// The culture tuple is passed to each handler unchanged.
			CallHandlers(
				currentCultureChangedSubscriptions,
				"CurrentCultureChanged",
				s => s.Handler.Invoke(culture));
		}
	}
}
