/*
 * Turns server-side change notifications into API-typed observable streams for one plug-in. Each
 * private property builds a fresh Rx pipeline over entity observables, session events, price-list
 * changes, loyalty changes or external-operation registrations, and converts internal entities to
 * API types through Data.Projector. Most streams are static and shared by every instance; only the
 * custom-data stream depends on the owning plug-in. The instance is a MarshalByRefObject with an
 * unlimited remoting lease, so the plug-in's proxy stays valid for as long as it holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Api.Attributes;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V10.Extensions;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Attributes.JetBrains;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using UnexpectedInternalException = IxteMex.Api.Exceptions.UnexpectedInternalException;

namespace IxteMex.Api.V10
{
	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Data.Brd;
	using IxteMex.Api.Data.Common;
	using IxteMex.Api.Data.Organization.Sections;
	using IxteMex.Api.Data.Security;

	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// Read from ServiceFactory.Instance on every access instead of being cached.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		private static readonly ILog Log;

		/// <summary>The subscribing plug-in: its subscriptions, its name in the log.</summary>
		private readonly IPluginHost plugin;

		private readonly NotificationsProvider provider;

		/// <summary>
		/// Both arguments are required; a null throws before either field is assigned.
		/// </summary>
		public NotificationService(IPluginHost plugin, NotificationsProvider provider)
		{
			if (plugin == null) throw new ArgumentNullException(nameof(plugin));
			if (provider == null) throw new ArgumentNullException(nameof(provider));
			this.plugin = plugin;
			this.provider = provider;
		}

		[CanBeNull]
		public override object InitializeLifetimeService()
		{
			// A null lease gives the remoted object an infinite lifetime, so the plug-in's proxy
			// does not expire while it is idle.
			return null;
		}

		/// <summary>
		/// SMS-sending settings and restriction changes do not carry the delivery settings, so the
		/// current config value is read and emitted instead; subscribers therefore always receive a
		/// whole delivery-settings object.
		/// </summary>
		private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal =>
			Services.ServerEntities.GetObserverableFor<IDeliverySettings>()
				.Select(e => e.Entity)
				.Merge(Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>().Select(_ => Services.Config.DeliverySettings))
				.Merge(Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>().Select(_ => Services.Config.DeliverySettings))
				;

		private static IObservable<IAutoAdditionSettings> AutoAdditionSettingsChangedInternal =>
			Services.ServerEntities.GetObserverableFor<IAutoAdditionSettings>().Select(e => e.Entity);

		/// <summary>
		/// Each price-list batch is flattened to distinct products, so a product with several
		/// changed keys in one batch is emitted once for that batch; the same product can still
		/// arrive from both sources.
		/// </summary>
		private static IObservable<IProduct> ProductChangedInternal => Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProduct>().Select(e => e.Entity)
			.Merge(Services.PriceList.Changes.SelectMany(keys => keys.Select(k => k.Product).Distinct())).
			Select(product => new Data.Projector().CreateFrom(product));

		/// <summary>
		/// Entity events keep their own event type, while opened, role-changed and closed sessions
		/// are reported as Updated for each user involved; a user listed in two of these groups is
		/// emitted twice.
		/// </summary>
		private static IObservable<EntityChangedEventArgs<IUser>> UserChangedInternal => 
			Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IUser>().Select(e => new EntityChangedEventArgs<IUser>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).
			Merge(Services.Users.PersonalSessionsChanged.SelectMany(args => args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys).Concat(args.ClosedSessions)).
			Select(user => new EntityChangedEventArgs<IUser>(new Data.Projector().CreateFrom(user), EntityEventType.Updated)));

		/// <summary>
		/// Batches with no session changes are dropped, and one projector serves a whole batch; the
		/// list order is opened, then role-changed, then closed.
		/// </summary>
		private static IObservable<IReadOnlyList<IUser>> UserSessionChangedInternal =>
			Services.Users.PersonalSessionsChanged.
			Where(args => args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any()).
			Select(args =>
			{
				var projector = new Data.Projector();
				return args.OpenedSessions.Keys.Concat(args.RoleChangedSessions.Keys).Concat(args.ClosedSessions).Select(user => projector.CreateFrom(user)).ToList();
			});
		
		/// <summary>
		/// StartWith captures the current user when this property is read, so a subscriber first
		/// gets that user and then each later change.
		/// </summary>
		private static IObservable<IUser> CurrentUserChangedInternal =>
			ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged.StartWith(ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser).Select(user => new Data.Projector().CreateFrom(user));

		private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal => ServiceProviderFactory.ExternalOperations.Changes.Select(
			e => new ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered));

		/// <summary>
		/// A schema change becomes a synthetic Updated event for every section whose SectionSchema
		/// equals the changed schema; these are merged with direct section events and then
		/// projected.
		/// </summary>
		private static IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChangedInternal =>
			Services.ServerEntities.GetObserverableFor<IRestaurantSectionSchema>().
				SelectMany(schema => Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IRestaurantSection>(section => section.SectionSchema == schema.Entity)).
				Select(section => new Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null)).
			Merge(Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRestaurantSection>()).
			Select(e => new EntityChangedEventArgs<IRestaurantSection>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

		private static UnexpectedInternalException CreateUnexpectedException(string message) => new UnexpectedInternalException(message);

		/// <summary>
		/// Created anew on each property read, so each returned stream keeps its own last-known
		/// ride for every delivery order id.
		/// </summary>
		private static IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChangedInternal
		{
			get
			{
				var deliveryOrderIdToRideMapping = new Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride>();

				// prevRide must be read in the Select before Do overwrites the dictionary entry
				// with the new ride.
				return Services.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
					                .Select(x => x.Entity)
					                .Select(deliveryOrder => (
						                id: deliveryOrder.Id,
						                newRide: deliveryOrder.Delivery.CurrentRide,
						                prevRide: deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id),
						                localRevision: deliveryOrder.LocalRevision))
					                .Do(x =>
					                {
						                // Removing the entry when the ride disappears makes the
						                // next ride on the same order report Created again.
						                if (x.newRide != null)
						                {
							                deliveryOrderIdToRideMapping[x.id] = x.newRide;
						                }
						                else
						                {
							                deliveryOrderIdToRideMapping.Remove(x.id);
						                }
					                })
					                .Where(x =>
					                {
						                // Only these six fields are compared, so other ride
						                // changes are suppressed; when both rides are null every
						                // comparison is equal and nothing is emitted.
						                return
							                x.prevRide?.Id != x.newRide?.Id ||
							                x.prevRide?.ExternalCourierServiceId != x.newRide?.ExternalCourierServiceId ||
							                x.prevRide?.DeliveryOfferId != x.newRide?.DeliveryOfferId ||
							                x.prevRide?.ExternalId != x.newRide?.ExternalId ||
							                x.prevRide?.Status != x.newRide?.Status ||
							                x.prevRide?.StatusDetails != x.newRide?.StatusDetails;
					                })
					                .Select(x => (
						                orderId: x.id, ride: x.newRide ?? x.prevRide,
						                localRevision: x.localRevision,
						                eventType: x.prevRide == null
							                ? Brarovo.CashServer.Services.EntityEventType.Created
							                : x.newRide == null
								                ? Brarovo.CashServer.Services.EntityEventType.Removed
								                : Brarovo.CashServer.Services.EntityEventType.Updated))
					                .Select(x =>
					                {
						                // The ride is newRide ?? prevRide, so a Removed event
						                // carries the last known ride. Example: prev null, new R1
						                // gives Created with R1; prev R1, new null gives Removed
						                // with R1; prev R1, new R2 gives Updated with R2. Revision
						                // comes from the delivery order, not the ride.
						                var apiData = new Ride(x.ride.Id)
						                {
							                OrderId = x.orderId,
							                EcsId = x.ride.ExternalCourierServiceId,
							                DeliveryOfferId = x.ride.DeliveryOfferId,
							                ExternalId = x.ride.ExternalId,
							                Status = x.ride.Status.ToApiRideStatus(),
							                StatusDetails = x.ride.StatusDetails,
							                Revision = x.localRevision
						                };
						                return new EntityChangedEventArgs<Ride>(apiData, x.eventType.ToApi());
					                });
			}
		}

		/// <summary>
		/// Instance-bound: only changes tagged with this plug-in's ModuleId are passed on.
		/// </summary>
		private IObservable<CustomDataChangedEventArgs> CustomDataChangedInternal => Services.CustomData.CustomDataChanged.Where(x => x.PluginModuleId == plugin.ModuleId).
			Select(x => new CustomDataChangedEventArgs(x.Key, x.Value, x.EventType.ToApi()));

		private static IObservable<EntityChangedEventArgs<IOrder>> OrderChangedInternal
		{
			get
			{

				var entityChanged = Services.FrontEntities.GetObserverableFor<IBaseOrderEntity>()
					.Select(e => new EntityChangedEventArgs<IOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

				// result.First is used as an order key; orders that TryGet cannot find are
				// dropped, and the rest are emitted as Updated.
				var loyaltyChanged =
					Services.BraratroCard51DiscountsCaching.LoyaltyChanges.WhereLoyaltyChanged()
						.Select(result => Services.FrontEntities.TryGet<IBaseOrderEntity>(result.First))
						.Where(order => order != null)
						.Select(order => new EntityChangedEventArgs<IOrder>(new Data.Projector().CreateFrom(order), EntityEventType.Updated))
					;

				// Merge interleaves both sources without deduplication, so one order can appear
				// twice in a row.
				return entityChanged.Merge(loyaltyChanged);
			}
		}
	}
}
