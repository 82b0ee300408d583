/*
 * Turns change notifications from the cash server's entity stores, price list, user sessions,
 * external operations, custom data and loyalty caching into observables of API event types,
 * projecting each server entity through a new Projector. Every stream reaches the server through
 * the static ServiceFactory instance, and each property builds a fresh observable chain each time
 * it is read. Only the custom data stream reads instance state: it keeps events whose module id
 * matches the plugin given to the constructor. Sources that signal a change without carrying the
 * changed API object, such as delivery restrictions or schema edits, are turned into re-reads of
 * the current server state.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.MvcFramework;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Each read returns ServiceFactory.Instance as it is at that moment, so a stream is wired
        /// to the instance current when its property getter runs.
        /// </summary>
        private static Brarovo.CashServer.Services.IServiceFactory Services
        {
            get
            {
                return Brarovo.CashServer.Services.ServiceFactory.Instance;
            }
        }

        /// <summary>
        /// Both arguments are required and are rejected with ArgumentNullException when null; the
        /// plugin's ModuleId later filters custom data events.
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
        /// A null lifetime service gives the remoting proxy an infinite lease, so the object is not
        /// released when a default lease would expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Settings entity events carry the new settings, while SMS-sending and restriction events
        /// carry none, so for those the current Config.DeliverySettings is read at the moment each
        /// event arrives; one value is emitted per event from any of the three sources.
        /// </summary>
        private static IObservable<Brarovo.CashServer.Services.Data.IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                return Services.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySettings>()
                    .Select(e => e.Entity)
                    .Merge(Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>()
                        .Select(_ => Services.Config.DeliverySettings))
                    .Merge(Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>()
                        .Select(_ => Services.Config.DeliverySettings));
            }
        }
        private static IObservable<Brarovo.CashServer.Services.Data.IAutoAdditionSettings> AutoAdditionSettingsChangedInternal
        {
            get
            {
                return Services.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IAutoAdditionSettings>()
                    .Select(e => e.Entity);
            }
        }

        /// <summary>
        /// Each price list batch is reduced to its distinct products, so two changed keys for one
        /// product in one batch emit that product once, though the same product can still arrive
        /// separately from the product entity stream.
        /// </summary>
        private static IObservable<IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct> ProductChangedInternal
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProduct>()
                            .Select(e => e.Entity)
                            .Merge(Services.PriceList.Changes.SelectMany(keys => keys.Select(k => k.Product).Distinct()))
                            .Select(product => new Projector().CreateFrom(product));
            }
        }

        /// <summary>
        /// Entity events keep their own event type, while every session change is reported as
        /// Updated; the concatenation is not deduplicated, so a user present in both opened and
        /// role-changed sessions of one event is emitted twice.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> UserChangedInternal
        {
            get
            {
                IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> usersChanged =
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IUser>()
                       .Select(e => new EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
                IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> sessionUsersChanged =
                    Services.Users.PersonalSessionsChanged.SelectMany(args => Enumerable.Concat(Enumerable.Concat(args.OpenedSessions.Keys, args.RoleChangedSessions.Keys), args.ClosedSessions))
                       .Select(user => new EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>(new Projector().CreateFrom(user), IxteMexApiV9::IxteMex.Api.Data.Common.EntityEventType.Updated));
                return usersChanged.Merge(sessionUsersChanged);
            }
        }

        /// <summary>
        /// Emits one list per session change event that touched at least one session, so events
        /// with all three collections empty produce nothing; the list may repeat a user found in
        /// several collections.
        /// </summary>
        private static IObservable<IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> UserSessionChangedInternal
        {
            get
            {
                IObservable<IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> sessionChanged =
                    Services.Users.PersonalSessionsChanged
                       .Where(args => args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any())
                       .Select(args => Enumerable.Concat(Enumerable.Concat(args.OpenedSessions.Keys, args.RoleChangedSessions.Keys), args.ClosedSessions).Select(user => new Projector().CreateFrom(user)).ToList());
                return sessionChanged;
            }
        }

        /// <summary>
        /// StartWith makes a new subscriber receive a user at once, but that user is read when the
        /// getter runs, not when the subscription is made.
        /// </summary>
        private static IObservable<IxteMexApiV9::IxteMex.Api.Data.Security.IUser> CurrentUserChangedInternal
        {
            get
            {
                return ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged
                    .StartWith(new[] { ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser })
                    .Select(user => new Projector().CreateFrom(user));
            }
        }

        /// <summary>
        /// Each registration or removal of an external operation is forwarded with its module,
        /// service and operation names and the Registered flag.
        /// </summary>
        private static IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs> ExternalOperationChangedInternal 
        { 
            get
            {
                return ServiceProviderFactory.ExternalOperations.Changes.Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered));
            } 
        }

        /// <summary>
        /// A schema change has no section of its own, so every section whose SectionSchema is that
        /// schema is looked up when the schema event arrives and re-emitted as Updated, letting
        /// listeners refresh sections that share the schema.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChangedInternal
        {
            get
            {
                IObservable<Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRestaurantSection>> clearOnSchemaChangedEvent = Services.ServerEntities.GetObserverableFor<IRestaurantSectionSchema>()
                    .SelectMany(schema => Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IRestaurantSection>(section => section.SectionSchema == schema.Entity))
                    .Select(section => new Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null));
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRestaurantSection>()
                    .Merge(clearOnSchemaChangedEvent)
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }

        /// <summary>
        /// Wraps a message in UnexpectedInternalException without throwing it; the caller decides
        /// whether to throw.
        /// </summary>
        private static UnexpectedInternalException CreateUnexpectedException(string message)
        {
            return new UnexpectedInternalException(message);
        }

        private static IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChangedInternal
        {
            get
            {
                // Remembers the last ride seen per delivery order id; it is created anew on each
                // read of the property, so a returned stream starts with no history and treats the
                // first ride it sees for an order as Created.
                var deliveryOrderIdToRideMapping = new Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride>();
                // Each order event becomes (order id, current ride, previously remembered ride,
                // local revision); the previous ride is captured before the Do step overwrites the
                // map, and that order of steps is what lets the filter compare old and new.
                return
                    Services.FrontEntities
                            .GetObserverableFor<IDeliveryOrderEntity>()
                            .Select(x => x.Entity)
                            .Select(deliveryOrder => (deliveryOrder.Id, 
                                                        deliveryOrder.Delivery.CurrentRide, 
                                                        deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id), 
                                                        deliveryOrder.LocalRevision))
                            .Do(x =>
                            {
                                // The filter after this step passes an event only when id, courier
                                // service, offer, external id, status or status details differ, so
                                // order edits that leave the ride untouched are dropped, and an
                                // order with no ride before or after is always dropped.
                                if (x.Item2 != null)
                                {
                                    // Storing the current ride makes it the baseline for the next
                                    // event of the same order.
                                    deliveryOrderIdToRideMapping[x.Item1] = x.Item2;
                                }
                                else
                                {
                                    // Forgetting the order means the next ride assigned to it
                                    // compares against null and is reported as Created.
                                    deliveryOrderIdToRideMapping.Remove(x.Item1);
                                }
                            })
                            .Where(x => x.Item3?.Id != x.Item2?.Id ||
                                        x.Item3?.ExternalCourierServiceId != x.Item2?.ExternalCourierServiceId ||
                                        x.Item3?.DeliveryOfferId != x.Item2?.DeliveryOfferId ||
                                        x.Item3?.ExternalId != x.Item2?.ExternalId ||
                                        x.Item3?.Status != x.Item2?.Status ||
                                        x.Item3?.StatusDetails != x.Item2?.StatusDetails)
                            .Select(x => (x.Item1,
                                            x.Item2 ?? x.Item3,
                                            x.Item4,
                                            x.Item3 == null ? Brarovo.CashServer.Services.EntityEventType.Created :
                                            x.Item2 == null ? Brarovo.CashServer.Services.EntityEventType.Removed :
                                                                Brarovo.CashServer.Services.EntityEventType.Updated))
                            .Select(
                                x => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.Ride>
                                (
                                    new IxteMexApiV9::IxteMex.Api.Data.Brd.Ride(x.Item2.Id)
                                    {
                                        // Here the tuple is (order id, ride, revision, event
                                        // type): with no previous ride the event is Created, with
                                        // no current ride it is Removed and carries the last
                                        // remembered ride, otherwise Updated; e.g. ride R1 first
                                        // seen is Created, a status change is Updated, and
                                        // clearing it emits Removed with R1's fields.
                                        OrderId = x.Item1,
                                        EcsId = x.Item2.ExternalCourierServiceId,
                                        DeliveryOfferId = x.Item2.DeliveryOfferId,
                                        ExternalId = x.Item2.ExternalId,
                                        Status = x.Item2.Status.ToApiRideStatus(),
                                        StatusDetails = x.Item2.StatusDetails,
                                        Revision = x.Item3
                                    },
                                    x.Item4.ToApi())
                                );
            }
        }

        private IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.CustomDataChangedEventArgs> CustomDataChangedInternal
        {
            get
            {
                // Only changes whose PluginModuleId equals this plugin's ModuleId are forwarded,
                // so each plugin sees just its own custom data.
                return Services.CustomData
                    .CustomDataChanged
                    .Where(x => x.PluginModuleId == this.plugin.ModuleId)
                    .Select(x => new IxteMexApiV9::IxteMex.Api.Data.Common.CustomDataChangedEventArgs(x.Key, x.Value, x.EventType.ToApi()));
            }
        }

        private static IObservable<EntityChangedEventArgs<IOrder>> OrderChangedInternal
        {
            get
            {
                // Order entity events keep their own event type after projection.
                IObservable<EntityChangedEventArgs<IOrder>> entityChanges = Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>()
                                                .Select(e => new EntityChangedEventArgs<IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
                // A loyalty result names an order by its First value; the order is looked up when
                // the result arrives, results whose order is not found are dropped, and the rest
                // are reported as Updated orders.
                IObservable<EntityChangedEventArgs<IOrder>> discountResultsChanges = Services.BraratroCard51DiscountsCaching.LoyaltyChanges
                    .WhereLoyaltyChanged()
                    .Select(result => Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(result.First))
                    .Where(order => order != null)
                    .Select(order => new EntityChangedEventArgs<IOrder>(new Projector().CreateFrom(order), IxteMexApiV9::IxteMex.Api.Data.Common.EntityEventType.Updated));
                return entityChanges.Merge(discountResultsChanges);
            }
        }
    }
}
