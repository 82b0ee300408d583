using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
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
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    public interface INotificationService
    {
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> BeforeCustomDataClear { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IOrder order, IUser removedBy, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> BeforeDeletePrintedItems { get; }
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> BeforeOrderBill { get; }
        INotification<(IOrder order, IViewManager viewManager)> BeforeOrganizationDetailsEdited { get; }
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> BeforePaymentAdded { get; }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> BeforeServiceCheque { get; }
        INotification<(IOrder order, bool canDeferChequeCreation), IPointOfSale> BillChequePosResolving { get; }
        INotification<Guid, BillCheque> BillChequePrinting { get; }
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> CafeSessionClosing { get; }
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> CafeSessionOpening { get; }
        INotification<Guid, CashCheque> CashChequePrinting { get; }
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> ChildOrderCreated { get; }
        INotification<(CultureInfo currentCulture, CultureInfo newCulture)> CurrentCultureChanged { get; }
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, OperationContexts.INavigatingToPaymentScreenOperationContext>> NavigatingToPaymentScreen { get; }
        INotification<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<ValueTuple<IOrder, Guid[], IUser>> OrderSplittedByCashRegisters { get; }
        INotification<ValueTuple<IOrder, Guid, IUser>> OrderStorned { get; }
        INotification<ValueTuple<OperationContexts.IPaymentScreenUpdatedContext, IViewManager>> PaymentScreenUpdated { get; }
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> ServiceChequePrinted { get; }

        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<bool> ConnectionToMainTerminalChanged { get; }
        IObservable<IUser> CurrentUserChanged { get; }
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<(IOrder order, IUser waiter)> OrderBillCancelled { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged { get; }
        IObservable<StornedPastOrderInfo> PastOrderStorned { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTag>> ProductTagChanged { get; }
        IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<EntityChangedEventArgs<IRole>> RoleChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<VoidValue> StopListProductsRemainingAmountsChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<IReadOnlyList<IUser>> UserSessionChanged { get; }
        IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged { get; }
    }
}
