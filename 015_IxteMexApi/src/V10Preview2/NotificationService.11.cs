/*
 * Exposes the notification streams of the wrapped service in the API shapes of this namespace.
 * Each property reads the matching observable from the service field and maps every pushed item
 * through a Projector. Where the item is an entity-change event, the event type is also converted
 * with ToApi. No subscription or caching happens here: each property read builds a fresh Rx Select
 * pipeline, so timing, ordering, errors and completion all follow the wrapped stream. The
 * constructor must set the service field before any property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2
{
    /// <summary>
    /// Adapter over another notification service. As a MarshalByRefObject it can be handed across
    /// an application domain boundary by reference, with calls marshalled back to this instance.
    /// </summary>
    internal sealed class NotificationService : MarshalByRefObject, INotificationService
    {
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            // A new Projector is made for each event, so no projector state carries from one role
            // event to the next. The event type is kept and translated with ToApi, so a subscriber
            // still learns what kind of change the role went through.
            get { return service.RoleChanged.Select(e => new EntityChangedEventArgs<IRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<IUser> UserChanged
        {
            get
            {
                // Unlike the event-args streams, one Projector is created per property read and
                // shared by every user pushed through that pipeline. Two reads of UserChanged
                // therefore get two independent projectors. Users arrive bare, with no change type
                // attached.
                var projector = new Projector();
                return service.UserChanged.Select(user => projector.CreateFrom(user));
            }
        }

        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            // Same per-event pattern as RoleChanged: project the entity, convert the event type,
            // and wrap both in a new EntityChangedEventArgs.
            get { return service.TableChanged.Select(e => new EntityChangedEventArgs<ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get { return service.TerminalChanged.Select(e => new EntityChangedEventArgs<ITerminal>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get { return service.OrderTypeChanged.Select(e => new EntityChangedEventArgs<IOrderType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get { return service.ProductGroupChanged.Select(e => new EntityChangedEventArgs<IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get { return service.ProductCategoryChanged.Select(e => new EntityChangedEventArgs<IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            get { return service.ProductItemCategoryChanged.Select(e => new EntityChangedEventArgs<IProductItemCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
        {
            get { return service.ProductScaleChanged.Select(e => new EntityChangedEventArgs<IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IMeasuringUnit>> MeasuringUnitChanged
        {
            get { return service.MeasuringUnitChanged.Select(e => new EntityChangedEventArgs<IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
        {
            get { return service.ProductSizeChanged.Select(e => new EntityChangedEventArgs<IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductTag>> ProductTagChanged
        {
            get { return service.ProductTagChanged.Select(e => new EntityChangedEventArgs<IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupChanged
        {
            get { return service.ProductTagGroupChanged.Select(e => new EntityChangedEventArgs<IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> ModifierSchemaChanged
        {
            // The API name differs from the source stream. ModifierSchemaChanged is fed by
            // SchemaChanged on the wrapped service, and its entities are projected to
            // ICompoundItemTemplate.
            get { return service.SchemaChanged.Select(e => new EntityChangedEventArgs<ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged
        {
            get { return service.RemovalTypeChanged.Select(e => new EntityChangedEventArgs<IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged
        {
            // Passing default Maybe for the customer means the delivery order is projected without
            // any customer entity. Whatever the projector fills from a customer is absent in these
            // notifications.
            get { return service.DeliveryOrderChanged.Select(e => new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged
        {
            get { return service.PriceCategoryChanged.Select(e => new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged
        {
            get
            {
                // Same shape as the one-line properties, only split across lines; the Projector is
                // still created per event inside the lambda.
                return service.DiscountTypeChanged.Select(e => new EntityChangedEventArgs<IDiscountType>(
                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }

        public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged
        {
            get { return service.DiscountCardChanged.Select(e => new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged
        {
            get { return service.PreliminaryOrderChanged.Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksChanged
        {
            // The API stream is backed by ProductStocksContainerChanged, and each container entity
            // is projected into an IProductStocksList.
            get { return service.ProductStocksContainerChanged.Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged
        {
            get { return service.DeliveryCancelCauseChanged.Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged
        {
            get { return service.ReserveChanged.Select(e => new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged
        {
            get { return service.RegionChanged.Select(e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<ICity>> CityChanged
        {
            get { return service.CityChanged.Select(e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<IEnumerable<IStreet>> StreetChanged
        {
            get
            {
                // Each notification carries a batch of streets. One Projector serves the whole
                // batch. The inner Select is lazy LINQ, so projection runs only when the
                // subscriber enumerates the batch, and again on every further enumeration.
                return service.StreetChanged.Select(entities =>
                {
                    var projector = new Projector();
                    return entities.Select(e => projector.CreateFrom(e));
                });
            }
        }

        public IObservable<IEnumerable<IClient>> ClientChanged
        {
            get
            {
                // Same batch handling as StreetChanged: one projector per batch, deferred
                // projection of each client when the sequence is enumerated.
                return service.ClientChanged.Select(entities =>
                {
                    var projector = new Projector();
                    return entities.Select(e => projector.CreateFrom(e));
                });
            }
        }

        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
        {
            // Marketing sources follow the standard per-event projection with the event type
            // translated by ToApi.
            get { return service.MarketingSourceChanged.Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
        {
            get { return service.PaymentTypeChanged.Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged
        {
            get { return service.DonationTypeChanged.Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
        {
            get { return service.TaxCategoryChanged.Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged
        {
            // Cafe session changes use the per-event pattern; the session entity is projected and
            // paired with its converted event type.
            get { return service.CafeSessionChanged.Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged
        {
            get { return service.WaiterTeamChanged.Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())); }
        }

        public IObservable<VoidValue> StoplistChanged
        {
            // The payload of the stop-list stream is discarded. Each source notification becomes
            // VoidValue.Default, so subscribers learn only that something changed and must query
            // for the new state.
            get { return service.ResultStopListChanged.Select(_ => VoidValue.Default); }
        }

        public IObservable<IDeliverySettings> DeliverySettingsChanged
        {
            // Settings are pushed as plain objects rather than event args, so each one is
            // projected directly and no change type is reported.
            get { return service.DeliverySettingsChanged.Select(e => new Projector().CreateFrom(e)); }
        }

        public IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged
        {
            get { return service.AutoAdditionSettingsChanged.Select(e => new Projector().CreateFrom(e)); }
        }

        public IObservable<VoidValue> QuickLabelsChanged
        {
            // Like StoplistChanged, this maps every quick-label notification to VoidValue.Default
            // and drops whatever the source carried.
            get { return service.QuickLabelsChanged.Select(_ => VoidValue.Default); }
        }

        public IObservable<ITerminalsGroup> TerminalGroupChanged
        {
            // The source item has an Entity, but only that entity is projected. Its event type is
            // not passed on, so subscribers cannot tell what kind of change occurred.
            get { return service.TerminalGroupChanged.Select(e => new Projector().CreateFrom(e.Entity)); }
        }

        public IObservable<IRestaurant> RestaurantChanged
        {
            // Handled the same way as TerminalGroupChanged: the restaurant entity is projected and
            // the change type is dropped.
            get { return service.RestaurantChanged.Select(e => new Projector().CreateFrom(e.Entity)); }
        }

        /// <summary>
        /// Source of every stream above. It is read on each property access rather than captured at
        /// construction, so reassigning this public field changes where later property reads
        /// subscribe.
        /// </summary>
        public INotificationService service;
        /// <summary>
        /// Stores the given service without checking it; a null value shows up only when a property
        /// reads service.
        /// </summary>
        public NotificationService(INotificationService service)
        {
            this.service = service;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so this marshalled object is not
        /// disconnected after an idle timeout while remote callers hold it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
