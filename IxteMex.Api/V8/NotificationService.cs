/*
 * Exposes host change notifications to a plug-in as observable streams of API-level objects.
 * Private properties build the streams from the service factory's entity observables, price-list,
 * session, display and external-operation events, and turn each item into its API form, mostly
 * through a new Projector. The public RoleChanged property takes one such stream and adds
 * scheduling, error logging, subscription logging and registration with the plug-in, then makes it
 * remotable. The plug-in's module id filters custom data events, and its name labels the log
 * entries.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Common;

using ApiUser = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;
using ApiRole = IxteMexApiV8::IxteMex.Api.Data.Security.IRole;
using ApiProduct = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct;
using ApiRide = IxteMexApiV8::IxteMex.Api.Data.Brd.Ride;
using UserBase = Brarovo.CashServer.Services.Data.IUser;
using Brarovo.CashServer.Services.Data.Deliveries;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IxteMexApiV8::IxteMex.Api.Data.Common;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Reads ServiceFactory.Instance on every access, so each stream is built against the
        /// instance that is current when its property is read.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        /// <summary>The plug-in that subscribes; its name goes into the subscription logs.</summary>
        private readonly IPluginHost plugin;

        /// <summary>The host's provider whose subscriptions the plug-in's handlers join.</summary>
        private readonly NotificationsProvider provider;

        /// <summary>
        /// Throws ArgumentNullException if either argument is null, before storing either field.
        /// </summary>
        public NotificationService(IPluginHost plugin, NotificationsProvider provider)
        {
            if (plugin == null)
                throw new ArgumentNullException("plugin");
            if (provider == null)
                throw new ArgumentNullException("provider");

            this.plugin = plugin;
            this.provider = provider;
        }

        /// <summary>
        /// A null lease gives this MarshalByRefObject an unlimited remoting lifetime, so the
        /// plug-in's proxy does not expire while it is held.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null; // прокси
        }

        /// <summary>
        /// A change to IDeliverySettings emits the changed entity itself. Changes to SMS-sending
        /// settings or delivery restrictions emit the current Services.Config.DeliverySettings
        /// instead, so all three sources yield the same type.
        /// </summary>
        private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                return Observable.Merge(
                    Observable.Merge(
                        Services.ServerEntities.GetObserverableFor<IDeliverySettings>()
                            .Select(e => e.Entity),
                        Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>()
                            .Select(_ => Services.Config.DeliverySettings)),
                    Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>()
                        .Select(_ => Services.Config.DeliverySettings));
            }
        }

        /// <summary>
        /// Price-list batches are flattened into their distinct products, so a batch of three keys
        /// for one product yields one emission. A product can still arrive from both merged
        /// sources.
        /// </summary>
        private static IObservable<ApiProduct> ProductChangedInternal
        {
            get
            {
                return Observable.Merge(
                        Services.ServerEntities.GetObserverableFor<IProduct>().Select(e => e.Entity),
                        Services.PriceList.Changes.SelectMany(keys => keys.Select(k => k.Product).Distinct()))
                    .Select(product => new Projector().CreateFrom(product));
            }
        }

        /// <summary>
        /// Entity events keep their own event type. Session events emit every user whose session
        /// opened, changed role or closed, each as UPDATED, one emission per user.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<ApiUser>> UserChangedInternal
        {
            get
            {
                var userChanged = Services.ServerEntities.GetObserverableFor<UserBase>()
                    .Select(e => new EntityChangedEventArgs<ApiUser>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

                var userSessionChanged = Services.Users.PersonalSessionsChanged
                    .SelectMany(args => args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys).Concat(args.ClosedSessions))
                    .Select(user => new EntityChangedEventArgs<ApiUser>(new Projector().CreateFrom(user), EntityEventType.UPDATED));

                return Observable.Merge(userChanged, userSessionChanged);
            }
        }

        /// <summary>
        /// Emits one list per session event, and only when at least one of the three collections is
        /// non-empty. A single Projector is shared across that list.
        /// </summary>
        private static IObservable<IReadOnlyList<ApiUser>> UserSessionChangedInternal
        {
            get
            {
                return Services.Users.PersonalSessionsChanged
                    .Where(args => args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any())
                    .Select(args =>
                    {
                        var projector = new Projector();
                        return args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys).Concat(args.ClosedSessions)
                            .Select(user => projector.CreateFrom(user))
                            .ToList();
                    });
            }
        }

        /// <summary>
        /// StartWith's argument is evaluated when this property is read, not at subscription. A
        /// subscriber first receives the user current at read time, then each later change.
        /// </summary>
        private static IObservable<ApiUser> CurrentUserChangedInternal
        {
            get
            {
                return ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged
                    .StartWith(ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser)
                    .Select(user => new Projector().CreateFrom(user));
            }
        }

        private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
        {
            get
            {
                return ServiceProviderFactory.ExternalOperations.Changes
                    .Select(e => new ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered));
            }
        }

        /// <summary>
        /// Turns a change to a section schema into an Updated event for each section whose
        /// SectionSchema is that same schema instance. These events pass null as the third argument
        /// and are merged with direct section events before projection.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChangedInternal
        {
            get
            {
                var entityAddedEvents =
                    Services.ServerEntities.GetObserverableFor<IRestaurantSectionSchema>()
                        .SelectMany(schema => Services.ServerEntities.GetAll<IRestaurantSection>(section => ReferenceEquals(section.SectionSchema, schema.Entity)))
                        .Select(section => new Brarovo.CashServer.Services.EntityChangedEventArgs<IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null));

                return Services.ServerEntities.GetObserverableFor<IRestaurantSection>()
                    .Merge(entityAddedEvents)
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }

        /// <summary>
        /// Handed to CatchToLog in RoleChanged as the way to build an exception from a message.
        /// </summary>
        private static IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException CreateUnexpectedException(string message)
        {
            return new IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException(message);
        }

        private static IObservable<EntityChangedEventArgs<ApiRide>> DeliveryRideChangedInternal
        {
            get
            {
                // The map is created per property read, so each read gets its own memory of the
                // last ride seen for each delivery order id.
                var deliveryOrderIdToRideMapping = new Dictionary<Guid, Ride>();

                // The first Select reads prev before Do overwrites the map, so the filter compares
                // against the previous event. An order first seen with ride R1 yields Created. A
                // later status change on R1 yields Updated. Clearing the ride yields Removed,
                // carrying R1's data through current ?? prev. If both prev and current are null,
                // every comparison is null against null and the event is dropped. So is an event
                // where id, courier service, external id, status and details are all unchanged.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
                    .Select(x => x.Entity)
                    .Select(deliveryOrder => new
                    {
                        orderId = deliveryOrder.Id,
                        current = deliveryOrder.Delivery.CurrentRide,
                        prev = deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id),
                        deliveryOrderRevision = deliveryOrder.SyncRevision
                    })
                    .Do(x =>
                    {
                        // Keeps the map in step with the latest event. Removing the entry when the
                        // ride is cleared means a later ride on the same order counts as Created
                        // again.
                        if (x.current != null)
                            deliveryOrderIdToRideMapping[x.orderId] = x.current;
                        else
                            deliveryOrderIdToRideMapping.Remove(x.orderId);
                    })
                    .Where(x => x.prev?.Id != x.current?.Id ||
                                x.prev?.ExternalCourierServiceId != x.current?.ExternalCourierServiceId ||
                                x.prev?.ExternalId != x.current?.ExternalId ||
                                x.prev?.Status != x.current?.Status ||
                                x.prev?.StatusDetails != x.current?.StatusDetails)
                    .Select(x => new
                    {
                        x.orderId,
                        ride = x.current ?? x.prev,
                        x.deliveryOrderRevision,
                        eventType = x.prev == null ? Brarovo.CashServer.Services.EntityEventType.Created :
                                    x.current == null ? Brarovo.CashServer.Services.EntityEventType.Removed :
                                    Brarovo.CashServer.Services.EntityEventType.Updated
                    })
                    .Select(x =>
                    {
                        // Copies the chosen ride field by field. Revision comes from the order's
                        // SyncRevision, not from the ride.
                        var result = new ApiRide(x.ride.Id);
                        result.OrderId = x.orderId;
                        result.EcsId = x.ride.ExternalCourierServiceId;
                        result.ExternalId = x.ride.ExternalId;
                        result.Status = x.ride.Status.ToApiRideStatus();
                        result.StatusDetails = x.ride.StatusDetails;
                        result.Revision = x.deliveryOrderRevision;

                        return new EntityChangedEventArgs<ApiRide>(result, x.eventType.ToApi());
                    });
            }
        }

        /// <summary>
        /// An instance property because it filters on this plug-in's module id, so a plug-in sees
        /// only its own custom data changes.
        /// </summary>
        private IObservable<CustomDataChangedEventArgs> CustomDataChangedInternal
        {
            get
            {
                return Services.CustomData.CustomDataChanged
                    .Where(x => x.PluginModuleId == plugin.ModuleId)
                    .Select(x => new CustomDataChangedEventArgs(x.Key, x.Value, x.EventType.ToApi()));
            }
        }

        #region settings

        public IObservable<decimal> ChangeSumChangedInternal
        {
            get
            {
                // FromEventPattern attaches the handler to the static ChangeSumChanged event on
                // each subscription and detaches it on disposal. Only the decimal Model is
                // emitted.
                return Observable.FromEventPattern<ModelEventArgsBase<decimal>>(
                    h => CustomerDisplayHelper.ChangeSumChanged += h,
                    h => CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model);
            }
        }
        #endregion settings

        #region INotificationService Members

        public IObservable<EntityChangedEventArgs<ApiRole>> RoleChanged
        {
            get
            {
                // Each read builds a separate pipeline. ObserveOn moves delivery onto
                // Scheduler.Default, away from the thread that raised the entity event. Faults are
                // routed through CatchToLog with the plug-in name, the notification name and
                // CreateUnexpectedException. Finally logs the unsubscribe when the subscription
                // ends.
                return Services.ServerEntities.GetObserverableFor<IRole>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ApiRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "RoleChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug(string.Format("Plugin “{0}” unsubscribed from notification “RoleChanged”", plugin.Name)))
                    .ForEachSubscription(subscription => {
                        // Each subscription is handed to the plug-in through AddResource before
                        // the subscribe message is logged.
                        plugin.AddResource(subscription);
                        Log.Debug(string.Format("Plugin “{0}” subscribed to notification “RoleChanged”", plugin.Name));
                    })
                    .RemotableForever();
            }
        }
        #endregion INotificationService Members
    }
}
