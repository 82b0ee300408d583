/*
 * Turns changes in two filtered views of the delivery list into user messages: one view holds
 * deliveries whose time to cook is exceeded, the other holds unconfirmed deliveries that need
 * confirmation by time. Each view's CollectionChanged handler posts messages for deliveries that
 * enter and forgets deliveries that leave. Both views share one set of notified ids, so a delivery
 * is announced once while its id stays recorded. A separate settings subscription reports delivery
 * durations changed by another terminal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.RxExt.Linq;
using Brarovo.Framework.UI.ObjectPaths;

namespace IxteMex.Model.Deliveries
{
	public sealed class DeliveriesNotificationModel : DisposableModelBase<DeliveriesNotificationModel>
	{
		readonly ReadOnlyFilterCollection<IDeliveryInfoModel> timeToCookExceededDeliveries;
		readonly ReadOnlyFilterCollection<IDeliveryInfoModel> confirmNeededDeliveries;

		/// <summary>
		/// Notified ids, shared by both views. An id recorded through one view makes Add return
		/// false in the other, so that delivery gets no second message until a Remove or Reset in
		/// either view drops the id.
		/// </summary>
		readonly HashSet<Guid> notificatedDeliveries = new HashSet<Guid>();

		public DeliveriesNotificationModel(ObservableCollection<IDeliveryInfoModel> allDeliveryInfos)
		{
			if (allDeliveryInfos == null) throw new ArgumentNullException("allDeliveryInfos");

			timeToCookExceededDeliveries = ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
				allDeliveryInfos,
				d => d.TimeToCookExceededNeedShowNotification,
				DeliveryInfoModel.TimeToCookExceededNeedShowNotificationProperty);

			confirmNeededDeliveries = ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
				allDeliveryInfos,
				d => d.DeliveryOrderStatus == DeliveryOrderStatus.Unconfirmed && d.ConfirmNeededByTime,
				DeliveryInfoModel.DeliveryOrderStatusProperty,
				DeliveryInfoModel.ConfirmNeededByTimeProperty);

			// Handlers are attached before the initial posts below, which cover deliveries already
			// in the views when the model is built.
			timeToCookExceededDeliveries.CollectionChanged += TimeToCookExceededDeliveries_CollectionChanged;
			confirmNeededDeliveries.CollectionChanged += ConfirmNeededDeliveries_CollectionChanged;

			PostTimeToCookNotificationsIfNeeded(timeToCookExceededDeliveries);

			PostConfirmNeededNotificationsIfNeeded(confirmNeededDeliveries);

			// Registered through AddDisposable so the subscription is tied to this model's
			// disposal.
			AddDisposable(FrontEntityChanged<IFrontDeliverySettings>.Observable
				.Select(e => e.Entity)
				.Subscribe(SendNotificationTerminalDeliveryDurationChanged));
		}

		void TimeToCookExceededDeliveries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					PostTimeToCookNotificationsIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>());
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveFromNotificated(e.OldItems.Cast<IDeliveryInfoModel>());
					break;
				case NotifyCollectionChangedAction.Replace:
					PostTimeToCookNotificationsIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>());
					RemoveFromNotificated(e.OldItems.Cast<IDeliveryInfoModel>());
					break;
				// Move only reorders the view, so membership and the notified set stay the same.
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Reset:
					// Reset carries no item lists, so recorded ids missing from this view are
					// dropped, then every current member is offered again. ToList materializes the
					// difference before the set is modified.
					var deletedIds = notificatedDeliveries.Except(timeToCookExceededDeliveries.Select(d => d.Id)).ToList();
					RemoveFromNotificated(deletedIds);
					PostTimeToCookNotificationsIfNeeded(timeToCookExceededDeliveries);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		void ConfirmNeededDeliveries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					PostConfirmNeededNotificationsIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>());
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveFromNotificated(e.OldItems.Cast<IDeliveryInfoModel>());
					break;
				case NotifyCollectionChangedAction.Replace:
					PostConfirmNeededNotificationsIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>());
					RemoveFromNotificated(e.OldItems.Cast<IDeliveryInfoModel>());
					break;
				case NotifyCollectionChangedAction.Move:
					break;
				case NotifyCollectionChangedAction.Reset:
					var deletedIds = notificatedDeliveries.Except(confirmNeededDeliveries.Select(d => d.Id)).ToList();
					RemoveFromNotificated(deletedIds);
					PostConfirmNeededNotificationsIfNeeded(confirmNeededDeliveries);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Removing an id that is not in the set does nothing, so overlapping removals do no harm.
		/// </summary>
		private void RemoveFromNotificated(IEnumerable<Guid> deliveryIds)
		{
			if (deliveryIds == null) throw new ArgumentNullException("deliveryIds");
			deliveryIds.ForEach(id => notificatedDeliveries.Remove(id));
		}

		private void RemoveFromNotificated(IEnumerable<IDeliveryInfoModel> deliveries)
		{
			if (deliveries == null) throw new ArgumentNullException("deliveries");
			RemoveFromNotificated(deliveries.Select(d => d.Id));
		}

		void PostTimeToCookNotificationsIfNeeded(IEnumerable<IDeliveryInfoModel> deliveries)
		{
			if (deliveries == null) throw new ArgumentNullException("deliveries");

			var deliverySettings = Services.Config.DeliverySettings;

			// Returning here records no id, so a delivery seen while this notification is off can
			// still be announced by a later Add or Reset.
			if (deliverySettings.DeliveryServicePrintTimeOption == DeliveryServicePrintTimeOption.AUTOMATICALLY) return;
			if (!deliverySettings.ShowTimeToCookNotification) return;

			// Add runs first in the && and returns false for an id already present, so duplicates
			// are skipped. An id is recorded even when every order item is deleted, so that
			// delivery gets no message until its id is removed.
			deliveries.Where(deliveryInfoModel => notificatedDeliveries.Add(deliveryInfoModel.Id)
				&& deliveryInfoModel.BaseOrder.Items.Any(i => !i.IsDeleted())).ForEach(PostTimeToCookNotifications);
		}

		void PostConfirmNeededNotificationsIfNeeded(IEnumerable<IDeliveryInfoModel> deliveries)
		{
			if (deliveries == null) throw new ArgumentNullException("deliveries");

			// Has no settings gate, so every delivery whose id is newly added is announced.
			deliveries.Where(deliveryInfoModel => notificatedDeliveries.Add(deliveryInfoModel.Id)).ForEach(
				PostConfirmNeededNotifications);
		}

		void PostTimeToCookNotifications(IDeliveryInfoModel delivery)
		{
			if (delivery == null) throw new ArgumentNullException("delivery");
			// A delivery outside the time-to-cook view ends in an InvalidOperationException that
			// carries its id.
			if (timeToCookExceededDeliveries.Contains(delivery))
			{
				var message = string.Format(
					BrdLocalResources.NeedStartDeliveryCookNotificationMessageFormat,
					delivery.Number,
					delivery.DateTime
					);
				// Posted as an error message in the Delivery category, filled with the delivery's
				// number and DateTime.
				Services.Messages.AddErrorMessage(message, MessagesResources.Delivery);
				return;
			}
			throw new InvalidOperationException(string.Format("Cannot find reason for delivery notification, delivery: {0}", delivery.Id));
		}

		void PostConfirmNeededNotifications(IDeliveryInfoModel delivery)
		{
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (confirmNeededDeliveries.Contains(delivery))
			{
				var message = string.Format(
					BrdLocalResources.NeedConfirmDeliveryNotificationMessageFormat,
					delivery.Number,
					delivery.DateTime
					);
				Services.Messages.AddErrorMessage(message, MessagesResources.Delivery);
				return;
			}
			throw new InvalidOperationException(string.Format("Cannot find reason for delivery notification, delivery: {0}", delivery.Id));
		}

		private void SendNotificationTerminalDeliveryDurationChanged(IFrontDeliverySettings duration)
		{
			if (!duration.IsLastChangedByOtherTerminal())
			{
				return;
			}
			if (duration.HasTerminalDeliveryDuration())
			{
				// Each duration prints as hours and minutes, so 1 h 30 min becomes 01:30; a null
				// duration shows the localized default text. The hh specifier drops days, so 25 h
				// prints as 01:00.
				var message = string.Format(
					BrdLocalResources.DeliveryDurationChanged,
					duration.CourierDeliveryDuration?.ToString(@"hh\:mm") ?? CommonUILocalResources.ByDefault,
					duration.SelfServiceDeliveryDuration?.ToString(@"hh\:mm") ?? CommonUILocalResources.ByDefault
				);
				Services.Messages.AddWarningMessage(message, MessagesResources.Delivery);
			}
			else
			{
				// With no terminal duration set, an informational reset message is posted instead
				// of a warning.
				Services.Messages.AddNotificationMessage(
					BrdLocalResources.DeliveryDurationResetToDefault,
					MessagesResources.Delivery);
			}
		}

		protected override void DisposeCore()
		{
			// Handlers are detached before the views are disposed, and base.DisposeCore runs last.
			timeToCookExceededDeliveries.CollectionChanged -= TimeToCookExceededDeliveries_CollectionChanged;
			confirmNeededDeliveries.CollectionChanged -= ConfirmNeededDeliveries_CollectionChanged;
			timeToCookExceededDeliveries.Dispose();
			confirmNeededDeliveries.Dispose();
			base.DisposeCore();
		}
	}
}
