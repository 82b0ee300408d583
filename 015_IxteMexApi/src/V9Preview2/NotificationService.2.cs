/*
 * Republishes change notifications from the cash server's entity stores, the customer display, a
 * provider and the stop list as API-typed observables for a plugin. Every property builds its
 * pipeline in the same order: take a source, project internal entities into API types, move
 * delivery to the default Rx scheduler, pass errors to CatchToLog with the property name, hand
 * plugin.AddResource to ForEachSubscription, and end with RemotableForever. Each property is
 * expression-bodied, so every read builds a new, independent pipeline.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Extensions;
using IxteMex.Common.Ui.MvcFramework;

// ReSharper disable InconsistentNaming

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using CashServerData = Brarovo.CashServer.Services.Data;
using CustomerDisplayHelper = IxteMex.Common.Ui.Core.CustomerDisplayHelper.CustomerDisplayHelper;
using IStreet = IxteMex.Api.Data.Brd.IStreet;
using IClient = IxteMex.Api.Data.Brd.IClient;
using IMarketingSource = IxteMex.Api.Data.Brd.IMarketingSource;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IDonationType = IxteMex.Api.Data.Payments.IDonationType;
using ITaxCategory = IxteMex.Api.Data.Taxes.ITaxCategory;
using ICafeSession = IxteMex.Api.Data.Device.ICafeSession;
using IWaiterTeam = IxteMex.Api.Data.Device.IWaiterTeam;
using IScreen = IxteMex.Api.Data.Screens.IScreen;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IUser = IxteMex.Api.Data.Security.IUser;
using IDeliverySettings = IxteMex.Api.Data.Organization.IDeliverySettings;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V9Preview2 {
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// The source emits batches of street entities, and SelectMany flattens each batch into one
        /// API item per entity. ObserveOn comes first, so projection runs on the default scheduler,
        /// not on the thread that raised the change.
        /// </summary>
        public IObservable<IStreet> StreetChanged => ServiceFactory.Instance.CommonEntities
            .StreetChanges
            .ObserveOn(Scheduler.Default)
            .SelectMany(entities => {
                // One Projector is made per batch and reused for every entity in it; an empty
                // batch creates the Projector but emits nothing.
                var projector = new Data.Projector();
                // The projection is lazy, so each entity is converted only as SelectMany
                // enumerates the batch.
                return entities.Select(e => projector.CreateFrom(e));
            })
            .CatchToLog<IStreet, UnexpectedInternalException>(plugin.Name, $"{nameof(StreetChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Customer entities are flattened from batches into API clients, in the same way as
        /// StreetChanged.
        /// </summary>
        public IObservable<IClient> ClientChanged => ServiceFactory.Instance.CommonEntities
            .CustomerChanges
            .ObserveOn(Scheduler.Default)
            .SelectMany(entities => {
                // A fresh Projector per batch means no projector state carries over from one batch
                // to the next.
                var projector = new Data.Projector();
                // Each customer entity in the batch becomes one emitted IClient, in batch order.
                return entities.Select(e => projector.CreateFrom(e));
            })
            .CatchToLog<IClient, UnexpectedInternalException>(plugin.Name, $"{nameof(ClientChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Server-side marketing source events carry both the entity and the kind of change. Each
        /// event becomes an EntityChangedEventArgs holding the projected entity and the event type
        /// mapped through ToApi, with a new Projector for every event.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServerData.IMarketingSource>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IMarketingSource>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedInternalException>(plugin.Name, $"{nameof(MarketingSourceChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Payment types follow the same single-event pattern as MarketingSourceChanged: one server
        /// event in, one EntityChangedEventArgs out.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServerData.IPaymentType>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IPaymentType>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(plugin.Name, $"{nameof(PaymentTypeChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Donation type events are read from ServerEntities and wrapped with their mapped event
        /// type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServerData.IDonationType>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IDonationType>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedInternalException>(plugin.Name, $"{nameof(DonationTypeChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Tax category events come from ServerEntities, one projected entity per event.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServerData.ITaxCategory>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<ITaxCategory>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(plugin.Name, $"{nameof(TaxCategoryChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Unlike the neighbouring properties, cafe session events are read from FrontEntities
        /// rather than ServerEntities; the wrapping is otherwise the same.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged => ServiceFactory.Instance.FrontEntities
            .GetObserverableFor<CashServerData.ICafeSession>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<ICafeSession>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(plugin.Name, $"{nameof(CafeSessionChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Waiter team events come from ServerEntities and are wrapped like the other entity-change
        /// properties.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServerData.IWaiterTeam>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IWaiterTeam>(
                new Data.Projector().CreateFrom(e.Entity),
                e.EventType.ToApi()
            ))
            .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedInternalException>(plugin.Name, $"{nameof(WaiterTeamChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// FromEventPattern attaches a handler to the static CustomerDisplayHelper.ChangeSumChanged
        /// event when a subscriber arrives and detaches it when that subscription is disposed.
        /// Model is read before ObserveOn, so only the decimal crosses to the scheduler. For
        /// example, an event whose Model is 12.50 emits 12.50.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged => Observable
            .FromEventPattern<ModelEventArgs<decimal>>(
                h => CustomerDisplayHelper.ChangeSumChanged += h,
                h => CustomerDisplayHelper.ChangeSumChanged -= h
            )
            .Select(e => e.EventArgs.Model)
            .ObserveOn(Scheduler.Default)
            .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name, $"{nameof(ChangeSumChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// The provider already supplies API screens, so no projection is applied; the pipeline
        /// only adds scheduling, error logging and subscription handling.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => provider.ScreenChanged
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IScreen, UnexpectedInternalException>(plugin.Name, $"{nameof(ScreenChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// The pair of cancelled order and user passes through unchanged as a named tuple.
        /// </summary>
        public IObservable<(IOrder Order, IUser User)> OrderBillCancelled => provider.OrderBillCancelled
            .ObserveOn(Scheduler.Default)
            .CatchToLog<(IOrder Order, IUser User), UnexpectedInternalException>(plugin.Name, $"{nameof(OrderBillCancelled)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// The boolean from the provider passes through unchanged; no filtering removes repeated
        /// equal values.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged => provider.ConnectionToMainTerminalChanged
            .ObserveOn(Scheduler.Default)
            .CatchToLog<bool, UnexpectedInternalException>(plugin.Name, $"{nameof(ConnectionToMainTerminalChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Each stop list change is reduced to VoidValue.Default. The notification therefore only
        /// signals that a change happened and carries no product or amount data. The Select runs
        /// before ObserveOn, on the thread that raised the change.
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged => Services.StopList.StopListChanged
            .Select(_ => VoidValue.Default)
            .ObserveOn(Scheduler.Default)
            .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, $"{nameof(StopListProductsRemainingAmountsChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Projection into IDeliverySettings happens before ObserveOn, so a new Projector runs on
        /// the source's thread for each emitted value.
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged => DeliverySettingsChangedInternal
            .Select(e => new Data.Projector().CreateFrom(e))
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IDeliverySettings, UnexpectedInternalException>(plugin.Name, $"{nameof(DeliverySettingsChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// This reads from Services.ServerEntities rather than ServiceFactory.Instance. Every quick
        /// labels event, whatever its change kind, becomes VoidValue.Default.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated => Services.ServerEntities
            .GetObserverableFor<CashServerData.IQuickLabels>()
            .Select(_ => VoidValue.Default)
            .ObserveOn(Scheduler.Default)
            .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, $"{nameof(QuickMenuUpdated)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// ProductChangedInternal already emits IProduct, so only the common scheduling, logging
        /// and subscription steps are added.
        /// </summary>
        public IObservable<IProduct> ProductChanged => ProductChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IProduct, UnexpectedInternalException>(plugin.Name, $"{nameof(ProductChanged)}", Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
    }
}
