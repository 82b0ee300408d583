/*
 * Publishes change notifications from several sources as observables: cash server entity
 * observers, the customer display change-sum event, the provider and the internal streams. Each
 * getter builds a new Rx chain on every access, so two reads of one property give two independent
 * pipelines. A chain takes its source, projects items into API types with Projector or maps them
 * to a placeholder value, and moves delivery onto Scheduler.Default. It then applies CatchToLog
 * with plugin.Name and the property's own name as the label, registers each subscription through
 * plugin.AddResource, and applies RemotableForever. Deriving from MarshalByRefObject lets callers
 * in another application domain use the service by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview1.Data;
using IxteMex.Api.V9Preview1.Extensions;
using IxteMex.Common.Ui.Core.CustomerDisplayHelper;
using IxteMex.Common.Ui.MvcFramework;
using CashServerServices=Brarovo.CashServer.Services;
using IOrder=IxteMex.Api.Data.Orders.IOrder;

namespace IxteMex.Api.V9Preview1
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// The customer source emits whole collections of changed customers, which SelectMany
        /// flattens into one IClient notification per customer.
        /// </summary>
        public IObservable<IClient> ClientChanged =>
            CashServerServices.ServiceFactory.Instance.CommonEntities.CustomerChanges
                .ObserveOn(Scheduler.Default)
                .SelectMany(entities =>
                {
                    // One Projector is created per incoming batch and shared by every customer in
                    // it, rather than one per customer as in the other properties.
                    var projector = new Projector();
                    // The projection is lazy and runs when SelectMany enumerates it. An empty
                    // batch produces no notifications and does not end the stream.
                    return entities.Select(e => projector.CreateFrom(e));
                })
                .CatchToLog<IClient, UnexpectedInternalException>(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The projection runs after ObserveOn, so Projector.CreateFrom executes on a
        /// Scheduler.Default thread, not on the thread that raised the change. The entity and its
        /// change type, converted by ToApi, travel together in one EntityChangedEventArgs.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged =>
            CashServerServices.ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerServices.Data.IMarketingSource>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedInternalException>(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Built like MarketingSourceChanged, with a new Projector for each change event.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged =>
            CashServerServices.ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerServices.Data.IPaymentType>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Same shape as PaymentTypeChanged, fed by the ServerEntities observer for donation types.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged =>
            CashServerServices.ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerServices.Data.IDonationType>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedInternalException>(plugin.Name, "DonationTypeChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Tax category changes pass through the same server-entity pipeline.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged =>
            CashServerServices.ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerServices.Data.ITaxCategory>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(plugin.Name, "TaxCategoryChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Unlike the neighbouring entity streams, this one reads FrontEntities rather than
        /// ServerEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged =>
            CashServerServices.ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerServices.Data.ICafeSession>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(plugin.Name, "CafeSessionChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Waiter teams come from the ServerEntities observer, as the other server-side entities
        /// do.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged =>
            CashServerServices.ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerServices.Data.IWaiterTeam>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedInternalException>(plugin.Name, "WaiterTeamChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// FromEventPattern attaches a handler to the static CustomerDisplayHelper.ChangeSumChanged
        /// event only while a subscription is active, and detaches it when that subscription is
        /// disposed. The decimal is taken from the event args before ObserveOn, so the extraction
        /// runs on the raising thread.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged =>
            Observable.FromEventPattern<ModelEventArgs<decimal>>(h => CustomerDisplayHelper.ChangeSumChanged += h, h => CustomerDisplayHelper.ChangeSumChanged -= h)
                .Select(e => e.EventArgs.Model)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name, "ChangeSumChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The provider already supplies IScreen values, so no projection is applied and only the
        /// common error, scheduling and subscription steps are added.
        /// </summary>
        public IObservable<IScreen> ScreenChanged =>
            provider.ScreenChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IScreen, UnexpectedInternalException>(plugin.Name, "ScreenChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Each notification carries the order and the user as one tuple, passed through unchanged.
        /// </summary>
        public IObservable<(IOrder order, IUser user)> OrderBillCancelled =>
            provider.OrderBillCancelled
                .ObserveOn(Scheduler.Default)
                .CatchToLog<(IOrder order, IUser user), UnexpectedInternalException>(plugin.Name, "OrderBillCancelled", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The boolean from the provider is forwarded as it is.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged =>
            provider.ConnectionToMainTerminalChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<bool, UnexpectedInternalException>(plugin.Name, "ConnectionToMainTerminalChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Every stop list change is replaced by VoidValue.Default before ObserveOn. Subscribers
        /// learn only that the remaining amounts changed and must query them again for the values.
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged =>
            Services.StopList.StopListChanged
                .Select(_ => VoidValue.Default)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "StopListProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Each settings change gets a new Projector before ObserveOn, so here the projection runs
        /// on the source thread.
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged =>
            DeliverySettingsChangedInternal.Select(e => new Projector().CreateFrom(e))
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IDeliverySettings, UnexpectedInternalException>(plugin.Name, "DeliverySettingsChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The quick labels payload is dropped and replaced by VoidValue.Default. This source is
        /// reached through Services.ServerEntities, not through ServiceFactory.Instance.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated =>
            Services.ServerEntities.GetObserverableFor<CashServerServices.Data.IQuickLabels>().Select(_ => VoidValue.Default)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// ProductChangedInternal already yields IProduct values, so only the common steps are
        /// added.
        /// </summary>
        public IObservable<IProduct> ProductChanged =>
            ProductChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IProduct, UnexpectedInternalException>(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Each emission is the complete list of users from UserSessionChangedInternal, not a
        /// single added or removed user.
        /// </summary>
        public IObservable<IReadOnlyList<IUser>> UserSessionChanged =>
            UserSessionChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IReadOnlyList<IUser>, UnexpectedInternalException>(plugin.Name, "UserSessionChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Wraps CurrentUserChangedInternal in the same scheduling, logging and subscription steps
        /// as the other streams.
        /// </summary>
        public IObservable<IUser> CurrentUserChanged =>
            CurrentUserChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IUser, UnexpectedInternalException>(plugin.Name, "CurrentUserChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();
    }
}
