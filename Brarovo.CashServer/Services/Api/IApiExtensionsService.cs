/*
 * Declares the contract through which cash-server code calls into plugins. It covers external
 * courier offers, company and address lookups, delivery checks, external payment operations,
 * screen button collections, order-item hooks, cross-plugin operation calls, notifications, and
 * rounding and e-invoice handlers. Every member is only declared, and the interface holds no state
 * of its own. Most payment members take an IExternalPaymentItem with a string key, a cash register
 * and a cashier. The non-silent ones also take an Action<string> through which the implementation
 * can pass progress text back. The Silently methods sit beside Pay, EmergencyCancelPayment and
 * ReturnPayment but differ from them in their parameters.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// Сервис взаимодействия с плагинами
    /// Контракты в пространстве имен Brarovo.CashServer.Services.Api
    /// использовать в плагинах как есть
    /// в модуле MainCash для обработки данные использовать классы с подмодуля Orders
    /// </summary>
    public interface IApiExtensionsService
    {
        #region ExternalCourierService

        bool HasActiveExternalCourierService { get; }
        string DeliveryEcsDefaultProviderId { get; }

        /// <summary>
        /// Each entry pairs a Guid id with a providerId string, the same two kinds of value
        /// GetExternalCourierOffer takes, along with a past-request flag and the service image as
        /// bytes or a URL.
        /// </summary>
        IEnumerable<(Guid id, string name, string providerId,
            bool requestableInThePast, byte[] image, string imageUrl)> GetExternalCourierServices();

        /// <summary>
        /// changeMessage is a callback the implementation can invoke with text while the offer is
        /// being obtained.
        /// </summary>
        DeliveryOfferChooserDialogResult GetExternalCourierOffer(
            DeliveryPoint deliveryPoint, Guid serviceId, string providerId, Action<string> changeMessage);

        #endregion

        #region ApiExtensionPackage

        /// <summary>
        /// Exposed as IObservable&lt;bool&gt; rather than a plain bool, so subscribers receive
        /// values over time instead of reading once.
        /// </summary>
        IObservable<bool> HasExternalCompanyInfoSearchProvider { get; }

        (ExternalCompanyInfo CompanyInfo, bool HasOtherErrors) GetExternalCompanyInfo(string search);

        bool HasWebDeliveryRestrictionsProvider { get; }

        CheckConditionResult CheckIfDeliveryAllowed(IDeliveryOrder deliveryOrder);

        /// <summary>
        /// Each match is a flat tuple of city, street, floor and decimal coordinates with a nested
        /// tuple of building details; zone is int? and may be null.
        /// </summary>
        IEnumerable<(
            string city,
            string cityType,
            string street,
            string streetType,
            decimal latitude,
            decimal longitude,
            string floor,
            (
                string extraPart,
                string gateNumber,
                string house,
                string housing,
                string liftNumber,
                string strucpart,
                int? zone)) > GetExternalAddressSearch(string search);

        INotificationsProvider Notifications { get; }
        IScreenHandlers ScreenHandlers { get; }

        /// <summary>
        /// Unlike Pay, this takes an order id but no sum, order builder or lock token.
        /// </summary>
        void CollectData(
            IExternalPaymentItem item,
            string key,
            Guid orderId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// Receives the order builder together with its ILockedObjectsToken, and a transactionId
        /// Guid that the cancel and return calls also take.
        /// </summary>
        void Pay(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// orderId is Guid? here, so the call can be made with no order.
        /// </summary>
        void EmergencyCancelPayment(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        void ReturnPayment(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// These button collections differ only in their IPluginButton type arguments:
        /// screen-specific data such as an order with its lock token, or Unit from System.Reactive
        /// where there is none, paired with IScreenToNavigate or Unit.
        /// </summary>
        IReadOnlyCollection<IPluginButton<Unit, IScreenToNavigate>> PluginsMenuButtons { get; }

        IReadOnlyCollection<IPluginButton<(IBaseOrderEntity order, ICashRegister orderCashRegister), IScreenToNavigate>> ClosedOrderScreenButtons { get; }

        IReadOnlyCollection<IPluginButton<(PastOrder PastOrder, OrganizationDetailsInfo CafeSessionInfo), IScreenToNavigate>> PastOrderScreenButtons { get; }

        IReadOnlyCollection<IPluginButton<(Guid ParentOrder, ICashRegister OrderCashRegister), IScreenToNavigate>> ProductsReturnScreenButtons { get; }

        IReadOnlyCollection<IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken Token), IScreenToNavigate>> OrderEditScreenButtons { get; }

        IReadOnlyCollection<IPluginButton<IDocumentEntity, Unit>> DocumentsScreenButtons { get; }

        /// <summary>
        /// Реактивная коллекция с кнопками для экрана оплат
        /// </summary>
        IReadOnlyObservableCollectionSlim<IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken Token), Unit>> PaymentScreenButtons { get; }

        /// <summary>
        /// Кнопки плагинов для меню плагинов раздела расширений в сервисном окне
        /// </summary>
        IReadOnlyCollection<IPluginButton<Unit, Unit>> PluginsWindowsServiceMenuButtons { get; }

        /// <summary>
        /// Реактивная коллекция с кнопками для экрана очереди заказов на доставку
        /// </summary>
        IReadOnlyObservableCollectionSlim<IPluginButton<Unit, Unit>> DeliveriesScreenButtons { get; }

        /// <summary>
        /// Реактивная коллекция с кнопками для экрана редактирования заказа на доставку
        /// </summary>
        IReadOnlyObservableCollectionSlim<IPluginButton<(IDeliveryOrderEntity Order, ILockedObjectsToken Token), Unit>> DeliveryOrderEditScreenButtons { get; }

        void OnPaymentAdded(
            IBaseOrderEntity order,
            ILockedObjectsToken token,
            IExternalPaymentItem item,
            string key,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// Returns bool, whereas OnPaymentAdded and OnPaymentDeleting, which take the same
        /// parameters, return nothing.
        /// </summary>
        bool OnPreliminaryPaymentEditing(
            IBaseOrderEntity order,
            ILockedObjectsToken token,
            IExternalPaymentItem item,
            string key,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        IObservable<UserEvent> JournalEventLogged { get; }

        /// <summary>
        /// Takes the same UserEvent type that the JournalEventLogged stream carries.
        /// </summary>
        void OnJournalEventLogged(UserEvent journalEvent);

        /// <summary>
        /// Both lookups take only the string payment key, with no item or order.
        /// </summary>
        bool CanProcessPaymentReturnWithoutOrder(string key);
        ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup(string key);

        /// <summary>
        /// Takes an IExternalPaymentType rather than an item; being an out parameter,
        /// bankTransactionDetails must be assigned by any implementation before a normal return.
        /// </summary>
        void ReturnPaymentWithoutOrder(
            IExternalPaymentType paymentType,
            string key,
            decimal sum,
            Guid? orderId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage,
            out IBankTransactionDetails bankTransactionDetails);

        /// <summary>
        /// Takes the order entity instead of an order builder and lock token, and has no progress
        /// callback.
        /// </summary>
        void PaySilently(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            IBaseOrderEntity order,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier);

        void EmergencyCancelPaymentSilently(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier);

        void ReturnPaymentSilently(
            IExternalPaymentItem item,
            string key,
            decimal sum,
            Guid? orderId,
            Guid transactionId,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);

        /// <summary>
        /// orderId is nullable here as well, matching the cancel and return calls.
        /// </summary>
        bool CanPaySilently(IExternalPaymentItem item, string key, decimal sum, Guid? orderId);

        /// <summary>
        /// These hooks receive an IBaseOrderBuilder and the ids of the affected order items; only
        /// the printed-item variant also gets an IOrderDeletionMethod.
        /// </summary>
        void ActionOnBeforeAddOrderItem(
            IBaseOrderBuilder orderBuilder,
            IReadOnlyCollection<Guid> orderItemIds,
            IUser user,
            Action<string> changeProgressBarMessage);

        void ActionOnBeforeDeletePrintedItem(
            IBaseOrderBuilder orderBuilder,
            IReadOnlyCollection<Guid> orderItemIds,
            IOrderDeletionMethod deletionMethod,
            IUser user);

        void ActionOnBeforeDeleteNonPrintedItem(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> orderItemIds, IUser user);

        /// <summary>
        /// Request and response are raw byte arrays; exceptionFactory builds an Exception from an
        /// int and a string.
        /// </summary>
        byte[] CallExternalOperation(
            int pluginModuleId,
            string serviceName,
            string operationName,
            byte[] request,
            string callerPluginName,
            int callerPluginModuleId,
            Guid callerTerminalId,
            Func<int, string, Exception> exceptionFactory);

        void InvokeExternalNotification(
            string notificationName,
            string data,
            string callId,
            bool remoteInvoke);

        /// <summary>
        /// Maybe&lt;decimal&gt; lets the result carry no value, a case callers must handle.
        /// </summary>
        Maybe<decimal> TryCallCustomRoundingHandler(
            IBaseOrder order,
            IOrderPrices prices,
            IOrderTaxes taxes,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts);

        bool HasBuildEInvoiceOrderItemsHandler { get; }

        /// <summary>
        /// Each guests entry holds an optional id, a decimal sum and an isGuest flag; selectedGuest
        /// is nullable too.
        /// </summary>
        IReadOnlyCollection<VatInvoiceOrderItem> TryCallBuildEInvoiceOrderItemsHandler(
            IBaseOrderEntity order,
            Guid? selectedGuest,
            IReadOnlyCollection<(Guid? id, decimal sum, bool isGuest)> guests,
            IReadOnlyCollection<VatInvoiceOrderItem> orderItems);
        #endregion
        /// <summary>
        /// Declared outside the ApiExtensionPackage region, but takes the same parameters as
        /// OnPaymentAdded.
        /// </summary>
        void OnPaymentDeleting(
            IBaseOrderEntity order,
            ILockedObjectsToken token,
            IExternalPaymentItem item,
            string key,
            ICashRegister cashRegister,
            IUser cashier,
            Action<string> changeProgressBarMessage);
    }
}
