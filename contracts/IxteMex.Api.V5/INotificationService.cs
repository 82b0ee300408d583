using System;
using IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.RemotingHelpers;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// INotificationService of plug-in API V5 (implemented by NotificationService).
    /// </summary>
    public interface INotificationService
    {
        IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnNavigatingToPaymentScreen( RemotableAction<IOrder, IOperationService, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnServiceChequePrinted( RemotableAction<IOrder, IOperationService, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IxteMex.Api.V5.UI.IProgressBar> callback);
        IDisposable SubscribeOnBillChequePrinting( RemotableFunc<Guid, IxteMex.Api.V5.Data.Cheques.BillCheque> callback);
        IDisposable SubscribeOnCashChequePrinting( RemotableFunc<Guid, IxteMex.Api.V5.Data.Cheques.CashCheque> callback);
        IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback);
        IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback);
        IDisposable SubscribeOnBeforeDeletePrintedItem(RemotableAction<IOrder, IxteMex.Api.V5.UI.IProgressBar> callback);
        IObservable<ITable> TableChanged { get; }
        IObservable<Data.Organization.IConception> ConceptionChanged { get; }
        IObservable<Data.Assortment.IProductGroup> ProductGroupChanged { get; }
        IObservable<Data.Assortment.IProductCategory> ProductCategoryChanged { get; }
        IObservable<Data.Assortment.IProductScale> ProductScaleChanged { get; }
        IObservable<Data.Assortment.IProductSize> ProductSizeChanged { get; }
        IObservable<Data.Assortment.ICompoundItemTemplate> CompoundItemTemplateChanged { get; }
        IObservable<Data.Orders.IRemovalType> RemovalTypeChanged { get; }
        IObservable<Data.Orders.IDeliveryOrder> DeliveryOrderChanged { get; }
        IObservable<Data.Orders.IPriceCategory> PriceCategoryChanged { get; }
        IObservable<Data.Orders.IDiscountType> DiscountTypeChanged { get; }
        IObservable<Data.Orders.IDiscountCard> DiscountCardChanged { get; }
        IObservable<Data.Kitchen.IKitchenOrder> KitchenOrderChanged { get; }
        IObservable<Data.PreliminaryOrders.IPreliminaryOrder> PreliminaryOrderChanged { get; }
        IObservable<Data.ProductStocks.IProductStocksList> ProductStocksListChanged { get; }
        IObservable<Data.Brd.IDeliveryCancelCause> DeliveryCancelCauseChanged { get; }
        IObservable<Data.Brd.IReserve> ReserveChanged { get; }
        IObservable<Data.Brd.IRegion> RegionChanged { get; }
        IObservable<Data.Brd.ICity> CityChanged { get; }
        IObservable<Data.Brd.IStreet> StreetChanged { get; }
        IObservable<Data.Brd.IClient> ClientChanged { get; }
        IObservable<Data.Brd.IMarketingSource> MarketingSourceChanged { get; }
        IObservable<Data.Payments.IPaymentType> PaymentTypeChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<Data.Screens.IScreen> ScreenChanged { get; }
        IObservable<IOrder> OrderBillCancelled { get; }
        IObservable<VoidValue> ProductsRemainingAmountsChanged { get; }
        IObservable<IOrder> OrderChanged { get; }
        IObservable<Data.Organization.IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<Data.Organization.IRestaurant> RestaurantChanged { get; }
        IObservable<VoidValue> QuickMenuUpdated { get; }
        IObservable<Data.Assortment.IProduct> ProductChanged { get; }
        IObservable<Data.Security.IUser> UserChanged { get; }
    }
}
