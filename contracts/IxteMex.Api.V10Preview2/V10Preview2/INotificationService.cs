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

namespace IxteMex.Api.V10Preview2
{
    /// <summary>
    /// The notification service of the preview V10Preview2: another member set than
    /// <c>IxteMex.Api.INotificationService</c> of IxteMex.Api.V10 (the preview's NotificationService
    /// implements this one; its files find it first from their namespace IxteMex.Api.V10Preview2).
    /// </summary>
    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IRole>> RoleChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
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
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        object InitializeLifetimeService();
        IObservable<decimal> ChangeSumChangedInternal { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true);
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<IReadOnlyList<IUser>> UserSessionChanged { get; }
        IObservable<IUser> CurrentUserChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
        IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler);
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; }
        IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IxteMex.Api.UI.IViewManager, IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> NavigatingToPaymentScreen { get; }
        IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IxteMex.Api.UI.IViewManager, IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> handler);
        INotification<ValueTuple<IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IxteMex.Api.UI.IViewManager>> PaymentScreenUpdated { get; }
        IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IxteMex.Api.UI.IViewManager>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager>> BeforeServiceCheque { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>> ServiceChequePrinted { get; }
        IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager >> BeforeOrderBill { get; }
        IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager>> handler);
        INotification<ValueTuple<Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager>> BeforeOrderBillWithOrderId { get; }
        IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<ValueTuple<Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager>> handler);
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        IDisposable SubscribeOnBillChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ChequeExtensions> handler);
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        IDisposable SubscribeOnCashChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ShortenedChequeExtensions> handler);
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        IDisposable SubscribeOnDocumentInvoicePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<IDocument, ChequeExtensions> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, Guid, IxteMex.Api.Data.Security.IUser>> OrderStorned { get; }
        IDisposable SubscribeOnOrderStorned(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, Guid, IxteMex.Api.Data.Security.IUser>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Brd.IReserve, Guid>> ReserveRestored { get; }
        IDisposable SubscribeOnReserveRestored(IRemotableAction<ValueTuple<IxteMex.Api.Data.Brd.IReserve, Guid>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMex.Api.Data.Security.IUser>> OrderSplittedByCashRegisters { get; }
        IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMex.Api.Data.Security.IUser>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager>> BeforeAddOrderItems { get; }
        IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager>> handler);
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> BeforeDeletePrintedItems { get; }
        IDisposable SubscribeOnBeforeDeletePrintedItems( IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> handler);
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> BeforeDeleteNonPrintedItems { get; }
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>> handler);
        INotification<ValueTuple<IOrder, IUser, IViewManager>> BeforeDeleteOrder { get; }
        IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<ValueTuple<IOrder, IUser, UI.IViewManager>> handler);
        INotification<VoidValue> CardScanning { get; }
        IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler);
        INotification<VoidValue> CardScanningFailed { get; }
        IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler);
        INotification<CardScannedEventArgs, bool> CardScanned { get; }
        IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler);
        INotification<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool> OrderEditBarcodeScanned { get; }
        IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<ValueTuple<string, IOrder, IOperationService, UI.IViewManager>, bool> handler);
        INotification<ValueTuple<CardInputDialogResult, IOrder, IOperationService, IViewManager>, bool> OrderEditCardSlided { get; }
        IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<ValueTuple<CardInputDialogResult, IOrder, IOperationService, UI.IViewManager>, bool> handler);
        INotification<ValueTuple<IOrder, bool>, IPointOfSale> BillChequePosResolving { get; }
        IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<ValueTuple<IOrder, bool>, IPointOfSale> handler);
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> BeforeDoCheque { get; }
        IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> handler);
        INotification<ValueTuple<IOrder, UI.IViewManager>> BeforeOrganizationDetailsEdited { get; }
        IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<ValueTuple<IOrder, UI.IViewManager>> handler);
        INotification<ValueTuple<CultureInfo, CultureInfo>> CurrentCultureChanged { get; }
        IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<ValueTuple<CultureInfo, CultureInfo>> handler);
        INotification<ValueTuple<IPaymentItem, IOrder, UI.IViewManager>> BeforePaymentAdded { get; }
        IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<ValueTuple<IPaymentItem, IOrder, UI.IViewManager>> handler);
        INotification<ValueTuple<IOrder, IOrder, IOperationService, UI.IViewManager>> ChildOrderCreated { get; }
        IDisposable SubscribeOnChildOrderCreated(IRemotableAction<ValueTuple<IOrder, IOrder, IOperationService, UI.IViewManager>> handler);
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler);
        INotification<ValueTuple<IOrder, IViewManager, IOperationService>> BeforeProceedOrderPayment { get; }
        IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<ValueTuple <IOrder, IViewManager, IOperationService>> handler);
        INotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
        IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> handler);
        INotification<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean> ConfirmEInvoiceNumberProcessed { get; }
        IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean> handler);
        INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> PartialOrderItemsRemovalTypeSelected { get; }
        IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> handler);
        INotification<ValueTuple<Guid, Guid>> RemovalTypeSelected { get; }
        IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, Guid>> handler);
        INotification<ValueTuple<IDeliveryOrder, IViewManager>> BeforeDeliverySend { get; }
        IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<ValueTuple <IDeliveryOrder, IViewManager>> handler);
    }
}
