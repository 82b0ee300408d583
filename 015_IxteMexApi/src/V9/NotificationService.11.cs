/*
 * Bridges the V9 API notification interface onto the cash server's notification service. Each
 * method passes the caller's subscriber on with a converter that turns server-side changes into
 * API objects, usually through a new Projector, and returns the resulting IDisposable handle for
 * ending the subscription. Single-entity changes are rebuilt as EntityChangedEventArgs holding the
 * projected entity and the event type mapped by ToApi, while some subscriptions drop the payload
 * and signal only with VoidValue. Sections pass a schema-matching predicate rather than a
 * converter, and the delivery-ride status subscription keeps per-subscription state recording the
 * last ride seen for each delivery order.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using ICity = IxteMexApiV9::IxteMex.Api.Data.Brd.ICity;
using IStreet = IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet;
using IClient = IxteMexApiV9::IxteMex.Api.Data.Brd.IClient;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        public IDisposable SubscribeOnPreliminaryOrdersChange(Action<EntityChangedEventArgs<IPreliminaryOrder>> subscriber)
        {
            // The converter builds a new Projector each time it runs, so no projection state
            // carries over from one change event to the next.
            return CashServerPluginServices.Notification.SubscribeOnPreliminaryOrdersChange(subscriber,
                e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnProductStocksChange(Action<EntityChangedEventArgs<IProductStocksList>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnProductStocksChange(subscriber,
                e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnDeliveryCancelCausesChange(
            Action<EntityChangedEventArgs<IDeliveryCancelCause>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnDeliveryCancelCausesChange(subscriber,
                e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnReservesChange(Action<EntityChangedEventArgs<IReserve>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnReservesChange(subscriber,
                e => new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnRegionsChange(Action<EntityChangedEventArgs<IRegion>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnRegionsChange(subscriber,
                e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnCitiesChange(Action<EntityChangedEventArgs<ICity>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnCitiesChange(subscriber,
                e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnStreetsChange(Action<IEnumerable<IStreet>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnStreetsChange(subscriber,
                entities =>
                {
                    // One Projector serves the whole batch, but Select is deferred, so entities
                    // are projected only when the subscriber enumerates the sequence, and
                    // enumerating it twice projects them twice.
                    var projector = new Projector();
                    return entities.Select(e => projector.CreateFrom(e));
                });
        }

        public IDisposable SubscribeOnClientsChange(Action<IEnumerable<IClient>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnClientsChange(subscriber,
                entities =>
                {
                    // Handled the same way as streets: the batch is projected lazily with a shared
                    // Projector, and no event type is passed on.
                    var projector = new Projector();
                    return entities.Select(e => projector.CreateFrom(e));
                });
        }

        public IDisposable SubscribeOnMarketingCampaignTypesChange(
            Action<EntityChangedEventArgs<IMarketingSource>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnMarketingCampaignTypesChange(subscriber,
                e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnPaymentTypesChange(Action<EntityChangedEventArgs<IPaymentType>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnPaymentTypesChange(subscriber,
                e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnDonationTypesChange(Action<EntityChangedEventArgs<IDonationType>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnDonationTypesChange(subscriber,
                e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnTaxCategoriesChange(Action<EntityChangedEventArgs<ITaxCategory>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnTaxCategoriesChange(subscriber,
                e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnCafeSessionChange(Action<EntityChangedEventArgs<Brarovo.Data.ICafeSession>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnCafeSessionChange(subscriber,
                e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        public IDisposable SubscribeOnWaiterTeamChange(Action<EntityChangedEventArgs<IWaiterTeam>> subscriber)
        {
            return CashServerPluginServices.Notification.SubscribeOnWaiterTeamChange(subscriber,
                e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
        }

        /// <summary>
        /// The attribute marks the returned handle as possibly null, so a caller has to check it
        /// before disposing.
        /// </summary>
        [CanBeNull]
        public IDisposable SubscribeOnStopListsChange(Action<VoidValue> subscriber)
        {
            // The stop-list dictionary is discarded and the subscriber gets only
            // VoidValue.Default, a bare "something changed" signal. Writing the lambda parameter's
            // full type fixes the converter's input type for this call.
            return CashServerPluginServices.Notification.SubscribeOnStopListsChange(subscriber,
                (IReadOnlyDictionary<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.StopListItem> a) => VoidValue.Default);
        }

        public IDisposable SubscribeOnDeliverySettingsChange(Action<IDeliverySettings> subscriber)
        {
            // The settings object itself is projected, with no Entity or event type to unwrap,
            // unlike the entity-change subscriptions above.
            return CashServerPluginServices.Notification.SubscribeOnDeliverySettingsChange(subscriber,
                e => new Projector().CreateFrom(e));
        }

        public IDisposable SubscribeOnAutoAdditionSettingsChange(Action<IAutoAdditionSettings> subscribe)
        {
            // Same shape as delivery settings: the changed settings object is projected directly
            // and handed to the subscriber.
            return CashServerPluginServices.Notification.SubscribeOnAutoAdditionSettingsChange(subscribe,
                e => new Projector().CreateFrom(e));
        }

        public IDisposable SubscribeOnQuickLabelsChange(Action<VoidValue> subscriber)
        {
            // The quick-label change arguments are thrown away. As with stop lists, the subscriber
            // only learns that a change happened.
            return CashServerPluginServices.Notification.SubscribeOnQuickLabelsChange(subscriber,
                (Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IQuickLabels> a) => VoidValue.Default);
        }

        public IDisposable SubscribeOnTerminalGroupsChange(Action<ITerminalsGroup> subscriber)
        {
            // Only the projected terminal group is passed on. The event type in the server
            // arguments is dropped, so the subscriber cannot tell additions from updates or
            // removals.
            return CashServerPluginServices.Notification.SubscribeOnTerminalGroupChange(subscriber,
                e => new Projector().CreateFrom(e.Entity));
        }

        public IDisposable SubscribeOnRestaurantChange(Action<IRestaurant> subscriber)
        {
            // Restaurant changes are taken from the front corporated properties notification. Only
            // the projected entity is delivered, and the event type is dropped.
            return CashServerPluginServices.Notification.SubscribeOnFrontCorporatedPropertiesChange(subscriber,
                e => new Projector().CreateFrom(e.Entity));
        }

        [CanBeNull]
        public IDisposable SubscribeOnUsersChange([NotNull] Action<IUser> subscriber)
        {
            // Unlike most methods here, a single Projector is created at subscribe time and reused
            // for every user change for as long as the subscription lives.
            var projector = new Projector();
            return CashServerPluginServices.Notification.SubscribeOnUsersChange(subscriber,
                (Brarovo.CashServer.Services.Data.IUser user) => projector.CreateFrom(user));
        }

        public IDisposable SubscribeOnSectionsChange(Action<IRestaurantSection> subscriber)
        {
            // The RestaurantSection schema is looked up once when subscribing. The lambda then
            // compares each changed section's SectionSchema against this captured value and yields
            // true only on a match.
            var schema = CashServerPluginServices.Metadata.Of<RestaurantSection>();
            return CashServerPluginServices.Notification.SubscribeOnSectionChange(subscriber, section => section.SectionSchema == schema.Entity);
        }

        public IDisposable SubscribeOnDeliveryRidesDriverManualAssignedTimeChange(
            Action<IEntityRide> subscriber)
        {
            // Conversion comes from the adapter returned by Projector.CreateAdapter rather than an
            // inline lambda.
            return
                CashServerPluginServices.Notification.SubscribeOnDeliveryRides(subscriber, Projector.CreateAdapter());
        }

        public IDisposable SubscribeOnDeliveryRidesStatusChange(Action<IEntityRide> subscriber)
        {
            // The dictionary belongs to this one subscription and is captured by both lambdas
            // below. It maps a delivery order id to the ride last recorded for it, so each change
            // can be compared with what came before.
            var deliveryOrderIdToRideMapping = new Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride>();
            // For each changed delivery order, the first lambda builds a tuple: the order id, its
            // current ride, the ride recorded earlier for that id (looked up with GetOrDefault),
            // and the order's local revision. The second lambda then updates the dictionary from
            // that tuple. Example: order A arrives with ride R1 and R1 is stored. A later change
            // with no ride removes A. If A then gets ride R2, the lookup finds nothing stored for
            // A.
            return CashServerPluginServices.Notification.SubscribeOnDeliveryOrdersChanges(subscriber,
                deliveryOrder => (deliveryOrder.Id, deliveryOrder.Delivery.CurrentRide,
                    deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id), deliveryOrder.LocalRevision),
                x =>
                {
                    // Item1 is the order id and Item2 is the current ride. A non-null ride
                    // overwrites any earlier entry, so the next change for the same order sees
                    // this ride as the previous one.
                    if (x.Item2 != null)
                    {
                        deliveryOrderIdToRideMapping[x.Item1] = x.Item2;
                    }
                    else
                    {
                        // Removing the entry when the order has no ride keeps the dictionary from
                        // holding orders without a ride. Remove does nothing if the id was never
                        // recorded.
                        deliveryOrderIdToRideMapping.Remove(x.Item1);
                    }
                });
        }
    }
}
