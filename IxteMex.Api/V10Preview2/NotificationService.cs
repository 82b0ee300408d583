/*
 * Builds the reactive notification streams that a plugin API exposes, turning server and front
 * entity changes into the API's event and data types. Each private property builds a new pipeline
 * every time its getter runs. Most pipelines read a change stream from the service factory, merge
 * in other sources that imply a change, and project each entity with a fresh Projector. The
 * constructor's plugin host is used only to filter custom data by module id. The ride stream keeps
 * per-order state so that it can tell created, updated and removed rides apart.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Bcl;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Deliveries = Brarovo.CashServer.Services.Data.Deliveries;
using IOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using UnexpectedInternalException = IxteMexApiV10::IxteMex.Api.Exceptions.UnexpectedInternalException;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Resolved on every access, so each getter reads ServiceFactory.Instance at the moment it
        /// builds its pipeline.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;

        private readonly IxteMex.Api.Ipc.IPluginHost plugin;
        private readonly NotificationsProvider provider;

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException before either field
        /// is assigned.
        /// </summary>
        public NotificationService(IxteMex.Api.Ipc.IPluginHost plugin, NotificationsProvider provider)
        {
            if (plugin == null) throw new ArgumentNullException(nameof(plugin));
            if (provider == null) throw new ArgumentNullException(nameof(provider));

            this.plugin = plugin;
            this.provider = provider;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the object is not disconnected by
        /// lease timeout while a remote caller still holds its proxy.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        
        #region Replication notifiers
        
        /// <summary>
        /// Direct settings changes pass their own entity. SMS-sending and restriction changes
        /// ignore their payload and emit Services.Config.DeliverySettings, read when each event
        /// arrives. As a result, subscribers always receive a whole settings object, whichever of
        /// the three parts changed.
        /// </summary>
        private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                var deliverySettingsObserver = Services.ServerEntities.GetObserverableFor<IDeliverySettings>()
                    .Select(e => e.Entity);
                var deliverySmsSendingSettingsObserver = Services.ServerEntities
                    .GetObserverableFor<IDeliverySmsSendingSettings>()
                    .Select(decorated => Services.Config.DeliverySettings);
                var deliveryRestrictionsObserver = Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>()
                    .Select(decorated => Services.Config.DeliverySettings);
                return deliverySettingsObserver.Merge(deliverySmsSendingSettingsObserver)
                    .Merge(deliveryRestrictionsObserver);
            }
        }

        /// <summary>
        /// Forwards only the changed entity; the event type is dropped.
        /// </summary>
        private static IObservable<IAutoAdditionSettings> AutoAdditionSettingsChangedInternal
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<IAutoAdditionSettings>()
                    .Select(e => e.Entity);
            }
        }

        /// <summary>
        /// A product is emitted on its own entity change and on price list changes. Distinct
        /// removes duplicates only within one batch of price keys, so a product found in two
        /// batches is emitted twice. Every emitted product is projected to the API type.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct> ProductChangedInternal
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<IProduct>()
                    .Select(e => e.Entity)
                    .Merge(
                        Services.PriceList.Changes.SelectMany(
                            keys => keys.Select(k => k.Product)
                                .Distinct()))
                    .Select(product => new Projector().CreateFrom(product));
            }
        }
        
        /// <summary>
        /// Entity changes keep their mapped event type, while session changes are all reported as
        /// Updated. One event is emitted per user in the opened, role-changed and closed
        /// collections. A user in both opened and role-changed within one batch yields two events.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> UserChangedInternal
        {
            get
            {
                var changesByEntities =
                    Services.ServerEntities.GetObserverableFor<IUser>()
                        .Select(e => new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Security.IUser>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
                var changesByPersonalSessions = Services.Users.PersonalSessionsChanged
                    .SelectMany(args => args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys).Concat(args.ClosedSessions))
                    .Select(user => new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Security.IUser>(new Projector().CreateFrom(user), IxteMexApiV10::IxteMex.Api.Data.Common.EntityEventType.Updated));
                return changesByEntities.Merge(changesByPersonalSessions);
            }
        }

        /// <summary>
        /// Batches where all three collections are empty are skipped. Every other batch becomes one
        /// list in the order opened, role-changed, closed, with a single Projector shared across
        /// that batch.
        /// </summary>
        private static IObservable<IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> UserSessionChangedInternal
        {
            get
            {
                return Services.Users.PersonalSessionsChanged.Where(args =>
                        args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any())
                    .Select(args =>
                    {
                        var projector = new Projector();
                        return args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys)
                            .Concat(args.ClosedSessions).Select(user => projector.CreateFrom(user))
                            .ToList();
                    });
            }
        }
        
        /// <summary>
        /// The StartWith value is read when the getter builds the pipeline, not when a subscriber
        /// subscribes. Each subscriber first receives that user and then every later change.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Security.IUser> CurrentUserChangedInternal
        {
            get
            {
                return ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged
                    .StartWith(ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser)
                    .Select(user => new Projector().CreateFrom(user));
            }
        }

        /// <summary>
        /// Copies the four fields of each external operation change into the API argument type.
        /// </summary>
        private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
        {
            get
            {
                return ServiceProviderFactory.ExternalOperations.Changes.Select(e => new ExternalOperationChangedEventArgs(
                        pluginModuleId: e.PluginModuleId,
                        serviceName: e.ServiceName,
                        operationName: e.OperationName,
                        registered: e.Registered)
                    );
            }
        }

        /// <summary>
        /// A schema change, of any event type, is fanned out as Updated events for every section
        /// whose SectionSchema equals the changed schema. GetAll runs when the schema event
        /// arrives. These events are merged with direct section changes, and every entity is
        /// projected.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>>
            RestaurantSectionChangedInternal
        {
            get
            {
                var sectionsChanges =
                    Services.ServerEntities.GetObserverableFor<IRestaurantSectionSchema>()
                        .SelectMany(schema => Services.ServerEntities.GetAll<IRestaurantSection>(section => section.SectionSchema == schema.Entity))
                        .Select(section => new Brarovo.CashServer.Services.EntityChangedEventArgs<IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null));
                return Services.ServerEntities.GetObserverableFor<IRestaurantSection>().Merge(sectionsChanges)
                    .Select(e => new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }
        
        /// <summary>
        /// Only builds the exception with the given message; the caller has to throw it.
        /// </summary>
        private static UnexpectedInternalException CreateUnexpectedException(string message)
        {
            return new UnexpectedInternalException(message);
        }
        
        /// <summary>
        /// Turns delivery order changes into ride events by comparing each order's current ride
        /// with the last one seen for that order.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChangedInternal
        {
            get
            {
                // Created once per getter call and captured by the pipeline, so every subscription
                // to the returned observable shares it. An entry is removed when an order's ride
                // becomes null, so the dictionary holds only orders that currently have a ride.
                var deliveryOrderIdToRideMapping = new Dictionary<Guid, Ride>();
                // OldRide is read in the first Select before Do overwrites the mapping; reversing
                // them would compare the new ride with itself. Only the six listed fields are
                // compared, so other ride or order changes are dropped. When both rides are null,
                // every comparison is equal and the event is filtered out, so the ride used later
                // is never null. Example: an order's first ride R1 gives Created; a later status
                // change on R1 gives Updated; the ride becoming null gives Removed.
                return Services.FrontEntities.GetObserverableFor<Deliveries.IDeliveryOrderEntity>()
                    .Select(x => x.Entity)
                    // convert to tuple (orderId, newRide, oldRide, newRevision)
                    .Select(deliveryOrder => new {
                        OrderId = deliveryOrder.Id,
                        NewRide = deliveryOrder.Delivery.CurrentRide,
                        OldRide = deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id),
                        NewRevision = deliveryOrder.LocalRevision
                    })
                    .Do(x => {
                        // fill storage of delivery orders with rides
                        if (x.NewRide != null) deliveryOrderIdToRideMapping[x.OrderId] = x.NewRide;
                        else deliveryOrderIdToRideMapping.Remove(x.OrderId);
                    })
                    // filter at least one ride data is changed
                    .Where(x => x.OldRide?.Id != x.NewRide?.Id
                        || x.OldRide?.ExternalCourierServiceId != x.NewRide?.ExternalCourierServiceId
                        || x.OldRide?.DeliveryOfferId != x.NewRide?.DeliveryOfferId
                        || x.OldRide?.ExternalId != x.NewRide?.ExternalId
                        || x.OldRide?.Status != x.NewRide?.Status
                        || x.OldRide?.StatusDetails != x.NewRide?.StatusDetails)
                    // detect type of change (create, delete, update)
                    .Select(x => new {
                        OrderId = x.OrderId,
                        Ride = x.NewRide ?? x.OldRide,
                        Revision = x.NewRevision,
                        EventType = x.OldRide == null
                            ? Brarovo.CashServer.Services.EntityEventType.Created // receive first ride
                            : x.NewRide == null
                            ? Brarovo.CashServer.Services.EntityEventType.Removed // ride has been removed
                            : Brarovo.CashServer.Services.EntityEventType.Updated
                    })
                    // convert to projected entity
                    .Select(x => {
                        // For a removal, x.Ride is the remembered old ride. The event therefore
                        // carries the last known ride data together with the order's new local
                        // revision.
                        var ride = new IxteMexApiV10::IxteMex.Api.Data.Brd.Ride(x.Ride.Id) {
                            // Taken from the delivery order, since the ride object itself holds no
                            // order id here.
                            OrderId = x.OrderId,
                            EcsId = x.Ride.ExternalCourierServiceId,
                            DeliveryOfferId = x.Ride.DeliveryOfferId,
                            ExternalId = x.Ride.ExternalId,
                            Status = x.Ride.Status.ToApiRideStatus(),
                            StatusDetails = x.Ride.StatusDetails,
                            Revision = x.Revision
                        };
                        // Maps the internal event type chosen above to the API event type.
                        return new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10::IxteMex.Api.Data.Brd.Ride>(ride, x.EventType.ToApi());
                    });
            }
        }

        /// <summary>
        /// An instance member because it filters by this plugin's ModuleId, so a plugin receives
        /// only custom data changes recorded under its own module.
        /// </summary>
        private IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.CustomDataChangedEventArgs> CustomDataChangedInternal
        {
            get
            {
                return Services.CustomData.CustomDataChanged
                    .Where(x => x.PluginModuleId == plugin.ModuleId)
                    .Select(x => new IxteMexApiV10::IxteMex.Api.Data.Common.CustomDataChangedEventArgs(
                        x.Key,
                        x.Value,
                        x.EventType.ToApi()));
            }
        }

        /// <summary>
        /// Direct order entity changes keep their mapped event type. Loyalty discount changes look
        /// up the order by result.First, drop lookups that return null, and are reported as
        /// Updated, so subscribers see orders whose discounts changed without any entity change.
        /// </summary>
        private static IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>> OrderChangedInternal
        {
            get
            {
                IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>> orderChanged = Services.FrontEntities.GetObserverableFor<IOrderEntity>()
                    .Select(e => new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>(
                        new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
                IObservable<IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>> braratroCard51DiscountChanged = Services.BraratroCard51DiscountsCaching.LoyaltyChanges
                    .WhereLoyaltyChanged()
                    .Select(result => Services.FrontEntities.TryGet<IOrderEntity>(result.First))
                    .Where(order => order != null)
                    .Select(order => new IxteMexApiV10::IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>(new Projector().CreateFrom(order), IxteMexApiV10::IxteMex.Api.Data.Common.EntityEventType.Updated));
                return orderChanged.Merge(braratroCard51DiscountChanged);
            }
        }
        #endregion
    }
}
