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
    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IMeasuringUnit>> MeasuringUnitListChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> ProductSizesListChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTag>> ProductTagsListChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupsListChanged { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> ModifierSchemasListChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypesListChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrdersChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> ClientPriceCategoriesChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypesChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardsChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCausesChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReservesChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionsChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CitiesChanged { get; }
        IObservable<IEnumerable<IStreet>> StreetsChanged { get; }
        IObservable<IEnumerable<IClient>> ClientsChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourcesChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypesChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypesChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoriesChanged { get; }
        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionsChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> TeamsChanged { get; }
        IObservable<IUser> UserChanges { get; }
        IObservable<VoidValue> FrontBalancesUpToDateChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged { get; }
        IObservable<VoidValue> QuickLabelsChanged { get; }
        IObservable<ITerminalsGroup> TerminalGroupsListChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<(IOrder, IUser)> OrderBillCancelled { get; }
        IObservable<bool> ConnectionToMainTerminalChanged { get; }
        IObservable<VoidValue> StopListProductsRemainingAmountsChanged { get; }
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> BeforeServiceCheque { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler);
        INotification<(IOrder, IOperationService, IViewManager)> ServiceChequePrinted { get; }
        IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler);
        INotification<(IOrder order, IUser diningRoomManager, IOperationService operationService, IViewManager viewManager)> BeforeOrderBill { get; }
        IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)> handler);
        INotification<(Guid, IUser, IOperationService, IViewManager)> BeforeOrderBillWithOrderId { get; }
        IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<(Guid, IUser, IOperationService, IViewManager)> handler);
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        IDisposable SubscribeOnBillChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ChequeExtensions> handler);
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        IDisposable SubscribeOnCashChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, ShortenedChequeExtensions> handler);
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        IDisposable SubscribeOnDocumentInvoicePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<IDocument, ChequeExtensions> handler);
        INotification<(IOrder order, Guid reserveId, IUser user)> OrderStorned { get; }
        IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder, Guid, IUser)> handler);
        INotification<(IReserve reserve, Guid newReserveId)> ReserveRestored { get; }
        IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve, Guid)> handler);
        INotification<(IOrder order, Guid[] newOrderIds, IUser user)> OrderSplittedByCashRegisters { get; }
        IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder, Guid[], IUser)> handler);
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> compoundItemsComponents, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> BeforeAddOrderItems { get; }
        IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler);
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> BeforeDeletePrintedItems { get; }
        IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> handler);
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
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<(IOrder Order, bool IsClosingOrderTask), IPointOfSale> BillChequePosResolving { get; }
        INotification<ValueTuple<IOrder, IViewManager, IOperationService>> BeforeProceedOrderPayment { get; }
        IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<ValueTuple <IOrder, IViewManager, IOperationService>> handler);
        INotification<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
        IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> handler);
        INotification<ValueTuple<Guid, bool>, bool> ConfirmEInvoiceNumberProcessed { get; }
        IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<ValueTuple<Guid, bool>, bool> handler);
        INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> PartialOrderItemsRemovalTypeSelected { get; }
        IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> handler);
        INotification<ValueTuple<Guid, Guid>> RemovalTypeSelected { get; }
        IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, Guid>> handler);
        INotification<ValueTuple<IDeliveryOrder, IViewManager>> BeforeDeliverySend { get; }
        IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<ValueTuple <IDeliveryOrder, IViewManager>> handler);
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, UI.IViewManager>> handler);
        IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<ValueTuple<IOrder, IUser, UI.IViewManager>> handler);
        INotification<VoidValue> CardScanning { get; }
        IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler);
        INotification<VoidValue> CardScanningFailed { get; }
        IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler);
        INotification<CardScannedEventArgs, bool> CardScanned { get; }
        IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler);
        IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<ValueTuple<string, IOrder, IOperationService, UI.IViewManager>, bool> handler);
        IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<ValueTuple<CardInputDialogResult, IOrder, IOperationService, UI.IViewManager>, bool> handler);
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
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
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
        IObservable<IProduct> ProductChanged { get; }
        IObservable<IReadOnlyList<IUser>> UserSessionChanged { get; }
        IObservable<IUser> CurrentUserChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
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
        INotification<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen { get; }
        IDisposable SubscribeOnNavigatingToPaymentScreen( IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> handler);
        INotification<(IPaymentScreenUpdatedContext, IViewManager)> PaymentScreenUpdated { get; }
        IDisposable SubscribeOnPaymentScreenUpdated( IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler);
    }
}
