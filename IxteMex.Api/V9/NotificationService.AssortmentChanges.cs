extern alias IxteMexApiV9;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Entities = Brarovo.CashServer.Services;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Each property getter builds a new pipeline on every access, so two reads give two
        /// independent streams, each with its own subscription logging.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
        {
            get
            {
                // ObserveOn(Scheduler.Default) moves delivery off the thread that raised the
                // change. A slow handler in one plugin then stalls only its own stream, not the
                // entity source. The source's event order is still kept.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IProductScale>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductScale>, UnexpectedInternalException>(plugin.Name, nameof(ProductScaleChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductScaleChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription is passed to the plugin's resource list when it is
                            // created, not when it ends. This ties its lifetime to the plugin, so
                            // the subscription is not left running after the plugin goes away.
                            plugin.AddResource(subscription);
                            // Logged only after the resource is registered. If AddResource throws,
                            // no "subscribed" entry appears for that subscription.
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductScaleChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// The operator order here matches every other property. CatchToLog sits after Select, so a
        /// failure inside the projection is also caught and logged. Finally comes after CatchToLog,
        /// so the "unsubscribed" entry is written whether the stream ends by error, completion or
        /// disposal.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMeasuringUnit>> MeasuringUnitChanged
        {
            get
            {
                // Only the entity type and the projection change between these properties. The
                // threading, error handling and logging steps must stay in the same order in all
                // of them.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IMeasuringUnit>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IMeasuringUnit>, UnexpectedInternalException>(plugin.Name, nameof(MeasuringUnitChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(MeasuringUnitChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(MeasuringUnitChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// A new Projector is created for every event, so no projection state is shared between
        /// events or threads.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IProductSize>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductSize>, UnexpectedInternalException>(plugin.Name, nameof(ProductSizeChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductSizeChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductSizeChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductTag>> ProductTagChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IProductTag>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductTag>, UnexpectedInternalException>(plugin.Name, nameof(ProductTagChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductTagChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductTagChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IProductTagGroup>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductTagGroup>, UnexpectedInternalException>(plugin.Name, nameof(ProductTagGroupChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductTagGroupChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductTagGroupChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// The public compound item template is projected from the server's modifier schema entity.
        /// Changes to other entity types do not reach this stream.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged
        {
            get
            {
                // Reached through the Entities alias, unlike the other properties. Elsewhere in
                // this file that alias names the same Brarovo.CashServer.Services namespace.
                return
                    Entities.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IModifierSchema>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<ICompoundItemTemplate>, UnexpectedInternalException>(plugin.Name, nameof(CompoundItemTemplateChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CompoundItemTemplateChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CompoundItemTemplateChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Removal type changes come from the server entity set, like the other reference data
        /// here.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged
        {
            get
            {
                return
                ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IRemovalType>()
                     .ObserveOn(Scheduler.Default)
                     .Select(e => new EntityChangedEventArgs<IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                     .CatchToLog<EntityChangedEventArgs<IRemovalType>, UnexpectedInternalException>(plugin.Name, nameof(RemovalTypeChanged), Log, CreateUnexpectedException)
                     .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RemovalTypeChanged)}”"))
                     .ForEachSubscription(subscription =>
                     {
                         plugin.AddResource(subscription);
                         Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RemovalTypeChanged)}”");
                     })
                     .RemotableForever();
            }
        }

#if REPEAT_OF_NotificationService_DeliveryOrderChanged // a repeat: NotificationService.DeliveryOrderChanged is built in NotificationService.OrderAndDeliveryChanges.cs
        /// <summary>
        /// Delivery orders are read from FrontEntities, while every other stream here uses
        /// ServerEntities. Do not switch the source when copying this pattern.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged
        {
            get
            {
                // The customer is passed as Maybe.None, so orders delivered by this stream are
                // projected without their customer entity, even when the order has one.
                return
                    ServiceFactory.Instance.FrontEntities.GetObserverableFor<Entities.Data.Deliveries.IDeliveryOrderEntity>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity, Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>.Empty), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IDeliveryOrder>, UnexpectedInternalException>(plugin.Name, nameof(DeliveryOrderChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryOrderChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryOrderChanged)}”");
                        })
                        .RemotableForever();
            }
        }
#endif

#if REPEAT_OF_NotificationService_PriceCategoryChanged // a repeat: NotificationService.PriceCategoryChanged is built in NotificationService.OrderAndDeliveryChanges.cs
        /// <summary>
        /// The public price category is projected from the server's client price category entity.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IClientPriceCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IPriceCategory>, UnexpectedInternalException>(plugin.Name, nameof(PriceCategoryChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PriceCategoryChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PriceCategoryChanged)}”");
                        })
                        .RemotableForever();
            }
        }
#endif

#if REPEAT_OF_NotificationService_DiscountTypeChanged // a repeat: NotificationService.DiscountTypeChanged is built in NotificationService.OrderAndDeliveryChanges.cs
        /// <summary>
        /// Discount types are observed through the base discount type entity, so changes to every
        /// kind of discount type come through this one stream.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged
        {
            get
            {
                return
                ServiceFactory.Instance.ServerEntities.GetObserverableFor<Entities.Data.IBaseDiscountType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IDiscountType>, UnexpectedInternalException>(plugin.Name, nameof(DiscountTypeChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DiscountTypeChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        // As in the other properties, the subscription is registered before the
                        // subscribe message is logged.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DiscountTypeChanged)}”");
                    })
                    .RemotableForever();
            }
        }
#endif
    }
}
