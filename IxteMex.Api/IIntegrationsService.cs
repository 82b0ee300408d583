using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Payment;
using Brarovo.Framework.Common;

namespace IxteMex.Api
{
	/// <summary>
	/// Contract between the front end and plugins: each Register method returns an IDisposable
	/// whose disposal is how the plugin withdraws what it registered.
	/// </summary>
	internal interface IIntegrationsService
	{
		ScreenHandlers ScreenHandlers { get; }
		/// <summary>
		/// The key identifies the processor; failCallback supplies the exception to raise when the
		/// processor cannot be used.
		/// </summary>
		IDisposable RegisterPaymentProcessor(string key, IPaymentProcessorWrapper processor, Func<Exception> failCallback);
		// The same for the payment processors of API V7 and later (IxteMex.Api.Payment.IPaymentProcessorWrapper).
		IDisposable RegisterPaymentProcessor(string key, Payment.IPaymentProcessorWrapper processor, Func<Exception> failCallback);
		
		/// <summary>
		/// Button collections are typed by the context passed to the button and what it yields;
		/// Unit means no context or no result.
		/// </summary>
		PluginButtonCollection<Unit, IScreenToNavigate> PluginsMenuButtons { get; }

		/// <summary>
		/// Buttons that return an IScreenToNavigate can move the UI to another screen; those typed
		/// with Unit cannot.
		/// </summary>
		PluginButtonCollection<(IBaseOrderEntity order, ICashRegister cashRegister), IScreenToNavigate> ClosedOrderScreenButtons { get; }

		PluginButtonCollection<(PastOrder closedOrder, OrganizationDetailsInfo legalEntityDetails), IScreenToNavigate> PastOrderScreenButtons { get; }

		PluginButtonCollection<(Guid orderId, ICashRegister cashRegister), IScreenToNavigate> ProductsReturnScreenButtons { get; }

		PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), IScreenToNavigate> OrderEditScreenButtons { get; }

		PluginButtonCollection<IDocumentEntity, Unit> DocumentsScreenButtons { get; }

		PluginButtonCollection<Unit, Unit> PluginsWindowsServiceMenuButtons { get; }

		PluginButtonCollection<Unit, Unit> DeliveriesScreenButtons { get; }

		/// <summary>
		/// Receives the order together with its lock token, so a handler acts on objects the caller
		/// has already locked.
		/// </summary>
		PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), Unit> PaymentScreenButtons { get; }

		PluginButtonCollection<(IDeliveryOrderEntity order, ILockedObjectsToken objectsToken), Unit> DeliveryOrderEditScreenButtons { get; }

		/// <summary>
		/// Регистрация внешнего провайдера курьерских услуг 
		/// </summary>
		/// <param name="providerId">Идентификатор провайдера</param>
		/// <param name="getServicesCallback">Метод получения списка курьерских услуг (услуга, поддерживаются ли позже и ранжевые, картинка для кнопки, тултип картинки кнопки)</param>
		/// <param name="getOfferCallback">Метод получения предложения</param>
		IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<IReadOnlyList<(Guid Id, string Name, bool IsCustomDeliveryTimeAvailable, byte[] ImageBytes, string ToolTip)>> getServicesCallback, Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult> getOfferCallback, Func<Exception> failCallback);

		/// <summary>
		/// Регистрация внешнего провайдера поиска адресов
		/// </summary>
		/// <param name="handler">Обработчик (строка поиска -> список найденных позиций : (id, строка для отображения, улица, номер дома, долгота, широта, способ получения, детали))</param>
		IDisposable RegisterExternalAddressSearchProvider(Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>> handler, string pluginName);

		/// <summary>
		/// Регистрация внешнего поставщика данных о юр. лицах 
		/// </summary>
		/// <param name="handler">обработчик</param>
		IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ExternalCompanyInfo> handler, string pluginName);

		/// <summary>
		/// Регистрация внешнего обработчика округления цены блюд.
		/// Обратите внимание на то, что внешние системы лояльности могут самостоятельно округлять цены блюд в чеке.
		/// В таком случае данный обработчик не будет вызван.
		/// </summary>
		/// <param name="handler">Обработчик.
		/// Обработчик входные параметры:
		/// 1) Счет.
		/// 2) Цены заказа.
		/// 3) Налоги заказа на основной валюте.
		/// 4) Примененные к чеку скидки.
		/// 5) Примененные к блюдам скидки.
		/// Обработчик должен вернуть округленную цену заказа в основной валюте
		/// или
		/// отказаться возвращать округленную цену, в этом случае Maybe.Nothing
		/// </param>
		IDisposable TryRegisterCustomRoundingHandler(Func<
			(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItemsItems),
			Maybe<decimal>> handler, string pluginName);

		/// <summary>
		/// Регистрация внешнего обработчика для составления списка товаров в электронном счёт-фактуре (ЭСФ) и вычислении НДС по этим товарам
		/// </summary>
		/// <param name="handler">
		/// Обработчик.
		/// Обработчик входные параметры:
		/// 1) Переданный заказ.
		/// 2) Id рассчитываемого чека. Это необходимо для расчёта оплат.
		/// 3) Способ разделения заказа.
		/// 4) Список пар (id чека, сумма). Это для случая разделения заказа по чекам.
		/// 5) Список позиций для ЭСФ.
		/// Обработчик должен вернуть список позиций с НДС для ЭСФ
		/// </param>
		IDisposable TryRegisterBuildEInvoiceOrderItemsHandler(
			Func<(IBaseOrderEntity order, Guid? chequeId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? chequeId, decimal summa, bool isBonusCardPayment)> chequeSummas, IReadOnlyCollection<VatInvoiceOrderItem> orderItems), IReadOnlyCollection<VatInvoiceOrderItem>>
				handler, string pluginName);

		/// <summary>
		/// Регистрация обработчика, учитывающего ограничения внешнего сигнала для доставок, создаваемых в веб-меню.
		/// </summary>
		/// <param name="handler">Метод, принимающий доставку и возвращающий результат проверки условия.</param>
		/// <param name="pluginName">Имя плагина.</param>
		/// <remarks>
		/// Обработчик должен возвращать CheckConditionResult.Met в случае, когда переданная доставка удовлетворяет условию.
		/// </remarks>
		IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IDeliveryOrder, CheckConditionResult> handler, string pluginName);
	}
}
