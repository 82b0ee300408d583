using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Рассылает уведомления об изменениях в сущностях.
    /// </summary>
    [UsedImplicitly]
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        #region Assortment

        /// <summary>
        /// Each property read makes a new subscription and a new Select pipeline, so caching the
        /// returned observable is up to the caller. A fresh Projector is made per event.
        /// </summary>
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IMeasuringUnit>> MeasuringUnitListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IMeasuringUnit>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductSize>> ProductSizesListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IProductSize>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductTag>> ProductTagsListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IProductTag>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductTagGroup>> ProductTagGroupsListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IProductTagGroup>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.ICompoundItemTemplate>> ModifierSchemasListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IModifierSchema>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Assortment.ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region Orders

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IRemovalType>> RemovalTypesListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IRemovalType>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        /// <summary>
        /// Delivery orders are projected without a customer, so the API object carries an empty
        /// customer value here even when the order has one.
        /// </summary>
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDeliveryOrder>> DeliveryOrdersChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default(Maybe<ICustomerEntity>)), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IPriceCategory>> ClientPriceCategoriesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IClientPriceCategory>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDiscountType>> DiscountTypesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IBaseDiscountType>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDiscountCard>> DiscountCardsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDiscountCard>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region PreliminaryOrders

        // A repeat of PreliminaryOrderChanged: the copy in NotificationService.ClientAndAddressChanges.cs is built.
#if REPEAT_OF_NOTIFICATIONSERVICE_CLIENT_AND_ADDRESS_CHANGES
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<IPreliminaryOrder>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
#endif

        #endregion
        #region ProductStocks

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.ProductStocks.IProductStocksList>> ProductStocksChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<IProductStocksContainer>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.ProductStocks.IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        #endregion
        #region Brd

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCausesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDeliveryCancelCause>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IReserve>> ReservesChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<IReserveEntity>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IRegion>> RegionsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IRegion>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.ICity>> CitiesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ICity>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<IEnumerable<Api.Data.Brd.IStreet>> StreetsChanged => ServiceFactory.Instance.CommonEntities.StreetChanges.Select(entities =>
        {
            var projector = new Projector();
            return entities.Select(e => projector.CreateFrom(e));
        });

        [UsedImplicitly]
        public IObservable<IEnumerable<Api.Data.Brd.IClient>> ClientsChanged => ServiceFactory.Instance.CommonEntities.CustomerChanges.Select(entities =>
        {
            var projector = new Projector();
            return entities.Select(e => projector.CreateFrom(e));
        });

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IMarketingSource>> MarketingSourcesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IMarketingSource>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Brd.IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region Payments

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Payments.IPaymentType>> PaymentTypesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IPaymentType>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Payments.IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Payments.IDonationType>> DonationTypesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDonationType>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Payments.IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region Taxes

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Taxes.ITaxCategory>> TaxCategoriesChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ITaxCategory>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Taxes.ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region Device

        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Device.ICafeSession>> CafeSessionsChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ICafeSession>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Device.ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        [UsedImplicitly]
        public IObservable<Api.Data.Common.EntityChangedEventArgs<Api.Data.Device.IWaiterTeam>> TeamsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IWaiterTeam>().Select(e => new Api.Data.Common.EntityChangedEventArgs<Api.Data.Device.IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

        #endregion
        #region Security

        [UsedImplicitly]
        public IObservable<Api.Data.Security.IUser> UserChanges
        {
            get
            {
                // This projector is made once per property read and then shared by every event on
                // that subscription.
                var projector = new Projector();
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>().Select(user => projector.CreateFrom(user.Entity));
            }
        }

        #endregion
        #region Organization

        /// <summary>
        /// Only signals that stop-list balances changed; the dictionary contents are discarded and
        /// subscribers must query current balances themselves.
        /// </summary>
        [UsedImplicitly]
        public IObservable<VoidValue> FrontBalancesUpToDateChanged => ServiceFactory.Instance.StopList.StopListChanged.Select(_ => VoidValue.Default);
        // A repeat of AutoAdditionSettingsChanged, DeliverySettingsChanged: the copy in NotificationService.PaymentAndSettingsChanges.cs is built.
#if REPEAT_OF_NOTIFICATIONSERVICE_PAYMENT_AND_SETTINGS_CHANGES
        [UsedImplicitly]
        public IObservable<Api.Data.Organization.IDeliverySettings> DeliverySettingsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDeliverySettings>().Select(e => new Projector().CreateFrom(e));
        [UsedImplicitly]
        public IObservable<Api.Data.Organization.IAutoAdditionSettings> AutoAdditionSettingsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IAutoAdditionSettings>().Select(e => new Projector().CreateFrom(e));
#endif
        /// <summary>
        /// Same pattern: the quick labels payload is dropped and only the fact of a change is sent.
        /// </summary>
        [UsedImplicitly]
        public IObservable<VoidValue> QuickLabelsChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IQuickLabels>().Select(_ => VoidValue.Default);
        /// <summary>
        /// Only the entity is forwarded; the event type is lost, so a removed terminal group looks
        /// the same as an updated one.
        /// </summary>
        [UsedImplicitly]
        public IObservable<Api.Data.Organization.ITerminalsGroup> TerminalGroupsListChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<IGroup>().Select(e => new Projector().CreateFrom(e.Entity));
        // A repeat of RestaurantChanged: the copy in NotificationService.UserAndOrderChanges.cs is built.
#if REPEAT_OF_NOTIFICATIONSERVICE_USER_AND_ORDER_CHANGES
        /// <summary>
        /// As with terminal groups, the change kind is dropped and only the current restaurant
        /// properties are sent.
        /// </summary>
        [UsedImplicitly]
        public IObservable<Api.Data.Organization.IRestaurant> RestaurantChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>().Select(e => new Projector().CreateFrom(e.Entity));
#endif

        #endregion
        #region Deliveries

        /// <summary>
        /// Pairs each delivery order event with the ride it had on the previous event for the same
        /// order, so subscribers can see a ride change. Output tuple: order id, ride now, ride last
        /// seen (null if none was remembered), and the order's local revision.
        /// </summary>
        [NotNull]
        private static IObservable<(Guid OrderId, Ride CurrentRide, Ride PreviousRide, int LocalRevision)> TrackCurrentRides([NotNull] IObservable<IDeliveryOrderEntity> deliveryOrders)
        {
            // One map per call: each caller of this method gets its own history, shared by every
            // subscription to the returned stream. It is not synchronized, so events must arrive
            // one at a time.
            var deliveryOrderIdToRideMapping = new Dictionary<Guid, Ride>();
            // Select reads the previous ride before Do overwrites it; with the steps swapped,
            // PreviousRide would equal CurrentRide.
            return deliveryOrders
                .Select(deliveryOrder => (
                    OrderId: deliveryOrder.Id,
                    deliveryOrder.Delivery.CurrentRide,
                    deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id),
                    deliveryOrder.LocalRevision))
                .Do(x =>
                {
                    // Only a non-null ride is remembered. Example: rides A, then B, then null give
                    // previous values null, A, B; after the null the order is forgotten.
                    if (x.CurrentRide != null)
                    {
                        deliveryOrderIdToRideMapping[x.OrderId] = x.CurrentRide;
                        return;
                    }
                    // Dropping the entry keeps the map from growing with finished orders and makes
                    // the next ride for this order report no previous ride.
                    deliveryOrderIdToRideMapping.Remove(x.OrderId);
                });
        }

        #endregion
    }
}
