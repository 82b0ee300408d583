extern alias IxteMexApiV9;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    // ReSharper disable once UnusedType.Global
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        #region Payments

#if REPEAT_OF_NotificationService_PaymentTypeChanged // a repeat: NotificationService.PaymentTypeChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Every notification property builds a fresh pipeline on each get, so each read gives the
        /// plugin its own independent subscription chain. The order is the same in all of them:
        /// ObserveOn, then CatchToLog, then Finally, then ForEachSubscription, then
        /// RemotableForever.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged => 
            Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(PaymentTypeChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PaymentTypeChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Registering the subscription with the plugin lets the plugin's resources own it.
                // This runs once for each subscriber, not once for each property read.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PaymentTypeChanged)}”");
            })
            .RemotableForever();
#endif

        #endregion

#if REPEAT_OF_NotificationService_DonationTypeChanged // a repeat: NotificationService.DonationTypeChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Donation types come from ServerEntities, like payment types. Each entity is projected
        /// into the API type before it reaches the plugin.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged =>
            Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DonationTypeChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DonationTypeChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_TaxCategoryChanged // a repeat: NotificationService.TaxCategoryChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// The EventType is converted with ToApi so plugins never see the server-side event enum.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged => 
            Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TaxCategoryChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TaxCategoryChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_CafeSessionChanged // a repeat: NotificationService.CafeSessionChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Cafe sessions are the exception among the entity streams: they come from FrontEntities,
        /// not ServerEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged => 
            Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CafeSessionChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // The subscribe message is written only after AddResource, so the log entry
                // implies the subscription is already tracked.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CafeSessionChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_WaiterTeamChanged // a repeat: NotificationService.WaiterTeamChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// The Select runs before CatchToLog. Because of that, a failing projection is also caught
        /// and logged under this notification's name.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged =>
            Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(WaiterTeamChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // The unsubscribe message comes from Finally, which sits upstream of this hook. It
                // is logged when the chain completes, errors, or is disposed.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(WaiterTeamChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ChangeSumChanged // a repeat: NotificationService.ChangeSumChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Values are passed through unchanged. Only scheduling, error logging and lifetime
        /// tracking are added here.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged =>
            ChangeSumChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ChangeSumChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // This is tracked per plugin, so the subscription's lifetime is tied to the plugin
                // that subscribed.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ChangeSumChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ScreenChanged // a repeat: NotificationService.ScreenChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Screen changes are already API objects, so no projection is needed.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Screens.IScreen> ScreenChanged =>
            provider.ScreenChanged
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ScreenChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Registration with the plugin happens before the debug log. This matches the
                // other notifications.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ScreenChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_OrderBillCancelled // a repeat: NotificationService.OrderBillCancelled is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Each event carries the order together with the user it is paired with.
        /// </summary>
        public IObservable<(IOrder, IUser)> OrderBillCancelled =>
            provider.OrderBillCancelled
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderBillCancelled)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Like the others, this subscription is added to the plugin's resources when the
                // subscription is made.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderBillCancelled)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ConnectionToMainTerminalChanged // a repeat: NotificationService.ConnectionToMainTerminalChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
    /// <summary>
    /// Факт подключения / отключения клиента к / от главного терминала
    /// bool = true - подключение состоялось, false - подключение потеряно/не инициировано
    /// </summary>
    public IObservable<bool> ConnectionToMainTerminalChanged =>
            provider.ConnectionToMainTerminalChanged
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ConnectionToMainTerminalChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Plugin callbacks run on Scheduler.Default, not on the provider's thread. A slow
                // handler therefore does not run on the thread that raised the connection change.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ConnectionToMainTerminalChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_StopListProductsRemainingAmountsChanged // a repeat: NotificationService.StopListProductsRemainingAmountsChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Stop-list changes are reduced to VoidValue. Plugins are told only that remaining amounts
        /// changed and must query them again.
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged =>
            Services.StopList.StopListChanged
            .Select(_ => VoidValue.Default)
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StopListProductsRemainingAmountsChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Each subscriber is recorded separately, so two subscriptions from the same
                // plugin produce two resources and two log entries.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StopListProductsRemainingAmountsChanged)}”");
            })
            .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_DeliverySettingsChanged // a repeat: NotificationService.DeliverySettingsChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Here the projection comes before ObserveOn, so Projector runs on the source's thread. In
        /// the entity streams above it runs on the default scheduler.
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged =>
            DeliverySettingsChangedInternal
            .Select(e => new Projector().CreateFrom(e))
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliverySettingsChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Tracked with the plugin so the subscription does not outlive the plugin's
                // resources.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliverySettingsChanged)}”");
            })
            .RemotableForever();
#endif

        /// <summary>
        /// The same ordering as delivery settings applies: projection first, then the switch to the
        /// default scheduler.
        /// </summary>
        public IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged =>
            AutoAdditionSettingsChangedInternal
            .Select(e => new Projector().CreateFrom(e))
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(AutoAdditionSettingsChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(AutoAdditionSettingsChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Tracked per plugin and logged once for each subscription.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(AutoAdditionSettingsChanged)}”");
            })
            .RemotableForever();

        /// <summary>
        /// No projection is applied here. The internal stream already yields the API type.
        /// </summary>
        public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged =>
            FrontDeliverySettingsChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(FrontDeliverySettingsChanged), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(FrontDeliverySettingsChanged)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Added to the plugin's resources before the subscribe message is logged.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(FrontDeliverySettingsChanged)}”");
            })
            .RemotableForever();

#if REPEAT_OF_NotificationService_QuickMenuUpdated // a repeat: NotificationService.QuickMenuUpdated is built in NotificationService.ClientPaymentAndScreenChanges.cs
        /// <summary>
        /// Any change to quick labels counts as a quick-menu update. The payload is dropped and
        /// only a VoidValue signal is sent.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated =>
            Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
            .Select(_ => VoidValue.Default)
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(QuickMenuUpdated), Log, CreateUnexpectedException)
            .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(QuickMenuUpdated)}”"); })
            .ForEachSubscription(subscription =>
            {
                // Registered with the plugin like every other notification, so the plugin's
                // resources account for it.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(QuickMenuUpdated)}”");
            })
            .RemotableForever();
#endif
    }
}
