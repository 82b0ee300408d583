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
using IxteMex.Api.OperationContexts;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    public interface INotificationService
    {
        void SubscribeAuthenticationDataChanged(Action authenticationDataChanged);
        void SubscribeCafeSessionsChanged(Action<EntityChangedEventArgs<ICafeSession>> cafeSessionsChanged);
        void SubscribeCitiesChanged(Action<EntityChangedEventArgs<ICity>> citiesChanged);
        void SubscribeClientsChanged(Action<IEnumerable<IClient>> clientsChanged);
        void SubscribeDeliveryCancelCausesChanged(Action<EntityChangedEventArgs<IDeliveryCancelCause>> deliveryCancelCausesChanged);
        void SubscribeDeliverySettingsChanged(Action<IDeliverySettings> deliverySettingsChanged);
        void SubscribeDiscountCardsChanged(Action<EntityChangedEventArgs<IDiscountCard>> discountCardsChanged);
        void SubscribeDiscountTypesChanged(Action<EntityChangedEventArgs<IDiscountType>> discountTypesChanged);
        void SubscribeDonationTypesChanged(Action<EntityChangedEventArgs<IDonationType>> donationTypesChanged);
        void SubscribeKitchenOrdersChanged(Action<EntityChangedEventArgs<IKitchenOrder>> kitchenOrdersChanged);
        void SubscribeMarketingSourcesChanged(Action<EntityChangedEventArgs<IMarketingSource>> marketingSourcesChanged);
        void SubscribeMenuSchemaChanged(Action menuSchemaChanged);
        void SubscribePaymentTypesChanged(Action<EntityChangedEventArgs<IPaymentType>> paymentTypesChanged);
        void SubscribePreliminaryOrdersChanged(Action<EntityChangedEventArgs<IPreliminaryOrder>> preliminaryOrdersChanged);
        void SubscribePriceCategoriesChanged(Action<EntityChangedEventArgs<IPriceCategory>> priceCategoriesChanged);
        void SubscribeProductStocksChanged(Action<EntityChangedEventArgs<IProductStocksList>> productStocksChanged);
        void SubscribeQuickLabelsChanged(Action quickLabelsChanged);
        void SubscribeRegionsChanged(Action<EntityChangedEventArgs<IRegion>> regionsChanged);
        void SubscribeReservesChanged(Action<EntityChangedEventArgs<IReserve>> reservesChanged);
        void SubscribeRestaurantChanged(Action<IRestaurant> restaurantChanged);
        void SubscribeStopListIncomeStickerInfoCalculated(Action stopListIncomeStickerInfoCalculated);
        void SubscribeStreetsChanged(Action<IEnumerable<IStreet>> streetsChanged);
        void SubscribeTaxCategoriesChanged(Action<EntityChangedEventArgs<ITaxCategory>> taxCategoriesChanged);
        void SubscribeTerminalGroupsChanged(Action<ITerminalsGroup> terminalGroupsChanged);
        void SubscribeUsersChanged(Action<IEnumerable<IUser>> usersChanged);
        INotification<(IxteMex.Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, Api.Data.Security.IUser user, IViewManager viewManager)> BeforeDeleteNonPrintedItems { get; }
        INotification<(IxteMex.Api.Data.Orders.IOrder order, Api.Data.Security.IUser user, IViewManager viewManager)> BeforeDeleteOrder { get; }
        INotification<(IxteMex.Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IDeletionMethod deletionMethod, Api.Data.Security.IUser user, IViewManager viewManager)> BeforeDeletePrintedItems { get; }
        INotification<(IxteMex.Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager)> BeforeDoCheque { get; }
        INotification<(IOrder order, IUser user, IOperationService operations, IViewManager viewManager)> BeforeOrderBill { get; }
        INotification<(IOrder order, IReadOnlyCollection<IOrderCookingItem> cookings, IViewManager viewManager)> BeforeServiceCheque { get; }
        INotification<(IxteMex.Api.Data.Orders.IOrder order, bool isPreliminary), IPointOfSale> BillChequePosResolving { get; }
        INotification<Guid, BillCheque> BillChequePrinting { get; }
        INotification<(IReceiptPrinter printer, IViewManager view)> CafeSessionClosing { get; }
        INotification<(IReceiptPrinter printer, IViewManager view)> CafeSessionOpening { get; }
        INotification<Guid, CashCheque> CashChequePrinting { get; }
        INotification<(CultureInfo oldCulture, CultureInfo newCulture)> CurrentCultureChanged { get; }
        INotification<(IOrder order, IPointOfSale restaurantSection, IOperationService operations, IViewManager viewManager, INavigatingToPaymentScreenOperationContext operationContext)> NavigatingToPaymentScreen { get; }
        INotification<(string barcode, IxteMex.Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> OrderEditBarcodeScanned { get; }
        INotification<(CardInputDialogResult barcode, IxteMex.Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> OrderEditCardSlided { get; }
        INotification<(IxteMex.Api.Data.Orders.IOrder order, Guid[] cashRegistersBusinessIds, Api.Data.Security.IUser user)> OrderSplittedByCashRegisters { get; }
        INotification<(IOrder order, Guid menuItemId, IUser user)> OrderStorned { get; }
        INotification<(PaymentScreenUpdatedContext updatedContext, IViewManager viewManager)> PaymentScreenUpdated { get; }
        INotification<(IOrder order, IOperationService operations, IViewManager view)> ServiceChequePrinted { get; }

        IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged { get; }
        IObservable<decimal> ChangeSumChanged { get; }
        IObservable<EntityChangedEventArgs<ICity>> CityChanged { get; }
        IObservable<IClient> ClientChanged { get; }
        IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged { get; }
        IObservable<IUser> CurrentUserChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<IDeliverySettings> DeliverySettingsChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged { get; }
        IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged { get; }
        IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged { get; }
        IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged { get; }
        IObservable<(IOrder order, IUser user)> OrderBillCancelled { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged { get; }
        IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged { get; }
        IObservable<IProduct> ProductChanged { get; }
        IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged { get; }
        IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged { get; }
        IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged { get; }
        IObservable<EntityChangedEventArgs<IRegion>> RegionChanged { get; }
        IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged { get; }
        IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged { get; }
        IObservable<IRestaurant> RestaurantChanged { get; }
        IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged { get; }
        IObservable<EntityChangedEventArgs<IRole>> RoleChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IObservable<IStreet> StreetChanged { get; }
        IObservable<EntityChangedEventArgs<ITable>> TableChanged { get; }
        IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged { get; }
        IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged { get; }
        IObservable<ITerminalsGroup> TerminalsGroupChanged { get; }
        IObservable<EntityChangedEventArgs<IUser>> UserChanged { get; }
        IObservable<IReadOnlyList<IUser>> UserSessionChanged { get; }
    }
}
