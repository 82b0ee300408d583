using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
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
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// INotificationService of plug-in API V6 (implemented by NotificationService).
    /// </summary>
    public interface INotificationService
    {
        IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> callback);
        IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> callback);
        IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback);
        IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback);
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<IConception>> ConceptionChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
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
        IObservable<IStreet> StreetChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<IOrder> OrderBillCancelled { get; }
        IObservable<VoidValue> ProductsRemainingAmountsChanged { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IViewManager> callback);
        IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IViewManager> callback);
        IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IPointOfSale, IOperationService, IViewManager> callback);
        IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager> callback);
        IDisposable SubscribeOnServiceChequePrinted(RemotableAction<IOrder, IOperationService, IViewManager> callback);
        IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IViewManager> callback);
        IDisposable SubscribeOnBeforeDeletePrintedItem(RemotableAction<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IViewManager> callback);
        IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<IOrder, IViewManager> callback);
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
    }
}
