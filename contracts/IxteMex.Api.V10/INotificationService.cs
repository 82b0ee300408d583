using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Discounts;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.JournalEvents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.House;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10;

namespace IxteMex.Api
{
    public interface INotificationService
    {
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IMeasuringUnit>> MeasuringUnitListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductSize>> ProductSizesListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTag>> ProductTagsListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTagGroup>> ProductTagGroupsListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.ICompoundItemTemplate>> ModifierSchemasListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IRemovalType>> RemovalTypesListChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDeliveryOrder>> DeliveryOrdersChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IPriceCategory>> ClientPriceCategoriesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountType>> DiscountTypesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountCard>> DiscountCardsChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.ProductStocks.IProductStocksList>> ProductStocksChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCausesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Brd.IReserve>> ReservesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Brd.IRegion>> RegionsChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Brd.ICity>> CitiesChanged { get; }
        IObservable<IEnumerable<IxteMex.Api.Data.Brd.IStreet>> StreetsChanged { get; }
        IObservable<IEnumerable<IxteMex.Api.Data.Brd.IClient>> ClientsChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Brd.IMarketingSource>> MarketingSourcesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Payments.IPaymentType>> PaymentTypesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Payments.IDonationType>> DonationTypesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Taxes.ITaxCategory>> TaxCategoriesChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Device.ICafeSession>> CafeSessionsChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Device.IWaiterTeam>> TeamsChanged { get; }
        IObservable<IxteMex.Api.Data.Security.IUser> UserChanges { get; }
        IObservable<VoidValue> FrontBalancesUpToDateChanged { get; }
        IObservable<IxteMex.Api.Data.Organization.IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<IxteMex.Api.Data.Organization.IAutoAdditionSettings> AutoAdditionSettingsChanged { get; }
        IObservable<VoidValue> QuickLabelsChanged { get; }
        IObservable<IxteMex.Api.Data.Organization.ITerminalsGroup> TerminalGroupsListChanged { get; }
        IObservable<IxteMex.Api.Data.Organization.IRestaurant> RestaurantChanged { get; }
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
        INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)> BeforeServiceCheque { get; }
        IDisposable SubscribeOnBeforeServiceCheque(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)> handler);
        INotification<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> ServiceChequePrinted { get; }
        IDisposable SubscribeOnServiceChequePrinted(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> handler);
        INotification<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> BeforeOrderBill { get; }
        IDisposable SubscribeOnBeforeOrderBill(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> handler);
        INotification<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> BeforeOrderBillWithOrderId { get; }
        IDisposable SubscribeOnBeforeOrderBillWithOrderId(IxteMex.Api.RemotingHelpers.IRemotableAction<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> handler);
        INotification<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions> BillChequePrinting { get; }
        IDisposable SubscribeOnBillChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions> handler);
        INotification<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> CashChequePrinting { get; }
        IDisposable SubscribeOnCashChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> handler);
        INotification<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions> DocumentInvoicePrinting { get; }
        IDisposable SubscribeOnDocumentInvoicePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions> handler);
        INotification<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)> OrderStorned { get; }
        IDisposable SubscribeOnOrderStorned(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)> handler);
        INotification<(IxteMex.Api.Data.Brd.IReserve, Guid)> ReserveRestored { get; }
        IDisposable SubscribeOnReserveRestored(IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)> handler);
        INotification<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)> OrderSplittedByCashRegisters { get; }
        IDisposable SubscribeOnOrderSplittedByCashRegisters(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)> handler);
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> BeforeAddOrderItems { get; }
        IDisposable SubscribeOnBeforeAddOrderItems(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> handler);
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> BeforeDeletePrintedItems { get; }
        IDisposable SubscribeOnBeforeDeletePrintedItems(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> handler);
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
        object InitializeLifetimeService();
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        IDisposable SubscribeOnBeforeDeleteNonPrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler);
        INotification<(IOrder order, IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler);
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        INotification<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler);
        INotification<(IOrder Order, bool IsClosingOrderTask), IxteMex.Api.Data.Organization.IPointOfSale> BillChequePosResolving { get; }
        IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder Order, bool IsClosingOrderTask), IxteMex.Api.Data.Organization.IPointOfSale> handler);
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
        INotification<VoidValue> CardScanning { get; }
        IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler);
        INotification<VoidValue> CardScanningFailed { get; }
        IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler);
        INotification<CardScannedEventArgs, bool> CardScanned { get; }
        IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> BeforeDoCheque { get; }
        IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, UI.IViewManager>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, UI.IViewManager>> BeforeOrganizationDetailsEdited { get; }
        IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, UI.IViewManager>> handler);
        INotification<ValueTuple<CultureInfo, CultureInfo>> CurrentCultureChanged { get; }
        IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<ValueTuple<CultureInfo, CultureInfo>> handler);
        INotification<ValueTuple<IPaymentItem, IxteMex.Api.Data.Orders.IOrder, UI.IViewManager>> BeforePaymentAdded { get; }
        IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<ValueTuple<IPaymentItem, IxteMex.Api.Data.Orders.IOrder, UI.IViewManager>> handler);
        INotification<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Orders.IOrder, IOperationService, UI.IViewManager>> ChildOrderCreated { get; }
        IDisposable SubscribeOnChildOrderCreated(IRemotableAction<ValueTuple<IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Orders.IOrder, IOperationService, UI.IViewManager>> handler);
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler);
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.ProductStocks.IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.Brd.IReserve>> ReserveChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.Brd.IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IxteMex.Api.Data.Brd.IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IxteMex.Api.Data.Brd.IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductScale>> ProductScaleChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IMeasuringUnit>> MeasuringUnitChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductSize>> ProductSizeChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTag>> ProductTagChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTagGroup>> ProductTagGroupChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Assortment.ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IRemovalType>> RemovalTypeChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountType>> DiscountTypeChanged { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<IReadOnlyList<IUser>> UserSessionChanged { get; }
        IObservable<IUser> CurrentUserChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<Ride>> DeliveryRideChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>> OrderChanged { get; }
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
