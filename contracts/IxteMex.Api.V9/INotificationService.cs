using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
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
        INotification<(IOrder, Guid, IUser)> OrderStorned { get; }
        INotification<(IReserve, Guid)> ReserveRestored { get; }
        INotification<(IOrder, Guid[], IUser)> OrderSplittedByCashRegisters { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> BeforeAddOrderItems { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> BeforeDeletePrintedItems { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<(string scannedBarcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<(IOrder order, bool isRefInvoice), IPointOfSale> BillChequePosResolving { get; }
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        INotification<(IOrder order, IViewManager viewManager)> BeforeOrganizationDetailsEdited { get; }
        INotification<(CultureInfo oldCulture, CultureInfo newCulture)> CurrentCultureChanged { get; }
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> BeforePaymentAdded { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
        INotification<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; }
        INotification<(IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> NavigatingToPaymentScreen { get; }
        INotification<(IPaymentScreenUpdatedContext, IViewManager)> PaymentScreenUpdated { get; }
        INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> BeforeServiceCheque { get; }
        INotification<(IOrder, IOperationService, IViewManager)> ServiceChequePrinted { get; }
        INotification<(IOrder, IUser, IOperationService, IViewManager)> BeforeOrderBill { get; }
        INotification<Guid, ChequeExtensions> BillChequePrinting { get; }
        INotification<Guid, ShortenedChequeExtensions> CashChequePrinting { get; }
        INotification<IDocument, ChequeExtensions> DocumentInvoicePrinting { get; }
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> ChildOrderCreated { get; }
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        INotification<(Guid Id, bool Result), bool> ConfirmEInvoiceNumberProcessed { get; }
        INotification<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> PartialOrderItemsRemovalTypeSelected { get; }
        INotification<(Guid ItemId, Guid RemovalTypeId)> RemovalTypeSelected { get; }
        INotification<(IOrder order, IViewManager viewManager, IOperationService operationService)> BeforeProceedOrderPayment { get; }
        INotification<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
        IDisposable SubscribeOnPreliminaryOrdersChange(Action<EntityChangedEventArgs<IPreliminaryOrder>> subscriber);
        IDisposable SubscribeOnProductStocksChange(Action<EntityChangedEventArgs<IProductStocksList>> subscriber);
        IDisposable SubscribeOnDeliveryCancelCausesChange(Action<EntityChangedEventArgs<IDeliveryCancelCause>> subscriber);
        IDisposable SubscribeOnReservesChange(Action<EntityChangedEventArgs<IReserve>> subscriber);
        IDisposable SubscribeOnRegionsChange(Action<EntityChangedEventArgs<IRegion>> subscriber);
        IDisposable SubscribeOnCitiesChange(Action<EntityChangedEventArgs<ICity>> subscriber);
        IDisposable SubscribeOnStreetsChange(Action<IEnumerable<IStreet>> subscriber);
        IDisposable SubscribeOnClientsChange(Action<IEnumerable<IClient>> subscriber);
        IDisposable SubscribeOnMarketingCampaignTypesChange(Action<EntityChangedEventArgs<IMarketingSource>> subscriber);
        IDisposable SubscribeOnPaymentTypesChange(Action<EntityChangedEventArgs<IPaymentType>> subscriber);
        IDisposable SubscribeOnDonationTypesChange(Action<EntityChangedEventArgs<IDonationType>> subscriber);
        IDisposable SubscribeOnTaxCategoriesChange(Action<EntityChangedEventArgs<ITaxCategory>> subscriber);
        IDisposable SubscribeOnCafeSessionChange(Action<EntityChangedEventArgs<ICafeSession>> subscriber);
        IDisposable SubscribeOnWaiterTeamChange(Action<EntityChangedEventArgs<IWaiterTeam>> subscriber);
        IDisposable SubscribeOnStopListsChange(Action<VoidValue> subscriber);
        IDisposable SubscribeOnDeliverySettingsChange(Action<IDeliverySettings> subscriber);
        IDisposable SubscribeOnAutoAdditionSettingsChange(Action<IAutoAdditionSettings> subscribe);
        IDisposable SubscribeOnQuickLabelsChange(Action<VoidValue> subscriber);
        IDisposable SubscribeOnTerminalGroupsChange(Action<ITerminalsGroup> subscriber);
        IDisposable SubscribeOnRestaurantChange(Action<IRestaurant> subscriber);
        IDisposable SubscribeOnUsersChange(Action<IUser> subscriber);
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<(IOrder order, IUser employee)> OrderBillCancelled { get; }
        IObservable<bool> ConnectionToMainTerminalChanged { get; }
        IObservable<VoidValue> StopListProductsRemainingAmountsChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged { get; }
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler);
        IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler);
        IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)> handler);
        IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler);
        IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler);
        IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler);
        IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder, Guid, IUser)> handler);
        IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve, Guid)> handler);
        IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder, Guid[], IUser)> handler);
        IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler);
        IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> handler);
        IObservable<decimal> ChangeSumChangedInternal { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData);
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal { get; }
        IObservable<EntityChangedEventArgs<IRole>> RoleChanged { get; }
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged { get; }
        IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged { get; }
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string scannedBarcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder order, bool isRefInvoice), IPointOfSale> handler);
        IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<(Guid Id, bool Result), bool> handler);
        IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> handler);
        IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<(Guid ItemId, Guid RemovalTypeId)> handler);
        IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler);
        IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler);
        IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler);
        IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler);
        IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler);
        IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> handler);
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler);
        IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler);
        IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> handler);
        IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext operationContext, IViewManager viewManager)> handler);
    }
}
