using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.View;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    /// <summary>
    /// The notification service of the preview V10Preview1: another member set than V10's
    /// (the preview's NotificationService implements this one).
    /// </summary>
    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliverySettings>> DeliverySettingsChanged { get; }
        IObservable<EntityChangedEventArgs<IAutoAdditionSettings>> AutoAdditionSettingsChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliverySettings>> FrontDeliverySettingsChanged { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<EventArgs> QuickMenuUpdated { get; }
        IObservable<IReadOnlyList<IxteMex.Api.Data.Security.IUser>> UserSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.Security.IUser>> PersonalSessionChanged { get; }
        IObservable<IxteMex.Api.Data.Security.IUser> CurrentUserChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminalsGroup>> TerminalGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurant>> RestaurantChanged { get; }
        IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<decimal> ChangeSumChangedInternal { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true);
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal { get; }
        IObservable<EntityChangedEventArgs<IRole>> RoleChanged { get; }
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged { get; }
        IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged { get; }
        IObservable<EntityChangedEventArgs<IMeasuringUnit>> MeasuringUnitChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTag>> ProductTagChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupChanged { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> CafeSessionOpening { get; }
        IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> handler);
        INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> CafeSessionClosing { get; }
        IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> handler);
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> NavigatingToPaymentScreen { get; }
        IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> handler);
        INotification<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> PaymentScreenUpdated { get; }
        IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> handler);
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> BeforeServiceCheque { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> handler);
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> ServiceChequePrinted { get; }
        IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> handler);
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> BeforeOrderBill { get; }
        IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> handler);
        INotification<ValueTuple<Guid, IUser, IOperationService, IViewManager>> BeforeOrderBillWithOrderId { get; }
        IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<ValueTuple<Guid, IUser, IOperationService, IViewManager>> handler);
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        IDisposable SubscribeOnBillChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ChequeExtensions> handler);
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        IDisposable SubscribeOnCashChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ShortenedChequeExtensions> handler);
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        IDisposable SubscribeOnDocumentInvoicePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<IDocument, ChequeExtensions> handler);
        INotification<ValueTuple<IOrder, Guid, IUser>> OrderStorned { get; }
        IDisposable SubscribeOnOrderStorned(IRemotableAction<ValueTuple<IOrder, Guid, IUser>> handler);
        INotification<ValueTuple<IReserve, Guid>> ReserveRestored { get; }
        IDisposable SubscribeOnReserveRestored(IRemotableAction<ValueTuple<IReserve, Guid>> handler);
        INotification<ValueTuple<IOrder, Guid[], IUser>> OrderSplittedByCashRegisters { get; }
        IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<ValueTuple<IOrder, Guid[], IUser>> handler);
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> BeforeAddOrderItems { get; }
        IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> handler);
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> BeforeDeletePrintedItems { get; }
        IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler);
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)> handler);
        INotification<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler);
        INotification<VoidValue> CardScanning { get; }
        IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler);
        INotification<VoidValue> CardScanningFailed { get; }
        IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler);
        INotification<CardScannedEventArgs, bool> CardScanned { get; }
        IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler);
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        INotification<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        INotification<(IOrder order, bool isPreCheque), IPointOfSale> BillChequePosResolving { get; }
        IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isPreCheque), IPointOfSale> handler);
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> handler);
        INotification<(IOrder order, IViewManager viewManager)> BeforeOrganizationDetailsEdited { get; }
        IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler);
        INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> CurrentCultureChanged { get; }
        IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo oldCulture, CultureInfo currentCulture)> handler);
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> BeforePaymentAdded { get; }
        IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler);
        INotification<ValueTuple<IOrder, IOrder, IOperationService, UI.IViewManager>> ChildOrderCreated { get; }
        IDisposable SubscribeOnChildOrderCreated(IRemotableAction<ValueTuple<IOrder, IOrder, IOperationService, UI.IViewManager>> handler);
        INotification<IDictionary<String, String>, IReadOnlyCollection<String>> BeforeCustomDataClear { get; }
        IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<String, String>, IReadOnlyCollection<String>> handler);
        INotification<ValueTuple<IOrder, IViewManager, IOperationService>> BeforeProceedOrderPayment { get; }
        IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<ValueTuple <IOrder, IViewManager, IOperationService>> handler);
        INotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
        IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> handler);
        INotification<ValueTuple<Guid, Boolean>, Boolean> ConfirmEInvoiceNumberProcessed { get; }
        IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<ValueTuple<Guid, Boolean>, Boolean> handler);
        INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>> PartialOrderItemsRemovalTypeSelected { get; }
        IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, Decimal>>, Guid>> handler);
        INotification<ValueTuple<Guid, Guid>> RemovalTypeSelected { get; }
        IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, Guid>> handler);
        INotification<ValueTuple<IDeliveryOrder, IViewManager>> BeforeDeliverySend { get; }
        IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<ValueTuple <IDeliveryOrder, IViewManager>> handler);
        object InitializeLifetimeService();
    }
}
