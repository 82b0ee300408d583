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
        INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> CurrentCultureChanged { get; }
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
        INotification<(Guid orderGuid, bool success), bool> ConfirmEInvoiceNumberProcessed { get; }
        INotification<(Guid orderId, IReadOnlyCollection<(Guid, decimal)> submittedOrderItems, Guid removalTypeId)> PartialOrderItemsRemovalTypeSelected { get; }
        INotification<(Guid orderGuid, Guid removalTypeGuid)> RemovalTypeSelected { get; }
        INotification<(IOrder order, IViewManager viewManager, IOperationService operationService)> BeforeProceedOrderPayment { get; }
        INotification<(Guid orderGuid, IViewManager viewManager), GetEInvoiceNumberResult> GetEInvoiceNumber { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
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
        IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged { get; }
        IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler);
        IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler);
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
        IDisposable SubscribeOnBeforeOrderBill(RemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, ChequeExtensions> handler);
        IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, ShortenedChequeExtensions> handler);
        IDisposable SubscribeOnDocumentInvoicePrinting(RemotableFunc<IDocument, ChequeExtensions> handler);
        IDisposable SubscribeOnOrderStorned(RemotableAction<(IOrder order, Guid processingStationId, IUser user)> handler);
        IDisposable SubscribeOnReserveRestored(RemotableAction<(IReserve reserve, Guid station)> handler);
        IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(IOrder order, Guid[] stationIds, IUser user)> handler);
        IDisposable SubscribeOnBeforeAddOrderItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderCompoundItemComponent> compoundMenuItemsChildren, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> selectedRootItems, IReadOnlyCollection<IOrderModifierItem> selectedModifierItems, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler);
        IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isChequeOperation), IPointOfSale> handler);
        IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeOrganizationDetailsEdited(RemotableAction<(IOrder, IViewManager)> handler);
        IDisposable SubscribeOnCurrentCultureChanged(RemotableAction<(CultureInfo oldCulture, CultureInfo currentCulture)> handler);
        IDisposable SubscribeOnChildOrderCreated(RemotableAction<(IOrder order, IOrder newOrder, IOperationService, IViewManager viewManager)> handler);
        IDisposable SubscribeOnBeforeCustomDataClear(RemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler);
        IDisposable SubscribeOnBeforeProceedOrderPayment(RemotableAction<(IOrder, IViewManager, IOperationService)> handler);
        IDisposable SubscribeOnGetEInvoiceNumber(RemotableFunc<(Guid orderGuid, IViewManager viewManager), GetEInvoiceNumberResult> handler);
        IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(RemotableFunc<(Guid orderGuid, bool success), bool> handler);
        IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(RemotableAction<(Guid orderId, IReadOnlyCollection<(Guid menuItemPortionItemId, decimal amount)> submittedOrderItems, Guid removalTypeId)> handler);
        IDisposable SubscribeOnRemovalTypeSelected(RemotableAction<(Guid orderGuid, Guid removalTypeGuid)> handler);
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
        IObservable<IProduct> ProductChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler);
        IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler);
        IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder order, IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> handler);
        IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext operationContext, IViewManager viewManager)> handler);
    }
}
