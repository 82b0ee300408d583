/*
 * Turns change feeds from the cash server's entity stores, a static customer display event and
 * several provider streams into observables of the versioned API types. Each property getter
 * builds a new pipeline on every access, so two reads give two independent observables. Each
 * pipeline moves notifications onto Scheduler.Default and, where needed, maps internal data to API
 * objects through a Projector. It then passes the stream to CatchToLog with the plugin name, the
 * property name, Log and CreateUnexpectedException, hands each subscription to plugin.AddResource,
 * and ends with RemotableForever. The class derives from MarshalByRefObject, so callers in another
 * application domain reach it by reference.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.Common.Ui.Eventful;
using IxteMex.Common.Ui.MvcFramework;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Screens;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IStreet = IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet;
using IClient = IxteMexApiV9::IxteMex.Api.Data.Brd.IClient;
using IMarketingSource = IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Emits one IStreet per changed street, although the source reports changes in batches.
        /// </summary>
        public IObservable<IStreet> StreetChanged
        {
            get
            {
                // ObserveOn comes first, so the projection below runs on the default scheduler
                // rather than on the thread that raised the change.
                return ServiceFactory.Instance.CommonEntities.StreetChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities =>
                        {
                            // One Projector serves a whole batch: a batch of three streets yields
                            // three IStreet notifications, all made by this single instance, while
                            // the next batch gets a new one.
                            var projector = new Projector();
                            return entities.Select(e => projector.CreateFrom(e));
                        })
                    .CatchToLog<IStreet, UnexpectedInternalException>(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Same batch-flattening shape as StreetChanged, but it reads CustomerChanges and projects
        /// each entity to IClient.
        /// </summary>
        public IObservable<IClient> ClientChanged
        {
            get
            {
                // A batch with no entities yields no notification, because SelectMany emits
                // nothing for an empty sequence.
                return ServiceFactory.Instance.CommonEntities.CustomerChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities =>
                        {
                            var projector = new Projector();
                            return entities.Select(e => projector.CreateFrom(e));
                        })
                    .CatchToLog<IClient, UnexpectedInternalException>(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Unlike the batched feeds above, each source event carries a single entity, so the output
        /// is one EntityChangedEventArgs per event.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
        {
            get
            {
                // The getter creates a new Projector for every event, and ToApi converts the
                // internal event type into the API event type, which travels next to the projected
                // entity.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedInternalException>(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Follows the MarketingSourceChanged pattern for payment types, taken from ServerEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The full alias-qualified name selects the IDonationType of the versioned API assembly
        /// rather than the internal IDonationType passed to GetObserverableFor.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType>> DonationTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType>, UnexpectedInternalException>(plugin.Name, "DonationTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Tax category changes from ServerEntities, wrapped with their converted event type in the
        /// same way.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(plugin.Name, "TaxCategoryChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Cafe session changes come from FrontEntities, not ServerEntities like the neighbouring
        /// entity feeds.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged
        {
            get
            {
                // The projection comes after ObserveOn here as well, so it runs on the default
                // scheduler.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(plugin.Name, "CafeSessionChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Waiter team changes from ServerEntities, projected and wrapped with the converted event
        /// type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedInternalException>(plugin.Name, "WaiterTeamChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Publishes each new change sum reported by the customer display helper as a plain
        /// decimal.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged
        {
            get
            {
                // FromEventPattern attaches the handler to the static event when a subscriber
                // arrives and detaches it when that subscription is disposed. Because Select comes
                // before ObserveOn, the Model value is read on the thread that raised the event.
                return Observable
                    .FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>(h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged += h,
                                                               h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name, "ChangeSumChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Passes the provider's screen notifications through unchanged and only adds the
        /// scheduler, logging and subscription steps.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => 
            provider.ScreenChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IScreen, UnexpectedInternalException>(plugin.Name, "ScreenChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Each notification pairs the order whose bill was cancelled with the user reported beside
        /// it.
        /// </summary>
        public IObservable<(IOrder order, IUser employee)> OrderBillCancelled =>
            provider.OrderBillCancelled
                .ObserveOn(Scheduler.Default)
                .CatchToLog<(IOrder order, IUser employee), UnexpectedInternalException>(plugin.Name, "OrderBillCancelled", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Forwards the provider's boolean connection state values unchanged.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged =>
            provider.ConnectionToMainTerminalChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<bool, UnexpectedInternalException>(plugin.Name, "ConnectionToMainTerminalChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Drops the stop-list payload and emits VoidValue.Default. A subscriber learns only that
        /// remaining amounts changed and must read the new amounts itself.
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged =>
            Services.StopList.StopListChanged
                .Select(_ => VoidValue.Default)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "StopListProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The Projector converts each internal settings object to IDeliverySettings before the
        /// switch to the default scheduler.
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged =>
             DeliverySettingsChangedInternal
                .Select(e => new Projector().CreateFrom(e))
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IDeliverySettings, UnexpectedInternalException>(plugin.Name, "DeliverySettingsChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Every change to the quick labels entity becomes a bare VoidValue.Default, whatever the
        /// entity or event type.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated =>
            Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
                .Select(_ => VoidValue.Default) 
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// ProductChangedInternal already yields IProduct, so no projection step is needed here.
        /// </summary>
        public IObservable<IProduct> ProductChanged =>
            ProductChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IProduct, UnexpectedInternalException>(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();
    }
}
