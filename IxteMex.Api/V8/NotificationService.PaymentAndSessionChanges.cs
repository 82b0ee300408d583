/*
 * Turns change notifications for cached entities, payment and session state, delivery settings,
 * products and logged-in users into observables handed out to a plugin. Each property is
 * expression-bodied, so every read builds a fresh pipeline. That pipeline takes a cache, event or
 * provider source, projects cache entities into API objects through Data.Projector where needed,
 * and moves delivery onto Scheduler.Default. Every pipeline then goes through CatchToLog with the
 * plugin name, the property name, Log and CreateUnexpectedException. It then passes
 * plugin.AddResource to ForEachSubscription and is wrapped by RemotableForever. The class derives
 * from MarshalByRefObject, so callers in another application domain reach it through a remoting
 * proxy.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Screens;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;
using Service = Brarovo.CashServer.Services.ServiceFactory;
using Caches = Brarovo.CashServer.Services.Data;
using UnexpectedException = IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException;
using IxteMexApiV8::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using VoidValue = IxteMexApiV8::IxteMex.Api.Data.Common.VoidValue;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Изменение клиента.
        /// </summary>
        public IObservable<IClient> ClientChanged =>
            Service.Instance.CommonEntities.CustomerChanges
                .ObserveOn(Scheduler.Default)
                .SelectMany(entities =>
                {
                    // Customer changes arrive as a batch of entities rather than one entity per
                    // event, and SelectMany flattens each batch into separate IClient
                    // notifications. One Projector is created per batch and shared by all its
                    // entities. For example, a batch of three customers yields three IClient items
                    // in batch order, all built by the same Projector. The entity-change
                    // properties below instead create a new Projector for every single event.
                    var projector = new Data.Projector();
                    // Select here is lazy, but SelectMany enumerates it as soon as the batch
                    // arrives, so projection runs on the Default scheduler thread. An empty batch
                    // produces no notification at all. An exception thrown while projecting one
                    // entity ends the sequence at that point and reaches the CatchToLog stage. The
                    // properties after this one receive one entity per event and wrap it, with its
                    // event type converted by ToApi, in EntityChangedEventArgs. Cash sessions come
                    // from FrontEntities and the other entity types from ServerEntities.
                    return entities.Select(e => projector.CreateFrom(e));
                })
                .CatchToLog<IClient, UnexpectedException>(plugin.Name, nameof(ClientChanged), Log,
                    CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменение источника заказа.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged =>
            Service.Instance.ServerEntities.GetObserverableFor<Caches::IMarketingSource>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedException>(plugin.Name,
                    nameof(MarketingSourceChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменение типа платежа.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged =>
            Service.Instance.ServerEntities.GetObserverableFor<Caches::IPaymentType>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IPaymentType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedException>(plugin.Name,
                    nameof(PaymentTypeChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменение типа доната.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged =>
            Service.Instance.ServerEntities.GetObserverableFor<Caches::IDonationType>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDonationType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedException>(
                    plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменение категории налога.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged =>
            Service.Instance.ServerEntities.GetObserverableFor<Caches::ITaxCategory>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedException>(plugin.Name,
                    nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменение кассовой смены
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged =>
            Service.Instance.FrontEntities.GetObserverableFor<Caches::ICafeSession>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<ICafeSession>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedException>(plugin.Name,
                    nameof(CafeSessionChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Команда официантов изменилась
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged =>
            Service.Instance.ServerEntities.GetObserverableFor<Caches::IWaiterTeam>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedException>(plugin.Name,
                    nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The source is a static event, so FromEventPattern attaches a handler when a subscription
        /// starts and detaches it when that subscription is disposed. Each subscriber therefore
        /// adds its own handler. Unlike the entity pipelines above, the value is extracted before
        /// ObserveOn, so reading Model happens on the thread that raised the event and only the
        /// decimal crosses to the Default scheduler. The stop-list, delivery-settings and
        /// quick-menu properties below follow the same order. The stop-list and quick-menu
        /// pipelines replace every notification with VoidValue.Default, so subscribers learn only
        /// that something changed and must query for the new state.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged =>
            Observable.FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>(
                    h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged += h,
                    h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged -= h)
                .Select(e => e.EventArgs.Model)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<decimal, UnexpectedException>(plugin.Name, nameof(ChangeSumChanged),
                    Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Screen changes come from the provider already as API objects, so there is no projection
        /// step. The pipeline only moves delivery to the Default scheduler and adds the shared
        /// error handling, subscription tracking and remoting stages. Because the property is
        /// re-evaluated on each access, two reads give two independent pipelines over the same
        /// provider source. Each of them is passed separately to ForEachSubscription when
        /// subscribed.
        /// </summary>
        public IObservable<IScreen> ScreenChanged =>
            provider.ScreenChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IScreen, UnexpectedException>(plugin.Name, nameof(ScreenChanged), Log,
                    CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Each bill cancellation is delivered as a single tuple pairing the order with the user,
        /// so both values reach the subscriber together in one notification.
        /// ConnectionToMainTerminalChanged below is passed through the same way. The product and
        /// user-session properties at the end do the same with sources named
        /// ProductChangedInternal, UserSessionChangedInternal and CurrentUserChangedInternal. All
        /// of them add only thread switching, CatchToLog, ForEachSubscription and RemotableForever
        /// to what their source already emits.
        /// </summary>
        public IObservable<(IOrder, IUser)> OrderBillCancelled =>
            provider.OrderBillCancelled
                .ObserveOn(Scheduler.Default)
                .CatchToLog<(IOrder, IUser), UnexpectedException>(plugin.Name,
                    nameof(OrderBillCancelled), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменилось состояние соединения с главной кассой (true - соединение рабочее, false - соединение упало.)
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged =>
            provider.ConnectionToMainTerminalChanged
                .ObserveOn(Scheduler.Default)
                .CatchToLog<bool, UnexpectedException>(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log,
                    CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Остатки по менеджерскому стоп листу изменились
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged =>
            Services.StopList.StopListChanged
                .Select(_ => VoidValue.Default)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedException>(plugin.Name,
                    nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Настройки доставки изменились
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged =>
            DeliverySettingsChangedInternal
                .Select(e => new Data.Projector().CreateFrom(e))
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IDeliverySettings, UnexpectedException>(plugin.Name,
                    nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Быстрое меню обновилось
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated =>
            Services.ServerEntities.GetObserverableFor<Caches::IQuickLabels>()
                .Select(_ => VoidValue.Default)
                .ObserveOn(Scheduler.Default)
                .CatchToLog<VoidValue, UnexpectedException>(plugin.Name,
                    nameof(QuickMenuUpdated), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Изменился (был создан или отредактирован) продукт.
        /// </summary>
        public IObservable<IProduct> ProductChanged =>
            ProductChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IProduct, UnexpectedException>(plugin.Name,
                    nameof(ProductChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Состав сотрудников, выполнивших вход в систему, изменился.
        /// </summary>
        public IObservable<IReadOnlyList<IUser>> UserSessionChanged =>
            UserSessionChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IReadOnlyList<IUser>, UnexpectedException>(plugin.Name,
                    nameof(UserSessionChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Текущий сотрудник, выполнивший вход в систему, изменился.
        /// </summary>
        public IObservable<IUser> CurrentUserChanged =>
            CurrentUserChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog<IUser, UnexpectedException>(plugin.Name,
                    nameof(CurrentUserChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();
    }
}
