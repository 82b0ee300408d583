/*
 * Bridges change notifications from the Notifications streams to remote subscribers through .NET
 * events. When subscribers change, each event that has handlers gets an Rx subscription. That
 * subscription projects the incoming entity into the API data type and raises the event. All these
 * subscriptions are collected in one EventHandlingSubscription, which is disposed when subscribers
 * are cleared. Delivery order changes go to OnDeliveryOrderChanged instead, together with the
 * order's previous current ride.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMex.Api.V8.Data;
using Ride = Brarovo.CashServer.Services.Data.Ride;
using V5User = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		public event Action<ITerminalsGroup> ChangingGroup;
		public event Action<IRestaurant> ChangingRestaurant;
		public event Action<V5User> ChangingUser;

		public event Action<IDeliveryOrder> ChangingDeliveryOrder;
		public event Action<IStreet> ChangingStreet;
		public event Action<IClient> ChangingCustomer;

		#region Lifecycle

		public NotificationService()
		{
			subscription = new EventHandlingSubscription();
		}

		#endregion

		#region Rpc

		/// <summary>
		/// A null lifetime lease keeps this remoted object alive as long as its application domain
		/// runs, so remote event handlers are not cut off when a lease expires.
		/// </summary>
		public override object InitializeLifetimeService() { return null; }

		#endregion

		#region Private

		private void OnSubscribersChanged()
		{
			if (ChangingGroup != null)
			{
				subscription.AddSubscription(Notifications.GroupChanged
					.Select(e => new Data.Projector().CreateFrom(e.Entity))
					.Subscribe(group => ChangingGroup(group)));
			}

			if (ChangingRestaurant != null)
			{
				subscription.AddSubscription(Notifications.RestaurantChanged
					.Select(e => new Data.Projector().CreateFrom(e.Entity))
					.Subscribe(restaurant => ChangingRestaurant(restaurant)));
			}

			if (ChangingUser != null)
			{
				var projector = new UserProjector(Context.UsersCatalog);

				subscription.AddSubscription(Notifications.UserChanged
					.Select(user => projector.CreateFrom(user))
					.Subscribe(user => ChangingUser(user)));
			}

			if (ChangingDeliveryOrder != null)
			{
				// Holds the last current ride seen for each delivery order id, so that each change
				// can report the ride it replaced.
				var deliveryOrderIdToRideMapping = new Dictionary<Guid, Ride>();

				subscription.AddSubscription(Notifications.DeliveryOrderChanged
					.Select(deliveryOrder => (
						Id: deliveryOrder.Id,
						NewCurrentRide: deliveryOrder.Delivery.CurrentRide,
						OldCurrentRide: DictionaryHelper.GetOrDefault(deliveryOrderIdToRideMapping, deliveryOrder.Id),
						SyncRevision: deliveryOrder.SyncRevision))
					.Do(x =>
					{
						// Select reads the old ride before this step updates the map. For example,
						// changes with ride R1, then R2, then none report old values of none, R1
						// and R2, and leave no entry for that id.
						if (x.NewCurrentRide != null)
						{
							deliveryOrderIdToRideMapping[x.Id] = x.NewCurrentRide;
							return;
						}

						deliveryOrderIdToRideMapping.Remove(x.Id);
					})
					.Subscribe(x => OnDeliveryOrderChanged(x.Id, x.NewCurrentRide, x.OldCurrentRide, x.SyncRevision)));
			}

			if (ChangingStreet != null)
			{
				var projector = new Data.Projector();

				subscription.AddSubscription(Notifications.StreetChanged
					.Select(e => projector.CreateFrom(e))
					.Subscribe(street => ChangingStreet(street)));
			}

			if (ChangingCustomer != null)
			{
				var projector = new Data.Projector();

				subscription.AddSubscription(Notifications.CustomerChanged
					.Select(e => projector.CreateFrom(e))
					.Subscribe(customer => ChangingCustomer(customer)));
			}
		}

		private void OnSubscribersCleared()
		{
			// Disposes the shared container that holds every stream subscription added in
			// OnSubscribersChanged.
			subscription.Dispose();
		}

		#endregion

		private readonly EventHandlingSubscription subscription;
	}
}
