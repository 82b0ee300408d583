using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7Preview7.Data;
using IxteMex.Api.V7Preview7.Data.Screens;
using IxteMex.Api.V7Preview7.Extensions;
using Brarovo.Framework.Common;
using CloseCafeSessionScreen = IxteMex.Api.V7Preview7.Data.Screens.CloseCafeSessionScreen;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IOrderModifierItem = IxteMex.Api.Data.Orders.IOrderModifierItem;
using IOrderRootItem = IxteMex.Api.Data.Orders.IOrderRootItem;
using IScreen = IxteMex.Api.Data.Screens.IScreen;
using OpenCafeSessionScreen = IxteMex.Api.V7Preview7.Data.Screens.OpenCafeSessionScreen;
using UnknownScreen = IxteMex.Api.V7Preview7.Data.Screens.UnknownScreen;

namespace IxteMex.Api.V7Preview7
{
	// ReSharper disable once UnusedMember.Global
	// ReSharper disable once ClassNeverInstantiated.Global
	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		/// <summary>
		/// Регистрация обработчика, который выполняется при открытии кассовой смены.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. (Тип делегата должен наследоваться RemotableAction{IReceiptPrinter,IViewManager})</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnCafeSessionOpening(RemotableAction<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(cafeSessionOpeningSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на события открытия кассовой смены.
		/// </summary>
		public bool HasCafeSessionOpeningHandlers => cafeSessionOpeningSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется при закрытии кассовой смены.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. (Тип делегата должен наследоваться RemotableAction{IReceiptPrinter,IViewManager})</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnCafeSessionClosing(RemotableAction<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(cafeSessionClosingSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на события закрытия кассовой смены.
		/// </summary>
		public bool HasCafeSessionClosingHandlers => cafeSessionClosingSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется перед переходом на экран оплаты.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<(IOrder order, IxteMex.Api.Data.Organization.IPointOfSale pointOfSale, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager, IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext context)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед переходом на экран оплаты.
		/// </summary>
		public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется перед печатью программного чека.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат - сообщение об отмене действия. null или пустая строка - не отменять.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<(IOrder order, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCookingItem> rootItems, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(beforeServiceChequeSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед печатью программного чека.
		/// </summary>
		public bool HasBeforeServiceChequeHandlers => beforeServiceChequeSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется после печати программного чека.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnServiceChequePrinted(RemotableAction<(IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(serviceChequePrintedSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие после печати программного чека.
		/// </summary>
		public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется при печати фискального чека (предчека).
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат - сообщение об отмене действия. null или пустая строка - не отменять.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBeforeOrderBill(RemotableAction<(IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(beforeOrderBillSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед печатью фискального чека (предчека).
		/// </summary>
		public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который будет вызван при печати фискального чека (предчека).
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат должен содержать нефискальные напечатанные блоки.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, IxteMex.Api.Data.Cheques.BillCheque> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(billChequePrintingSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие печати фискального чека.
		/// </summary>
		public bool HasBillChequePrintingHandlers => billChequePrintingSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который будет вызван при печати чека для кассы.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат должен содержать данные для касс.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, IxteMex.Api.Data.Cheques.CashCheque> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(cashChequePrintingSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие печати чека для кассы.
		/// </summary>
		public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется при сторнировании заказа.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnOrderStorned(RemotableAction<(IOrder order, Guid newOrderId)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(orderStornedSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие после сторнирования заказа.
		/// </summary>
		public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется после разделения заказа по кассам.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(Guid baseOrderId, Guid[] newOrderIds)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие после разделения заказа по кассам.
		/// </summary>
		public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется перед удалением напечатанных блюд.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат - сообщение об отмене действия. null или пустая строка - не отменять.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBeforeDeletePrintedItem(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> deletingRootItems, IReadOnlyCollection<IOrderModifierItem> deletingConfigurationItems, IxteMex.Api.Data.Orders.IDeletionMethod deletionMethod, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(beforeDeletePrintedItemSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед удалением напечатанных блюд.
		/// </summary>
		public bool HasBeforeDeletePrintedItemHandlers => beforeDeletePrintedItemSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется перед удалением всего заказа.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться. Его результат - сообщение об отмене действия. null или пустая строка - не отменять.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед удалением всего заказа.
		/// </summary>
		public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется при сканировании штрихкода в окне редактирования заказа.
		/// </summary>
		/// <param name="handler">Обработчик, который будет вызван. (Тип делегата должен наследоваться RemotableFunc{(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), Boolean})</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string barcode, IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager), bool> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие сканирования штрихкода в окне редактирования заказа.
		/// </summary>
		public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется при прокатывании карты в окне редактирования заказа.
		/// </summary>
		/// <param name="handler">Обработчик, который будет вызван. (Тип делегата должен наследоваться RemotableFunc{(CardInputDialogResult card, IOrder order, IOperationService operationService, IViewManager viewManager), Boolean})</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(IxteMex.Api.Data.View.CardInputDialogResult card, IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager), bool> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие прокатывания карты в окне редактирования заказа.
		/// </summary>
		public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который будет вызван при необходимости получения торговой точки для фискального чека.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder order, bool isStorno), IxteMex.Api.Data.Organization.IPointOfSale> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(billChequePosResolvingSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие определения торговой точки для фискального чека.
		/// </summary>
		public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

		/// <summary>
		/// Регистрация обработчика, который выполняется перед печатью чека.
		/// </summary>
		/// <param name="handler">Обработчик, который будет выполняться.</param>
		/// <param name="plugin">Плагин, который пытается подписаться.</param>
		/// <returns>Disposable объект, возвращением которого можно отменить регистрацию обработчика.</returns>
		internal IDisposable SubscribeOnBeforeDoCheque(RemotableAction<(IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager)> handler, Ipc.IPluginHost plugin)
		{
			return Subscribe(beforeDoChequeSubscriptions, handler, plugin);
		}

		/// <summary>
		///  Есть ли подписки на событие перед печатью чека.
		/// </summary>
		public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

		private static ILog Log => LazyLog.Value;

		public IObservable<IScreen> ScreenChanged => screenChanged;

		public void NotifyOnUnknownScreenChanged()
		{
			// Screen notifications build projections only when there is an observer. This skips
			// projection work when nobody listens.
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new UnknownScreen());
		}

		public void NotifyOnAdditionalOperationsScreenChanged()
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new AdditionalOperationsScreen());
		}

		public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
		{
			if (!screenChanged.HasObservers)
				return;

			// The cast requires the passed order to also be an IBaseOrderEntity. Otherwise
			// InvalidCastException is thrown to the caller.
			screenChanged.OnNext(new OrderEditScreen { Order = new Projector().CreateFrom((IBaseOrderEntity)order) });
		}

		public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new ClosedOrderScreen { Order = new Projector().CreateFrom((IBaseOrderEntity)order) });
		}

		public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new DeliveryOrderEditScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
		}

		public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new UnmodifiableDeliveryOrderScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
		}

		public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new ReserveEditScreen { Reserve = new Projector().CreateFrom(reserve, customer) });
		}

		public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new OrderPayScreen { Order = new Projector().CreateFrom(order) });
		}

		public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new OpenCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
		}

		public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new CloseCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
		}

		public void NotifyOnLockScreenChanged()
		{
			if (!screenChanged.HasObservers)
				return;

			screenChanged.OnNext(new LockScreen());
		}

		public IObservable<IOrder> OrderBillCancelled => orderBillCancelled;

		public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
		{
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));

			// Unlike the screen notifications this always projects, even without observers.
			// Observer exceptions from OnNext propagate to the caller.
			orderBillCancelled.OnNext(new Projector().CreateFrom(baseOrder));
		}

		public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			// The printer and view manager are disposed only after all handlers have finished. The
			// view manager is null when no progress callback is given, so handlers must accept a
			// null IViewManager.
			using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
					CallHandlers(cafeSessionOpeningSubscriptions,
						"CafeSessionOpening",
						s => s.Handler.Invoke((printer, viewManager)));
		}
		
