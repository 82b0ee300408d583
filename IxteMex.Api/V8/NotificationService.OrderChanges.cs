extern alias IxteMexApiV8;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IRemovalType = IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType;
using IDiscountCard = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		#region Implementation of INotificationService

		// ReSharper disable RedundantLambdaParameterType
		public IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged {
			get {
				// Each read builds a new pipeline: conversion runs on the default scheduler, not
				// on the thread that raised the change, so a slow plugin handler does not hold up
				// the source of the event.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IModifierSchema>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<IModifierSchema> e) =>
				{
					// A fresh Projector is made per event, so no projection state is shared
					// between events or subscribers.
					return new EntityChangedEventArgs<ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<ICompoundItemTemplate>, IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException>(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException).Finally(() => {
                    // Finally runs on completion, error or disposal, so this line is logged once
                    // whichever way the subscription ends.
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”");
                }).ForEachSubscription(subscription => {
                    // Each subscription is handed to the plugin as a resource, tying its lifetime
                    // to the plugin; this runs once per subscriber, not once per property read.
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
                }).RemotableForever();
			}
		}

		/// <summary>
		/// Same pipeline as CompoundItemTemplateChanged; the source type is written in full because
		/// IRemovalType is aliased to the API type in this file.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged {
			get {
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRemovalType>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRemovalType> e) =>
				{
					return new EntityChangedEventArgs<IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IRemovalType>, IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException>(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RemovalTypeChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RemovalTypeChanged”");
                }).RemotableForever();
			}
		}

		/// <summary>
		/// Orders come from FrontEntities rather than ServerEntities; otherwise the pipeline
		/// matches the others.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged {
			get {
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IBaseOrderEntity>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<IBaseOrderEntity> e) =>
				{
					return new EntityChangedEventArgs<IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IOrder>, IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException>(plugin.Name, "OrderChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderChanged”");
                }).RemotableForever();
			}
		}

#if REPEAT_OF_NotificationService_DeliveryOrderChanged // a repeat: NotificationService.DeliveryOrderChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// The customer argument is always None here, so any customer data on the projected
		/// delivery order is left out of this notification.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged {
			get {
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<IDeliveryOrderEntity> e) =>
				{
					// Maybe<ICustomerEntity>.Empty is passed on every event, so the notification
					// never looks up a customer.
					return new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity, Maybe<ICustomerEntity>.Empty), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IDeliveryOrder>, Exceptions.UnexpectedInternalException>(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
                }).RemotableForever();
			}
		}
#endif

#if REPEAT_OF_NotificationService_PriceCategoryChanged // a repeat: NotificationService.PriceCategoryChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// Price categories come from ServerEntities; the pipeline matches
		/// CompoundItemTemplateChanged.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged {
			get {
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IClientPriceCategory>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<IClientPriceCategory> e) =>
				{
					return new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IPriceCategory>, Exceptions.UnexpectedInternalException>(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PriceCategoryChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PriceCategoryChanged”");
                }).RemotableForever();
			}
		}
#endif

#if REPEAT_OF_NotificationService_DiscountTypeChanged // a repeat: NotificationService.DiscountTypeChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// Discount types come from ServerEntities; the pipeline matches
		/// CompoundItemTemplateChanged.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged {
			get {
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IBaseDiscountType>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<IBaseDiscountType> e) =>
				{
					return new EntityChangedEventArgs<IDiscountType> (new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IDiscountType>, Exceptions.UnexpectedInternalException>(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountTypeChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountTypeChanged”");
                }).RemotableForever();
			}
		}
#endif

#if REPEAT_OF_NotificationService_DiscountCardChanged // a repeat: NotificationService.DiscountCardChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// The source type is written in full because IDiscountCard is aliased to the API type in
		/// this file.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged {
			get {
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IDiscountCard> e) =>
				{
					return new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IDiscountCard>, Exceptions.UnexpectedInternalException>(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountCardChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountCardChanged”");
                }).RemotableForever();
			}
		}
#endif

#if REPEAT_OF_NotificationService_KitchenOrderChanged // a repeat: NotificationService.KitchenOrderChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// Both kitchen order types are written in full because the server and API namespaces each
		/// define an IKitchenOrder.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged {
			get {
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder> e) =>
				{
					return new EntityChangedEventArgs<IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IKitchenOrder>, Exceptions.UnexpectedInternalException>(plugin.Name, "KitchenOrderChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “KitchenOrderChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “KitchenOrderChanged”");
                }).RemotableForever();
			}
		}
#endif

#if REPEAT_OF_NotificationService_PreliminaryOrderChanged // a repeat: NotificationService.PreliminaryOrderChanged is built in NotificationService.DeliveryAndDiscountChanges.cs
		/// <summary>
		/// Both preliminary order types are written in full because the server and API namespaces
		/// each define an IPreliminaryOrder.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged {
			get
			{
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>().ObserveOn(Scheduler.Default).Select((Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder> e) =>
				{
					return new EntityChangedEventArgs<IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
				}).CatchToLog<EntityChangedEventArgs<IPreliminaryOrder>, Exceptions.UnexpectedInternalException>(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException).Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PreliminaryOrderChanged”");
                }).ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PreliminaryOrderChanged”");
                }).RemotableForever();
			}
		}
#endif
		// ReSharper restore RedundantLambdaParameterType
		#endregion
	}
}
