/*
 * Exposes change notifications for assortment and order reference data to a plugin as observable
 * streams. Each property getter builds one pipeline: it takes the entity-change observable for one
 * internal type, moves notifications onto the default Rx scheduler, and projects each entity into
 * its API shape with a new Projector. It also converts the event type with ToApi, routes errors
 * through CatchToLog and logs when the stream ends. Each subscription is registered with the
 * plugin as a resource, and the result is passed through RemotableForever. The getters share only
 * the plugin, Log and CreateUnexpectedException members of this partial class.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using FrontData = IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10
{
	sealed partial class NotificationService: MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// The getter builds a new pipeline on every read and caches nothing, so two reads give two
		/// independent streams, each registering its own subscription with the plugin.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductScale>> ProductScaleChanged
		{
			get
			{
				// The order of steps matters. ObserveOn comes before Select, so projection runs on
				// the default scheduler rather than on the thread that raised the change. Select
				// comes before CatchToLog, so an exception from Projector or ToApi becomes OnError
				// and gets the same handling as a source failure. Finally comes after CatchToLog,
				// so the unsubscribed message is written whether the stream is disposed, completes
				// or ends in error.
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IProductScale>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductScaleChanged”"))
						.ForEachSubscription(subscription =>
						{
							// Adding the subscription as a plugin resource ties its lifetime to
							// the plugin. The subscribed message is logged only after
							// registration.
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductScaleChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// This uses the same pipeline as ProductScaleChanged, but for measuring units. The
		/// notification name appears in three string literals, so a rename needs all three changed
		/// to keep the log lines consistent.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IMeasuringUnit>> MeasuringUnitChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IMeasuringUnit>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "MeasuringUnitChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “MeasuringUnitChanged”"))
						.ForEachSubscription(subscription =>
						{
							// Each new subscriber to this stream adds one more resource to the
							// plugin.
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “MeasuringUnitChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// This is the same pipeline for product sizes, sourced from the server entity store.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductSize>> ProductSizeChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IProductSize>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductSizeChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductSizeChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// This is the same pipeline for product tags. Tag group changes arrive on the separate
		/// ProductTagGroupChanged stream.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductTag>> ProductTagChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IProductTag>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductTagChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// This is the same pipeline for tag groups. Ordering between this stream and
		/// ProductTagChanged isn't coordinated here, because each is scheduled independently.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductTagGroup>> ProductTagGroupChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IProductTagGroup>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductTagGroupChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagGroupChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagGroupChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// The API exposes compound item templates, but the source observable is IModifierSchema.
		/// The Projector overload for that entity produces the ICompoundItemTemplate payload, so a
		/// change to modifier schemas is what raises this notification.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.ICompoundItemTemplate>> CompoundItemTemplateChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IModifierSchema>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Assortment.ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// Removal types belong to the Orders API namespace but still come from ServerEntities,
		/// like the assortment streams above.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IRemovalType>> RemovalTypeChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IRemovalType>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RemovalTypeChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RemovalTypeChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// This is the only notification in this part that reads from FrontEntities instead of
		/// ServerEntities, observing IDeliveryOrderEntity changes. A maintainer moving it to the
		/// other store would change which events it sees.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IDeliveryOrder>> DeliveryOrderChanged
		{
			get
			{
				return
					ServiceFactory.Instance.FrontEntities
						.GetObserverableFor<IDeliveryOrderEntity>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// The source type is IClientPriceCategory, and the Projector turns it into the API
		/// IPriceCategory.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IPriceCategory>> PriceCategoryChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IClientPriceCategory>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PriceCategoryChanged”"))
						.ForEachSubscription(subscription =>
						{
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PriceCategoryChanged”");
						})
						.RemotableForever();
			}
		}
		/// <summary>
		/// The source type is IBaseDiscountType, projected into the API IDiscountType. The
		/// remaining steps match every other notification here.
		/// </summary>
		public IObservable<FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IDiscountType>> DiscountTypeChanged
		{
			get
			{
				return
					ServiceFactory.Instance.ServerEntities
						.GetObserverableFor<IBaseDiscountType>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new FrontData.Common.EntityChangedEventArgs<FrontData.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountTypeChanged”"))
						.ForEachSubscription(subscription =>
						{
							// As in each getter, registration and the subscribed log line happen
							// once per subscription, not once per property read.
							plugin.AddResource(subscription);
							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountTypeChanged”");
						})
						.RemotableForever();
			}
		}
	}
}
