extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Device;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;
using ApiRide = IxteMexApiV9::IxteMex.Api.Data.Brd.Ride;
using Document = IxteMexApiV9::IxteMex.Api.Data.Print.Document;
using IDeliveryOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IDocument = IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument;
using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
using IStatusBarItem = Brarovo.CashServer.Services.IStatusBarItem;
using IViewManager = IxteMexApiV9::IxteMex.Api.UI.IViewManager;
using OrganizationDetailsInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using PaymentSplitMode = IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode;
using Ride = Brarovo.CashServer.Services.Data.Ride;
using RideStatus = IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus;
using VatInvoiceOrderItem = IxteMexApiV9::IxteMex.Api.UI.VatInvoiceOrderItem;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	/// <summary>
	/// Предоставляет методы управления объектами.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Добавляет кнопку на карточку закрытого счета.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав. 
		/// </summary>
		/// <param name="caption">Заголовок кнопки.</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IViewManager"/>, <see cref="IOrder"/> и <see cref="ICashRegisterInfo"/>.</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Необходимо использовать, если требуется убрать кнопку</returns>
		private IDisposable AddButtonToClosedOrderScreen(string caption, Action<(IViewManager, IOrder, ICashRegisterInfo)> callback, [CanBeNull]string iconGeometry)
		{
			// The callback gets API projections of the closed order and of the cash register. The
			// view manager is disposed right after the navigation target is read. The target is
			// returned to the screen and logged only when it is set.
			return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(
				plugin.Name, caption,
				(order, changeMessage) =>
				{
					var projector = new Projector();
					using (var viewManager = new PluginViewManager(changeMessage, true))
					{
						callback((viewManager, projector.CreateFrom(order.Item1), projector.CreateFrom(order.Item2)));
						var s = viewManager.ScreenToNavigateAfterOperation;
						if (s != null)
							Log.Debug("Trying to navigate to " + s.ToLogString());
						return s;
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Добавляет кнопку на карточку прошедшего счета.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав. 
		/// </summary>
		/// <param name="caption">Заголовок кнопки.</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IViewManager"/>, <see cref="PastOrder"/> и <see cref="OrganizationDetailsInfo"/>.</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Необходимо использовать, если требуется убрать кнопку</returns>
		private IDisposable AddButtonToPastOrderScreen(string caption, Action<(IViewManager, PastOrder, OrganizationDetailsInfo)> callback, [CanBeNull]string iconGeometry)
		{
			// The same pattern as the closed-order button, but the past order and the organization
			// details are converted with extension methods instead of a Projector.
			return ServiceProviderFactory.Integrations.PastOrderScreenButtons.AddLegacy(
				plugin.Name, caption,
				(x, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage, true))
					{
						callback((viewManager, x.Item1.ToApiPastOrder(), x.Item2.ConvertToApi()));
						var s = viewManager.ScreenToNavigateAfterOperation;
						if (s != null)
							Log.Debug("Trying to navigate to " + s.ToLogString());
						return s;
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Добавляет кнопку на карточку возвратов
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку.На вход callback получает <see cref="IViewManager"/>, guid возврата и конфигурацию текущей кассы</param>
		/// <returns>Необходимо использовать для, если требуется убрать кнопку</returns>
		private IDisposable AddButtonToProductsReturnScreen(string caption, Action<(IViewManager, Guid, ICashRegisterInfo)> callback)
		{
			// The return id is passed to the callback unchanged. Only the cash register is
			// projected. This screen gets no icon.
			return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(
				plugin.Name, caption,
				(x, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage, true))
					{
						callback((viewManager, x.Item1, new Projector().CreateFrom(x.Item2)));
						var s = viewManager.ScreenToNavigateAfterOperation;
						if (s != null)
							Log.Debug("Trying to navigate to " + s.ToLogString());
						return s;
					}
				},
				null);
		}

		/// <summary>
		/// Добавляет кнопку на карточку просмотра/редактирования заказа.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав. 
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IOrder"/>, <see cref="IOperationService"/>, <see cref="IViewManager"/></param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Необходимо использовать, если требуется убрать кнопку</returns>
		private IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder, IOperationService, IViewManager)> callback, [CanBeNull]string iconGeometry)
		{
			return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(
				plugin.Name, caption,
				(order, changeMessage) =>
				{
					using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, order.Item2)))
					using (var viewManager = new PluginViewManager(changeMessage))
					{
						// The order is converted to its plug-in form, and an operation service on
						// the screen's lock token is passed along so the callback can change it.
						callback((new Projector().CreateFrom(order.Item1), operationService, viewManager));
						var s = viewManager.ScreenToNavigateAfterOperation;
						if (s != null)
							Log.Debug("Trying to navigate to " + s.ToLogString());
						return s;
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Добавляет кнопку на карточку документов.
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IDocument"/> и <see cref="IViewManager"/></param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Необходимо использовать, если требуется убрать кнопку</returns>
		private IDisposable AddButtonToDocumentsScreen(string caption, Action<(IDocument, IViewManager)> callback, [CanBeNull]string iconGeometry)
		{
			// Documents-screen callbacks give no navigation target, so Unit is returned.
			return ServiceProviderFactory.Integrations.DocumentsScreenButtons.AddLegacy(
				plugin.Name, caption,
				(document, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage, false))
					{
						callback((new Projector().CreateFrom(document), viewManager));
						return Unit.Default;
					}
				},
				iconGeometry);
		}
		
		/// <summary>
		/// Добавляет кнопку на карточку оплаты заказа.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав.
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной(присутствует лишь возможность установки данного флага, определять выбранность кнопки необходимо самостоятельно, используя FrontApi)</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IOrder"/>, <see cref="IOperationService"/>, <see cref="IViewManager"/></param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Идентификатор кнопки и объект для удаления кнопки. Необходимо использовать второе, если требуется убрать кнопку</returns>
		private (Guid, IDisposable) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, Action<(IOrder, IOperationService, IViewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry))> callback, [CanBeNull]string iconGeometry)
		{
			// This returns a button id together with the disposable. Pass the id to
			// UpdatePaymentScreenButtonState to change this button later.
			return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
				plugin.Name, caption, isChecked, isEnabled,
				(order, state, changeMessage) =>
				{
					using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, order.Item2)))
					using (var viewManager = new PluginViewManager(changeMessage))
					{
						callback((new Projector().CreateFrom(order.Item1), operationService, viewManager, state));
						return Unit.Default;	// аналог void
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Добавляет кнопку в меню Служебной службы ресторана.
		/// </summary>
		/// <param name="caption">Заголовок кнопки.</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку.</param>
		/// <returns>Возвращает <see cref="IDisposable"/>, необходим, если требуется убрать кнопку.</returns>
		private IDisposable AddButtonToWindowsServiceMenu(string caption, Action<IViewManager> callback)
		{
			// The service menu passes no order or change message. The callback gets a
			// WindowsServiceViewManager, which is disposed as soon as the callback returns.
			return ServiceProviderFactory.Integrations.PluginsWindowsServiceMenuButtons.AddLegacy(
				plugin.Name, caption,
				(_, __) =>
				{
					using (var viewManager = new WindowsServiceViewManager())
						callback(viewManager);
					return Unit.Default;
				},
				null);
		}

		/// <summary>
		/// Добавляет кнопку на карточку заказов на доставку.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав.
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной(присутствует лишь возможность установки данного флага, определять выбранность кнопки необходимо самостоятельно, используя FrontApi)</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IViewManager"/> и состояние кнопки</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Идентификатор кнопки и объект для удаления кнопки. Необходимо использовать второе, если требуется убрать кнопку</returns>
		private (Guid, IDisposable) AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, Action<(IViewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry))> callback, [CanBeNull]string iconGeometry)
		{
			// The deliveries screen passes no order to the callback, only the view manager and the
			// button state.
			return ServiceProviderFactory.Integrations.DeliveriesScreenButtons.Add(
				plugin.Name, caption, isChecked, isEnabled,
				(_, state, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage, false))
					{
						callback((viewManager, state));
						return Unit.Default;	// аналог void
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Обновляет состояние кнопки на карточке Доставки
		/// </summary>
		/// <param name="buttonId">Идентификатор кнопки</param>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		private static void UpdateDeliveriesScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, [CanBeNull]string iconGeometry = null)
		{
			// Parameters that are not given are passed on as null.
			ServiceProviderFactory.Integrations.DeliveriesScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
		}

		/// <summary>
		/// Добавляет кнопку на карточку заказа на доставку.
		/// Тот факт, что вы добавили кнопку, не означает что её обязательно увидит пользователь. Ваша кнопка может оказаться скрытой, а вы этого не узнаете, например, из-за настроек прав.
		/// </summary>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной(присутствует лишь возможность установки данного флага, определять выбранность кнопки необходимо самостоятельно, используя FrontApi)</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="callback">Обратный вызов, срабатывающий при нажатии на кнопку. На вход callback получает <see cref="IDeliveryOrder"/>, <see cref="IOperationService"/>, <see cref="IViewManager"/></param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		/// <returns>Идентификатор кнопки и объект для удаления кнопки. Необходимо использовать второе, если требуется убрать кнопку</returns>
		private (Guid, IDisposable) AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, Action<(IDeliveryOrder, IOperationService, IViewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry))> callback, [CanBeNull]string iconGeometry)
		{
			return ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.Add(
				plugin.Name, caption, isChecked, isEnabled,
				(order, state, changeMessage) =>
				{
					using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, order.Item2)))
					using (var viewManager = new PluginViewManager(changeMessage))
					{
						// The cast assumes the order on this screen converts to a delivery order.
						// Any other order type throws InvalidCastException here.
						callback((new Projector().CreateFrom(order.Item1), operationService, viewManager, state));
						return Unit.Default;	// аналог void
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Обновляет состояние кнопки на карточке Заказа на доставку
		/// </summary>
		/// <param name="buttonId">Идентификатор кнопки</param>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		private static void UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, [CanBeNull]string iconGeometry = null)
		{
			ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
		}

		/// <summary>
		/// Обновляет состояние кнопки на карточке Заказа/оплаты
		/// </summary>
		/// <param name="buttonId">Индентификатор кнопки</param>
		/// <param name="caption">Заголовок кнопки</param>
		/// <param name="isChecked">Флаг, обозначающий, что кнопка является выбранной</param>
		/// <param name="isEnabled">Флаг, обозначающий, нажимаемости кнопки</param>
		/// <param name="iconGeometry"> Geometry иконки. Пример: "M 0,0 L 0,50 L 50,50" </param>
		private static void UpdatePaymentScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, [CanBeNull]string iconGeometry = null)
		{
			ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
		}

		/// <summary>
		/// Добавляет строку в статусбар.
		/// </summary>
		/// <param name="text">Текст сообщения</param>
		/// <param name="isError">Пометить как ошибку: текст будет красного цвета</param>
		/// <param name="rank">Приоритет сообщения. С наибольшим приоритетом отображаются сообщения с наименьшим значением. Значение по умолчанию 128.</param>
		/// <param name="widthRate">Доля ширины статус бара, которую может занять сообщение. Значение по умолчанию 1.</param>
		/// <exception cref="System.ObjectDisposedException">Был вызван метод <see cref="IDisposable.Dispose"/> для переданного объекта.</exception>
		/// <returns>Для удаления сообщения вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.</returns>
		private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			// обрезаем сообщение по допустимой длине
			if (text.Length > 255)
				text = text.Substring(0, 255);

			// The text is already cut to at most 255 characters above. The item is registered
			// first and given its status afterwards, and the item itself is returned as the handle
			// that removes the message.
			IStatusBarItem statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
			statusBarItem.ChangeStatus(text, isError);
			return statusBarItem;
		}

		/// <summary>
		/// Регистрирует обработчик округления.
		/// </summary>
		/// <param name="handler">
		/// Обработчик, осуществляющий округление.
		/// Принимает <see cref="IOrder"/>, вычисленный, но неокруглённый.
		/// Возвращает значение, до которого следует округлить.
		/// </param >
		/// <returns>Для удаления обработчика вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.</returns>
		[ContractAnnotation("handler:notnull => notnull; handler:null => null")]
		private IDisposable RegisterCustomRoundingHandler(Func<IOrder, decimal> handler)
		{
			var result =
				ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(
					delegate(
						(IBaseOrder, IOrderPrices, IOrderTaxes,
							IReadOnlyCollection<IAppliedDiscountItem>, IReadOnlyCollection<IAppliedDiscountItem>)
							x)
					{
						var projector = new Projector();

						// The order may arrive either as an entity or as a builder. A builder is
						// turned into a base order first, so the projector always gets an entity.
						var orderEntity = x.Item1 as IBaseOrderEntity ?? ((IBaseOrderBuilder) x.Item1).ToBaseOrder();
						var order = projector.CreateFrom(orderEntity, x.Item2, x.Item3, x.Item4, x.Item5);

						// An exception from the add-on handler is logged and turned into an empty
						// Maybe. It does not propagate into the order calculation.
						try
						{
							return Maybe<decimal>.Return(handler(order));
						}
						catch (Exception e)
						{
							Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{orderEntity.Number} ({orderEntity.Id}): {e}");
							return Maybe<decimal>.Empty;
						}
					}, plugin.Name);

			// Null from TryRegister means a rounding handler is already registered. Only one can
			// be active at a time.
			if (result == null)
				throw new InvalidOperationException("Custom rounding handler has already been registered.");

			return result;
		}

		/// <summary>
		/// Регистрирует обработчик перед форматированием документа перед его печатью
		/// </summary>
		/// <param name="handler">
		/// Обработчик, принимающий и возрващающий <see cref="Document"/>.
		/// </param >
		/// <returns>Для удаления обработчика вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.</returns>
		[ContractAnnotation("handler:notnull => notnull; handler:null => null")]
		private IDisposable RegisterBeforeFormatDocumentHandler(Func<(Guid printerId, Document document), Document> handler)
		{
			// Each call turns the printer's markup into a Document for the handler, then turns
			// the handler's result back into markup.
			return ServiceProviderFactory.DevicesIntegrations.RegisterBeforeFormatDocumentHandler(
				(printerId, markup) => handler((printerId, markup)));
		}

		/// <summary>
		/// Регистрирует обработчик документа после его генерации
		/// </summary>
		/// <param name="handler">
		/// Обработчик, принимающий и возрващающий <see cref="Document"/>.
		/// </param >
		/// <returns>Для удаления обработчика вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.</returns>
		[ContractAnnotation("handler:notnull => notnull; handler:null => null")]
		private IDisposable RegisterAfterFormatDocumentHandler(Func<(Guid printerId, Document document), Document> handler)
		{
			// The same conversion in both directions as the before-format handler, applied after
			// the document is generated.
			return ServiceProviderFactory.DevicesIntegrations.RegisterAfterFormatDocumentHandler(
				(printerId, markup) => handler((printerId, markup)));
		}

		/// <summary>
		/// Регистрирует обработчик заполнения позиций заказа для электронного инвойса
		/// </summary>
		/// <param name="handler">
		/// Обработчик, принимающий заказ и предлагаемые позиции и возвращающий позиции <see cref="VatInvoiceOrderItem"/>.
		/// </param >
		/// <returns>Для удаления обработчика вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.</returns>
		[ContractAnnotation("handler:notnull => notnull; handler:null => null")]
		private IDisposable RegisterBuildEInvoiceOrderItemsHandler(Func<(IOrder order, Guid? shopAreaUuIDToShow, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? productUuId, decimal quantity, bool canReceiveEntireQuantity)> productsToPayForWithEInvoice, IReadOnlyCollection<VatInvoiceOrderItem> suggestedOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>> handler)
		{
				var result =
					ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(
						(x) =>
						{
							var projector = new Projector();
							var order = projector.CreateFrom(x.Item1);
							// Ids of the order's guests are collected with GuidComparer and used
							// as a lookup while converting the returned items back from the API
							// form.
							var orderGuests = new HashSet<Guid>(x.Item1.Guests.Select(g => g.Id), GuidComparer.Default);
							try
							{
								// If the handler returns null, null is passed on without
								// conversion. An exception from the handler also ends in null
								// after being logged.
								return handler((order, x.Item2, x.Item3.ToApiPaymentSplitMode(), x.Item4, x.Item5.Select(y => y.ConvertToApi()).ToList()))
									?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
							}
							catch (Exception e)
							{
								Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{x.Item1.Number} ({x.Item1.Id}): {e}");
								return null;
							}
						}, plugin.Name);

			// Null means a handler for e-invoice order items is already registered, so registering
			// a second one fails.
			if (result == null)
				throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");

			return result;
		}

		/// <summary>
		/// Регистрирует обработчик сообщений сканера штриходов.
		/// </summary>
		/// <param name="handler">обработчик, принимающий значение, полученное со сканера штрихкодов).</param>
		/// <returns>Для удаления обработчика вызовите метод <see cref="IDisposable.Dispose"/> для полученного объекта.
		/// Метод вернет null, в случае если обработчик с данным ключем уже зарегистрирован.</returns>
		[ContractAnnotation("handler:notnull => notnull; handler:null => null")]
		private IDisposable RegisterIdentifierCodeHandler(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableIdentifierCodeHandler handler)
		{
			// Null is rejected first, because the log line below reads the handler's key and
			// description.
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));
			Log.Info($"Registered IdentifierCodeHandler with key={handler.SourceKey}, description={handler.Description}");
			return
				ServiceProviderFactory.DevicesIntegrations.RegisterIdentifierCodeHandler(
					new IdentifierCodeHandlerWrapper(handler, Log, plugin));
		}

		private static IProduct GetProductByBarcode(string barcode, bool includeDeleted)
		{
			// The first product with a matching barcode value is returned, or null if there is
			// none. Deleted products are searched only when includeDeleted is true. If several
			// products share a barcode, which one comes first depends on the order GetAll returns
			// them in.
			if (includeDeleted)
				return Services.ServerEntities.GetAll<IProduct>(x => x.Barcodes.Any(y => y.First == barcode)).FirstOrDefault();
			else
				return Services.ServerEntities.GetAllNotDeleted<IProduct>(x => x.Barcodes.Any(y => y.First == barcode)).FirstOrDefault();
		}

		/// <summary>
		/// Меняет доставку доставке внешним курьером с указанными параметрами.
		/// </summary>
		/// <param name="authUser">Авторизованный пользователь (isolated-plugin не в силах получить его самостоятельно из-за участия механизма ремотинга)</param>
		/// <param name="rideId">Идентификатор доставки</param>
		/// <param name="courierName">Имя доставщика</param>
		/// <param name="courierPhone">Телефон доставщика</param>
		/// <param name="courierComment">Комментарий к доставке</param>
		/// <exception cref="DeliveryOrderEditException">Ошибки, возникающие при сохранении данных о доставке</exception>
		/// <exception cref="EntityNotFoundException">Доставка с указанным <see cref="rideId"/> не найдена</exception>
		/// <exception cref="ArgumentOutOfRangeException"><see cref="courierName"/>, <see cref="courierPhone"/> или <see cref="courierComment"/> превышают ограничения по длине</exception>
		private void ChangeRideExternalCourier(IUser authUser, Guid rideId, string courierName, string courierPhone, string courierComment)
		{
			// The ride id is used to find its delivery order. If none is found, the error names
			// the ride type, not the order type.
			IDeliveryOrderEntity order = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if (order == null)
			{
				throw new EntityNotFoundException(rideId, typeof(ApiRide));
			}

			// Length limits are 180 for the name, 40 for the phone and 1000 for the comment. They
			// are checked before locking, so input that is too long fails without touching the
			// order.
			EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), false, 180);
			EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), false, 40);
			EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), false, 1000);

			// The lock is taken without failing here. CheckLock then decides whether to continue.
			// The builder is created only after that check, so every edit happens while the order
			// is locked.
			using (ILockHolder _ = GetLockSilent(order))
			{
				CheckLock(_);
				IDeliveryOrderBuilder builder = order.CreateBuilder();

				// The order is saved only when the overload reports that the courier data changed,
				// so an unchanged courier causes no save.
				if (SetExternalCourierServiceData(builder, courierName, courierPhone, courierComment, authUser))
				{
					builder.ToBaseOrder().Save(_.LockedObjects);
				}
			}
		}

		/// <summary>
		/// Меняет статус доставки/заказа на доставку на новый
		/// </summary>
		/// <param name="authUser">Авторизованный пользователь (isolated-plugin не в силах получить его самостоятельно из-за участия механизма ремотинга)</param>
		/// <param name="rideId">Идентификатор доставки</param>
		/// <param name="newStatus">Новый статус доставки</param>
		/// <param name="newStatusDetails">Дополнительная информация о новом статусе доставки</param>
		/// <exception cref="DeliveryOrderEditException">Ошибки, возникающие при сохранении данных о доставке</exception>
		/// <exception cref="ArgumentOutOfRangeException"><see cref="newStatusDetails"/> превышает ограничения по длине</exception>
		/// <exception cref="EntityNotFoundException">Доставка с указанным <see cref="rideId"/> не найдена</exception>
		/// <exception cref="OperationFailedException">Не удалось задать статус доставки <see cref="RideStatus.Delivered"/>, так как для этого должен присутствовать привязанный клиент</exception>
		/// <exception cref="ArgumentOutOfRangeException"><see cref="newStatus"/> недопустимое значение</exception>
		/// <exception cref="ArgumentException">Для доставки с типом отличным от <see cref="RideStatus.ReadyForDelivery"/> <see cref="RideStatus.Delivery"/> и <see cref="RideStatus.ExternalDelivery"/> статус доставки <see cref="RideStatus.Delivery"/> или <see cref="RideStatus.ReadyForDelivery"/></exception>
		/// <exception cref="ArgumentException">Для доставки с типом отличным от <see cref="RideStatus.Problem"/> статус доставки <see cref="RideStatus.ProblemSolved"/></exception>
		/// <exception cref="ArgumentException">Для доставки с типом <see cref="RideStatus.Problem"/> статус доставки <see cref="RideStatus.Problem"/>, <see cref="RideStatus.Delivered"/> или <see cref="RideStatus.ProblemSolved"/></exception>
		private void ChangeRideStatus(IUser authUser, Guid rideId, RideStatus newStatus, string newStatusDetails)
		{
			// This uses the same lookup as the courier change: no delivery order for the ride
			// means EntityNotFoundException for the ride.
			IDeliveryOrderEntity order = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if (order == null)
			{
				throw new EntityNotFoundException(rideId, typeof(ApiRide));
			}

			// The current ride is read from the stored order, before any edit is made.
			Ride ride = order.Delivery.CurrentRide;
			// The API status is converted once and used both for the no-change comparison and for
			// setting the status.
			Brarovo.CashServer.Services.Data.Deliveries.RideStatus cashServerRideStatus = newStatus.ToCashServerRideStatus();
			// When the ride already has this status and these details, the method returns before
			// the length check, the lock and the save. A repeated call with the same values
			// therefore changes nothing and fires no event.
			if ((ride.Status == cashServerRideStatus) && (ride.StatusDetails == newStatusDetails))
				return;

			// The details are checked against the 1000-character limit only when a change is
			// actually needed.
			EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), false, 1000);

			using (ILockHolder _ = GetLockSilent(order))
			{
				CheckLock(_);
				IDeliveryOrderBuilder builder = order.CreateBuilder();
				ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(builder, cashServerRideStatus, newStatusDetails);
				// Only the two statuses named here by number also reset the external courier data
				// by passing null. Every other status leaves the courier data as it was.
				if (newStatus == (RideStatus)8 || newStatus == (RideStatus)7)
				{
					SetExternalCourierServiceData(builder, null, authUser);
				}

				// For Delivered, the delivered mark is attempted on the builder before the
				// ride-finished event fires below. The event then sees the builder with that
				// change already applied.
				if (newStatus == RideStatus.Delivered)
				{
					Services.Deliveries.TrySetDeliveryDelivered(builder);
				}

				if (newStatus == RideStatus.Delivered)
				{
					// The customer passed to the event is read from the builder's delivery, so it
					// reflects the edits made above.
					ServiceFactory.Instance.FrontEvents.FireDeliveryRideFinished(builder, authUser, builder.Delivery.GetCustomer());
				}
				// The order is saved once, after all builder changes, while the lock is still
				// held. If any step above throws, nothing is saved.
				builder.ToBaseOrder().Save(_.LockedObjects);
				Log.Debug($"Status of a ride with id = '{rideId}' of a delivery order #'{order.Number} {order.Id}' changed by plugin '{plugin.Name}'" +
						  $" from '{ride.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
			}
		}

		private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, string courierName, string courierPhone, string courierComment, IUser authUser)
		{
			// If name, phone and comment are all blank, null is passed on, which resets the
			// courier data. If any one of them is non-blank, all three are kept as given, blank
			// ones included.
			var externalCourier = courierName.IsNullOrWhiteSpace() &&	courierPhone.IsNullOrWhiteSpace() && courierComment.IsNullOrWhiteSpace() ?
				null :
				new ExternalCourier(courierName, courierPhone, courierComment);
			return SetExternalCourierServiceData(orderBuilder, externalCourier, authUser);
		}
	}
}
