/*
 * Exposes host change feeds as Rx streams shaped for the V10Preview1 API. It merges server and
 * front entity changes, price list batches, user sessions, external operations, custom data,
 * delivery rides and loyalty recalculations, and projects each item through Data.Projector into
 * API types. Every stream is a property whose getter builds a fresh pipeline. Most are static and
 * read from the ServiceFactory singleton; the custom data stream is per instance because it
 * filters by the owning plugin's module id.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework;
using Brarovo.Framework.Common; 
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions; 
using IxteMex.Api.Ipc;
using IxteMex.Api.V10Preview1.Data; 
using IxteMex.Api.V10Preview1.Extensions; 
using IxteMex.Common.MvcFramework;
using UnexpectedInternalException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.UnexpectedInternalException;


namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

    sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        #region services

        /// <summary>
        /// Resolved from the singleton on every access rather than cached in a field.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;

        #endregion

        /// <summary>
        /// Its ModuleId scopes the custom data notifications to this plugin.
        /// </summary>
        private readonly IPluginHost plugin;
        private readonly NotificationsProvider provider;

        /// <summary>
        /// Both arguments are checked up front so the stream properties can dereference the stored
        /// fields without null checks.
        /// </summary>
        public NotificationService(IPluginHost plugin, NotificationsProvider provider)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            this.plugin = plugin;
            this.provider = provider;
        }

        /// <summary>
        /// A null lease gives this MarshalByRefObject an unlimited remoting lifetime, so
        /// plugin-side proxies stay valid while idle.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        #region deliverySettingsChanged

        /// <summary>
        /// SMS-sending and restriction changes carry no settings object, so their events are
        /// replaced by Services.Config.DeliverySettings read when each event arrives. Subscribers
        /// therefore always receive a full settings object, whichever of the three entity types
        /// changed.
        /// </summary>
        private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal =>
            Services.ServerEntities.GetObserverableFor<IDeliverySettings>()
                .Select(e => e.Entity)
                .Merge(
                    Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>()
                        .Select(_ => Services.Config.DeliverySettings)
                    )
                .Merge(
                    Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>()
                        .Select(_ => Services.Config.DeliverySettings)
                    );

        #endregion

        #region AutoAdditionSettingsChanged

        private static IObservable<IAutoAdditionSettings> AutoAdditionSettingsChangedInternal =>
            Services.ServerEntities.GetObserverableFor<IAutoAdditionSettings>().Select(e => e.Entity);

        #endregion

        #region ProductChanged

        /// <summary>
        /// Each price list change is a batch of keys that is flattened into its distinct products.
        /// A batch touching three price items of one product yields that product once. Entity
        /// changes and price changes then share one projection step, with a new projector per item.
        /// </summary>
        private static IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct> ProductChangedInternal =>
            Services.ServerEntities.GetObserverableFor<IProduct>()
                .Select(e => e.Entity)
                .Merge(Services.PriceList.Changes.SelectMany((IReadOnlyCollection<PriceListItemKey> keys)
                    => keys.Select(k => k.Product).Distinct()))
                .Select(product => new Data.Projector().CreateFrom(product));

        #endregion

        #region UserChanged
        
        private static IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserChangedInternal
        {
            get
            {
                // Entity changes keep their original event type, translated through ToApi.
                var userChanged = Services.ServerEntities.GetObserverableFor<IUser>()
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()));
 
                // Session opens, role changes and closes are all reported as Updated for the
                // affected user. The three key sets are concatenated without Distinct, so a user
                // listed in two sets of one batch produces two events.
                var sessionChanged = Services.Users.PersonalSessionsChanged
                    .SelectMany(args => args.OpenedSessions.Keys
                        .Concat(args.RoleChangedSessions.Keys)
                        .Concat(args.ClosedSessions))
                        .Select(user => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>(
                            new Data.Projector().CreateFrom(user),
                            EntityEventType.Updated));

                return userChanged.Merge(sessionChanged);
            }
        }

        /// <summary>
        /// Unlike UserChangedInternal, this emits one list per session batch. The Where drops
        /// batches in which all three collections are empty, so subscribers never receive an empty
        /// list.
        /// </summary>
        private static IObservable<IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserSessionChangedInternal
            => Services.Users.PersonalSessionsChanged
                .Where(args => args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any())
                .Select(args =>
                {
                    // A single projector serves the whole batch.
                    var projector = new Data.Projector();
                    return args.OpenedSessions.Keys
                        .Concat(args.RoleChangedSessions.Keys)
                        .Concat(args.ClosedSessions)
                        .Select(user => projector.CreateFrom(user)).ToList();
                });

        #endregion

        #region CurrentUserChanged

        /// <summary>
        /// The StartWith argument is read when the property is evaluated. The first value is
        /// therefore the user current at that moment, followed by later changes.
        /// </summary>
        private static IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser> CurrentUserChangedInternal =>
            ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged
                .StartWith(ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser)
                .Select(user => new Data.Projector().CreateFrom(user));

        #endregion

        #region ExternalOperationChanged

        private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
            => ServiceProviderFactory.ExternalOperations.Changes.Select(
                e => new ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName,
                    e.Registered));

        #endregion

        #region RestaurantSectionChanged

        /// <summary>
        /// Отслеживает изменения секции, в том числе изменения схемы секции в логическом изменении секции
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChangedInternal
        {
            get
            {
                // A schema change fans out into an Updated event for every section whose
                // SectionSchema equals the changed schema. The query runs when the schema event
                // arrives, so it reflects the sections existing at that time.
                var changesOfSectionFromSchemaChange = Services.ServerEntities
                    .GetObserverableFor<IRestaurantSectionSchema>()
                    .SelectMany(sectionSchemaChange =>
                        Services.ServerEntities.GetAll<IRestaurantSection>(section => section.SectionSchema == sectionSchemaChange.Entity))
                    .Select(section => new Brarovo.CashServer.Services.EntityChangedEventArgs<IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null));

                // Direct section changes and schema-derived ones are merged before a single
                // projection to API types.
                return Services.ServerEntities
                    .GetObserverableFor<IRestaurantSection>()
                    .Merge(changesOfSectionFromSchemaChange)
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>(
                            new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }

        #endregion

        private static UnexpectedInternalException CreateUnexpectedException(string message) =>
            new UnexpectedInternalException(message);

        #region DeliveryRideChanged

        private static IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChangedInternal
        {
            get
            {
                // Remembers the last seen ride per order id. It is created once per property read
                // and shared by everything subscribed to the returned observable.
                var orderIdToRide = new Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride>();
                // OldRide is captured in the Select before the Do updates the map, so it holds the
                // previous ride. Example: order A first seen with ride R1 gives OldRide null, and
                // Created. A later status change of R1 gives Updated. CurrentRide becoming null
                // gives Ride null, so the old ride is reported, and Removed. The Where compares
                // six fields; null on both sides counts as equal, so an order that never has a
                // ride emits nothing. Ride revision alone does not trigger an event, though the
                // order's LocalRevision is attached to each event.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
                    .Select(x => x.Entity)
                    .Select(x => (Id: x.Id, Ride: x.Delivery.CurrentRide, OldRide: orderIdToRide.GetOrDefault(x.Id), Revision: x.LocalRevision))
                    .Do(x =>
                    {
                        // Storing or forgetting here keeps the map limited to orders that
                        // currently have a ride.
                        if (x.Ride != null)
                            orderIdToRide[x.Id] = x.Ride;
                        else
                            orderIdToRide.Remove(x.Id);
                    })
                    .Where(x => x.OldRide?.Id != x.Ride?.Id || x.OldRide?.ExternalCourierServiceId != x.Ride?.ExternalCourierServiceId
                                                            || x.OldRide?.DeliveryOfferId != x.Ride?.DeliveryOfferId || x.OldRide?.ExternalId != x.Ride?.ExternalId 
                                                            || x.OldRide?.Status != x.Ride?.Status || x.OldRide?.StatusDetails != x.Ride?.StatusDetails)
                    .Select(x => (Id: x.Id, Ride: x.Ride ?? x.OldRide
                        //при добавлении OldRide = null, при изменении Ride != null, при удалении Ride = null
                        , x.Revision, Event : x.OldRide == null ? Brarovo.CashServer.Services.EntityEventType.Created : x.Ride == null ? Brarovo.CashServer.Services.EntityEventType.Removed : Brarovo.CashServer.Services.EntityEventType.Updated))
                    .Select(x => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>(new IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride(x.Ride.Id) { OrderId = x.Id, EcsId = x.Ride.ExternalCourierServiceId
                        ,DeliveryOfferId = x.Ride.DeliveryOfferId, ExternalId = x.Ride.ExternalId, Status = x.Ride.Status.ToApiRideStatus()
                        ,StatusDetails = x.Ride.StatusDetails, Revision = x.Revision}, x.Event.ToApi()));
            }
        }

        #endregion

        #region CustomDataChanged

        /// <summary>
        /// Instance property because it needs plugin.ModuleId: each service instance only sees
        /// custom data keys belonging to its own plugin module.
        /// </summary>
        private IObservable<CustomDataChangedEventArgs> CustomDataChangedInternal
        {
            get
            {
                return Services.CustomData
                    .CustomDataChanged
                    .Where(x => x.PluginModuleId == plugin.ModuleId)
                    .Select(x => new CustomDataChangedEventArgs(x.Key, x.Value, x.EventType.ToApi()));
            }
        }

        #endregion

        #region OrderChanged

        private static IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder>> OrderChangedInternal
        {
            get
            {
                // Order entity changes pass through with their own event type.
                var regularOrders = Services.FrontEntities.GetObserverableFor<IBaseOrderEntity>()
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder>(new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()));
       
                // Loyalty recalculations are turned into Updated events for the order whose id is
                // in result.First. A null TryGet result is filtered out, so only orders the front
                // entity store returns produce an event.
                var loyaltyChangedOrders = Services.BraratroCard51DiscountsCaching.LoyaltyChanges
                    .WhereLoyaltyChanged()
                    .Select(result => Services.FrontEntities.TryGet<IBaseOrderEntity>(result.First))
                    .Where(order => order != null)
                    .Select(order => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder>(new Data.Projector().CreateFrom(order), EntityEventType.Updated));

                // One order may appear in both sources for the same underlying change. Subscribers
                // get two events then, since nothing deduplicates them.
                return regularOrders.Merge(loyaltyChangedOrders);
            }
        }
        #endregion
}
}