		public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
					CallHandlers(cafeSessionClosingSubscriptions,
						"CafeSessionClosing",
						s => s.Handler.Invoke((printer, viewManager)));
		}
		
		public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
		{
			// Here a view manager is always created, even if changeProgressBarMessage is null,
			// unlike the GetViewManagerOrNull paths.
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
				using (var contextWrapper = new OperationContexts.NavigatingToPaymentScreenOperationContext(context))
				return CallHandlers(
					navigatingToPaymentScreenSubscriptions,
					"NavigatingToPaymentScreen",
					ExtensionPoints.NavigatingToPaymentScreen,
					baseOrder.Id,
					pointOfSale,
					token,
					(s, order, apiPointOfSale, operationService) =>
						s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
		}

		public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// The early return skips projecting the order when nobody listens.
			if (beforeServiceChequeSubscriptions.Count == 0)
				return Array.Empty<string>();

			// This projector is passed to CallHandlers so the order is projected with the same
			// price and discount tables as the items.
			var projector = new Projector();
			// Only items whose Id is in orderItemsId are projected. Items that project to
			// something other than an IOrderCookingItem are silently skipped by OfType.
			var rootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder]))
				.OfType<IxteMex.Api.Data.Orders.IOrderCookingItem>()
				.ToArray<IxteMex.Api.Data.Orders.IOrderCookingItem>();

			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
				return CallHandlers(
					beforeServiceChequeSubscriptions,
					"BeforeServiceCheque",
					baseOrder,
					(subscription, order) => subscription.Handler.Invoke((order, rootItems, viewManager)),
					projector);
		}

		public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
				CallHandlers(
					serviceChequePrintedSubscriptions,
					"ServiceChequePrinted",
					ExtensionPoints.ServiceChequePrinted,
					baseOrder.Id,
					token,
					(s, order, operationService) => s.Handler.Invoke((order, operationService, viewManager)));
		}

		public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
				return CallHandlers(
					beforeOrderBillSubscriptions,
					"BeforeOrderBill",
					ExtensionPoints.BeforeOrderBill,
					baseOrder.Id,
					token,
					(s, order, operationService) => s.Handler.Invoke((order, operationService, viewManager)));
		}

		public IReadOnlyCollection<BillCheque> OnBillChequePrinting(Guid orderId)
		{
			// Null cheques are filtered out before mapping. Each plugin's non-fiscal blocks become
			// one BillCheque, in subscription order.
			return CallHandlers(
				billChequePrintingSubscriptions,
				"BillChequePrinting",
				s => s.Handler.Invoke(orderId),
				cheque => cheque != null)
				.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
				.ToList();
		}

		public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
		{
			// The result is materialized once as a list, so the two Select calls below enumerate
			// the same handler results rather than calling the plugins twice.
			var handlersResults = CallHandlers(
				cashChequePrintingSubscriptions,
				"CashChequePrinting",
				s => s.Handler.Invoke(orderId),
				cheque => cheque != null);
			// BeforeCheque and AfterCheque are taken from each plugin's result at the same
			// positions, keeping the two sequences aligned.
			return new CashRegisterChequeExtensions(
				handlersResults.Select(x => x.BeforeCheque),
				handlersResults.Select(x => x.AfterCheque));
		}

		public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
		{
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));

			// The order is projected only when someone is subscribed. The null check on baseOrder
			// runs first, so a null order throws even with no subscribers.
			if (orderStornedSubscriptions.Count == 0)
				return;

			var order = new Projector().CreateFrom(baseOrder);

			CallHandlers(
				orderStornedSubscriptions,
				"OrderStorned",
				s => s.Handler.Invoke((order, newOrderId)));
		}

		public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
		{
			// Only newOrderIds is checked. baseOrder is dereferenced inside the handler lambda, so
			// a null order shows up as a handler failure, and each subscriber is removed in turn.
			if (newOrderIds == null)
				throw new ArgumentNullException(nameof(newOrderIds));

			CallHandlers(
				orderSplittedByCashRegistersSubscriptions,
				"OrderSplittedByCashRegisters",
				s => s.Handler.Invoke((baseOrder.Id, newOrderIds)));
		}

		public bool HasBeforeDeletePrintedItemsHandlers => HasBeforeDeletePrintedItemHandlers;

		public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage)
		{
			if (!HasBeforeDeletePrintedItemsHandlers)
				return Array.Empty<string>();

			// The projector is shared with CallHandlers for the same reason as in
			// OnBeforeServiceCheque.
			var projector = new Projector();
			var apiDeletionMethod = projector.CreateFrom(deletionMethod);

			var deletingRootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder]))
				.ToArray();

			// Modifier entries are searched among the children included by WithIncludedChildren as
			// well as top-level items. The same id list selects both the root items and the
			// modifiers being deleted.
			var deletingModifierItems = baseOrder.Items
				.WithIncludedChildren()
				.OfType<IChoiceBindingEntry>()
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder]))
				.ToArray();

			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
				return CallHandlers(
					beforeDeletePrintedItemSubscriptions,
					"BeforeDeletePrintedItem",
					baseOrder,
					(subscription, order) => subscription.Handler.Invoke(
						(order,
							deletingRootItems,
							deletingModifierItems,
							apiDeletionMethod,
							viewManager)),
					projector);
		}

		public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
		{
			// A null projector makes the order overload create its own projector.
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
				return CallHandlers(
					beforeDeleteOrderSubscriptions,
					"BeforeDeleteOrder",
					baseOrder,
					(subscription, order) => subscription.Handler.Invoke((order, viewManager)),
					null);
		}

		public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			return CallHandlersUntilHandled(
				orderEditBarcodeScannedSubscriptions,
				"OrderEditBarcodeScanned",
				baseOrder.Id,
				ExtensionPoints.OrderEditor,
				token,
				changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((barcode, order, os, vm)));
		}

		public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			return CallHandlersUntilHandled(
				orderEditCardSlidedSubscriptions,
				"OrderEditCardSlided",
				baseOrder.Id,
				ExtensionPoints.OrderEditor,
				token,
				changeProgressBarMessage,
				(s, order, os, vm) => s.Handler.Invoke((card.ToApi(), order, os, vm)));
		}

		public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
				return CallHandlers(
					beforeDoChequeSubscriptions,
					"BeforeDoCheque",
					ExtensionPoints.BeforeDoCheque,
					orderId,
					token,
					(s, order, operationService) => s.Handler.Invoke((order, operationService, viewManager)));
		}

		public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
		{
			// The early return avoids projecting the order when there are no handlers.
			if (!HasBillChequePosResolvingHandlers)
				return Array.Empty<IPointOfSale>();

			var projector = new Projector();
			var order = projector.CreateFrom(baseOrder);
			return CallHandlers(
				billChequePosResolvingSubscriptions,
				"BillChequePosResolving",
				s =>
				{
					// A plugin that returns null has no opinion and is filtered out. Otherwise the
					// returned point's Id is looked up among server entities. An unknown Id gives
					// null, which is also dropped, so the result holds only resolvable points in
					// handler order.
					var handlerResult = s.Handler.Invoke((order, isStorno));
					if (handlerResult == null)
						return null;

					return ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(handlerResult.Id);
				},
				pos => pos != null);
		}

		public void OnCurrentCultureChanged((CultureInfo oldValue, CultureInfo newValue) culture)
		{
		}

		/// <summary>
		/// Non-printed item deletion is not dispatched to plugins of this API level. It reports no
		/// handlers and never cancels.
		/// </summary>
		public bool HasBeforeDeleteNonPrintedItemsHandlers => false;

		public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
		{
			return Array.Empty<string>();
		}

		public bool HasBeforeOrganizationDetailsEditedHandlers => false;

		public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage)
		{
			return false;
		}

		public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
		{
		}

		public bool HasPaymentScreenUpdatedHandlers => false;

		public bool HasBeforePaymentAddedHandlers => false;

		public bool OnBeforePaymentAddedHasErrors(IPaymentItem paymentItem, Guid orderId, Action<string> changeProgressBarMessage)
		{
			return false;
		}

		public void NotifyConnectionToMainTerminalChanged(bool isConnected)
		{
		}

		#region call handlers

		private bool CallHandlers<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			ExtensionPoints extensionPoints,
			Guid orderId,
			IPointOfSale pointOfSale,
			ILockedObjectsToken token,
			Action<Subscription<THandler>, IOrder, IxteMex.Api.Data.Organization.IPointOfSale, IOperationService> invoke)
			where THandler : class
		{
			// With no subscribers navigation is allowed, and the order entity is not loaded at
			// all.
			if (subscriptions.Count == 0)
				return true;

			// A plugin that cancels by throwing OperationCanceledException returns false. It is
			// logged at debug level and stays subscribed. The result is true only if every
			// remaining handler returned true. Handlers that threw anything else are dropped and
			// yield no result, so they do not block navigation.
			return CallHandlers(
					subscriptions,
					eventName,
					subscription =>
					{
						try
						{
							// The order is re-read and projected anew for each plugin. This way a
							// plugin sees the changes earlier plugins made through their operation
							// service.
							var order = new Projector().CreateFrom(GetOrderEntity(orderId, pointOfSale, token));
							var apiPointOfSale = new IxteMex.Api.Data.Organization.PointOfSale(new Projector().CreateFrom(pointOfSale));
							using (var operationServiceFront = new OperationServiceFrontWrapper(pointOfSale, subscription.Plugin, extensionPoints, token))
							{
								invoke(subscription, order, apiPointOfSale, operationServiceFront.OperationService);
							}
							return true;
						}
						catch (OperationCanceledException ocex)
						{
							Log.DebugFormat(
								"Plugin “{0}” has cancelled {1}: {2}",
								subscription.Plugin.Name,
								eventName,
								ocex.Message);
							return false;
						}
					})
				.All(result => result);
		}

		private IReadOnlyCollection<string> CallHandlers<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			ExtensionPoints extensionPoints,
			Guid orderId,
			ILockedObjectsToken token,
			Action<Subscription<THandler>, IOrder, IOperationService> invoke)
			where THandler : class
		{
			if (subscriptions.Count == 0)
				return Array.Empty<string>();

			return CallHandlers(
					subscriptions,
					eventName,
					subscription =>
					{
						try
						{
							// Cancelling by OperationCanceledException turns the exception message
							// into a cancellation message. Success returns null, and the filter
							// drops null and empty results. So the returned collection holds only
							// the reasons given by plugins that cancelled.
							var pointOfSale = ServiceFactory.Instance.ServerEntities.Get<IPointOfSale>(cafePointOfSaleId);
							var order = new Projector().CreateFrom(GetOrderEntity(orderId, pointOfSale, token));
							using (var operationServiceFront = new OperationServiceFrontWrapper(pointOfSale, subscription.Plugin, extensionPoints, token))
							{
								invoke(subscription, order, operationServiceFront.OperationService);
							}
							return null;
						}
						catch (OperationCanceledException ocex)
						{
							Log.DebugFormat(
								"Plugin “{0}” has cancelled {1}: {2}",
								subscription.Plugin.Name,
								eventName,
								ocex.Message);
							// An OperationCanceledException with an empty message does not count
							// as a cancellation, because the filter below drops it.
							return ocex.Message;
						}
					},
					cancellationMessage => !String.IsNullOrEmpty(cancellationMessage));
		}

		/// <summary>Вызов всех обработчиков.</summary>
		private static void CallHandlers<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			Action<Subscription<THandler>> invoke)
			where THandler : class
		{
			// Subscription removal on failure still applies to these fire-and-forget events.
			CallHandlers(
				subscriptions,
				eventName,
				subscription =>
				{
					invoke(subscription);
					// Unit is a placeholder result. No filter is given, so the results are
					// collected but then discarded.
					return Unit.Default;
				},
				null);
		}

		/// <summary>Вызов всех обработчиков.</summary>
		private static IReadOnlyCollection<string> CallHandlers<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			IBaseOrderEntity baseOrder,
			Action<Subscription<THandler>, IOrder> invoke,
			Projector projector = null)
			where THandler : class
		{
			if (subscriptions.Count == 0)
				return Array.Empty<string>();

			// The order is projected once and the same projection is shared by all handlers.
			// Callers that already built items with a projector pass it in, so the items and the
			// order come from one projector.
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
						catch (OperationCanceledException ocex)
						{
							Log.DebugFormat(
								"Plugin “{0}” has cancelled {1}: {2}",
								subscription.Plugin.Name,
								eventName,
								ocex.Message);
							return ocex.Message;
						}
					},
					cancellationMessage => !String.IsNullOrEmpty(cancellationMessage));
		}

		/// <summary>Вызов всех обработчиков.</summary>
		/// <param name="invoke">Делегат вызова обработчика. Нужен для перехвата любых исключений.</param>
		/// <param name="filter">Для фильтрации результатов.</param>
		/// <param name="stopCondition">Если результат вызова <paramref name="stopCondition"/> равен <c>true</c>, то
		/// результат считается окончательным, и остальные обработчики вызваны не будут.
		/// </param>
		private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			Func<Subscription<THandler>, TResult> invoke,
			Func<TResult, bool> filter = null,
			Func<TResult, bool> stopCondition = null)
			where THandler : class
		{
			// Core dispatcher used by every event. Handlers run one at a time in the collection's
			// order. Each result passes through filter (null keeps all) into the returned list.
			// When stopCondition is true the loop breaks, so later plugins are not called. With
			// zero subscriptions the result is an empty list.
			if (subscriptions == null) throw new ArgumentNullException(nameof(subscriptions));
			if (eventName == null) throw new ArgumentNullException(nameof(eventName));
			if (invoke == null) throw new ArgumentNullException(nameof(invoke));

			var results = new List<TResult>();

			foreach (var subscription in subscriptions)
			{
				try
				{
					Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
					var result = invoke(subscription);
					Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

					// The filter runs before stopCondition, so a result that stops the loop is
					// still added to the list when it passes the filter.
					if (filter == null || filter(result))
						results.Add(result);
					if (stopCondition != null && stopCondition(result))
						break;
				}
				catch (Exception ex)
				{
					// The dispatch goes on with the next subscription after a failure, and a
					// failed handler contributes no result.
					Log.WarnFormat(
						"Exception in “{0}” plugin's handler for “{1}”: {2}",
						subscription.Plugin.Name,
						eventName,
						ex);

					// Any exception other than those the invoke delegates catch unsubscribes the
					// plugin from this event, so one failing handler stops it for every later call
					// too. The handler is removed while the collection is being enumerated, so the
					// collection must tolerate removal during iteration.
					subscriptions.Remove(subscription);
				}
			}

			return results;
		}

		private bool CallHandlersUntilHandled<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName,
			Guid orderId,
			ExtensionPoints extensionPoints,
			ILockedObjectsToken token,
			Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IOrder, IOperationService, IxteMex.Api.UI.IViewManager, bool> invoke)
			where THandler : class
		{
			// Filter and stopCondition are both "handled", so only a true result is kept and it
			// ends the loop. The list therefore holds at most one true, and SingleOrDefault yields
			// false when no plugin handled the input. With no subscribers the answer is also
			// false.
			return CallHandlers(
				subscriptions,
				eventName,
				subscription =>
				{
					// Unlike the other order overloads there is no catch for
					// OperationCanceledException here. A cancelling handler goes to the generic
					// catch and is unsubscribed.
					var pointOfSale = ServiceFactory.Instance.ServerEntities.Get<IPointOfSale>(cafePointOfSaleId);
					var order = new Projector().CreateFrom(GetOrderEntity(orderId, pointOfSale, token));
					// Each plugin gets its own operation service bound to its host and a fresh
					// view manager. Both are disposed as soon as that plugin's handler returns.
					using (var operationServiceFront = new OperationServiceFrontWrapper(pointOfSale, subscription.Plugin, extensionPoints, token))
						using (var viewManager = new PluginViewManager(changeProgressBarMessage))
							return invoke(
								subscription,
								order,
								operationServiceFront.OperationService,
								viewManager);
				},
				handled => handled,
				handled => handled
			).SingleOrDefault();
		}

		#endregion call handlers

		private static IDisposable Subscribe<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers,
			THandler handler,
			Ipc.IPluginHost plugin)
			where THandler : class
		{
			// The handler is checked here before anything is added. The plugin is checked by the
			// Subscription constructor, so a null plugin never reaches AddResource.
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			var subscription = new Subscription<THandler>(handler, plugin);
			handlers.Add(subscription);
			// Removal is tied to the plugin's resources as well as the returned disposable.
			// Unloading the plugin therefore unsubscribes it even if the plugin never disposes the
			// token.
			var disposable = Disposable.Create(() => handlers.Remove(subscription));
			plugin.AddResource(disposable);

			// The wrapped disposable goes back to the plugin across the remoting boundary.
			// Disposing it removes exactly this one subscription.
			return new IxteMex.Api.Extensions.RemotableDisposable(disposable);
		}
		
		private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
		{
			// A null view manager is passed to handlers when there is no progress callback. The
			// using statements accept a null resource.
			return changeProgressBarMessage == null ? null : new PluginViewManager(changeProgressBarMessage);
		}

		#region fields

		/// <summary>
		/// Конструктор.
		/// </summary>
		public NotificationsProvider()
		{
			cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)>>>();
			cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)>>>();
			navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IxteMex.Api.UI.IViewManager, IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext)>>>();
			beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCookingItem>, IxteMex.Api.UI.IViewManager)>>>();
			serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)>>>();
			beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)>>>();
			billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMex.Api.Data.Cheques.BillCheque>>>();
			cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMex.Api.Data.Cheques.CashCheque>>>();
			orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, Guid)>>>();
			orderSplittedByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(Guid, Guid[])>>>();
			beforeDeletePrintedItemSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.UI.IViewManager)>>>();
			beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IxteMex.Api.UI.IViewManager)>>>();
			orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<(string barcode, IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager), bool>>>();
			orderEditCardSlidedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<(IxteMex.Api.Data.View.CardInputDialogResult card, IOrder order, IOperationService operationService, IxteMex.Api.UI.IViewManager viewManager), bool>>>();
			billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<(IOrder order, bool isStorno), IxteMex.Api.Data.Organization.IPointOfSale>>>();
			beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)>>>();
			screenChanged = new Subject<IScreen>();
			orderBillCancelled = new Subject<IOrder>();
		}

		/// <summary>
		/// The logger is created lazily on first use, not when the type loads.
		/// </summary>
		private static readonly LazyObject<ILog> LazyLog = new LazyObject<ILog>(() => Brarovo.Framework.Common.LogFactory.Instance.GetLogger<NotificationsProvider>());

		#endregion fields

		/// <summary>
		/// This pairs a handler with the plugin host that owns it. The plugin name is used in log
		/// messages and the host in operation services. Both are required, non-null and immutable.
		/// </summary>
		private sealed class Subscription<THandler>
		{
			public Subscription(THandler handler, Ipc.IPluginHost plugin)
			{
				if (handler == null)
					throw new ArgumentNullException(nameof(handler));
				if (plugin == null)
					throw new ArgumentNullException(nameof(plugin));

				Handler = handler;
				Plugin = plugin;
			}

			public THandler Handler { get; }

			public Ipc.IPluginHost Plugin { get; }
		}
	}
}
