/*
 * Turns change events from the cash server, from this service's own internal streams and from the
 * provider into observables that a plugin can subscribe to. Each property is expression-bodied, so
 * every read builds a new pipeline. Each pipeline projects server data to API types where needed,
 * moves delivery to the default scheduler, and sends failures through CatchToLog as
 * UnexpectedInternalException. It logs unsubscription in Finally, registers each subscription with
 * the plugin and logs it, then ends with RemotableForever. All pipelines share the plugin, Log and
 * CreateUnexpectedException members.
 */
namespace IxteMex.Api.V10
{
  using System;
  using System.Reactive.Concurrency;
  using System.Reactive.Linq;
  using log4net;
  using IxteMex.Api.Data.Common;
  using IxteMex.Api.Data.Device;
  using IxteMex.Api.Data.Orders;
  using IxteMex.Api.Data.Organization;
  using IxteMex.Api.Data.Payments;
  using IxteMex.Api.Data.Screens;
  using IxteMex.Api.Data.Security;
  using IxteMex.Api.Extensions;
  using IxteMex.Api.Data.Taxes;
  using cashserver = Brarovo.CashServer.Services;
  using IxteMex.Api.V10.Data;
  using IxteMex.Api.Exceptions;
  using IxteMex.Api.V10.Extensions;
  using Brarovo.Telemetry;

  sealed partial class NotificationService : MarshalByRefObject, INotificationService
  {
    /// <summary>
    /// Raw cash-server payment type events are converted into API events: Projector.CreateFrom maps
    /// the entity, and ToApi maps the event type. Because Select comes after ObserveOn, the
    /// projection runs on a default-scheduler thread rather than the thread that raised the event.
    /// Because CatchToLog comes after Select, errors thrown by the projection also reach it and are
    /// reported as UnexpectedInternalException tagged with the plugin name and the property name.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged =>
      cashserver.ServiceFactory.Instance.ServerEntities.GetObserverableFor<cashserver.Data.IPaymentType>()
        .ObserveOn(Scheduler.Default)
        .Select(e =>
          new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())
        )
        .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(
          plugin.Name, nameof(PaymentTypeChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PaymentTypeChanged)}”"))
        .ForEachSubscription(subscription =>
          {
            // This runs once per subscription. The subscription is passed to the plugin through
            // AddResource before the subscribe message is logged. The Finally above it logs the
            // matching unsubscribe when the sequence ends.
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PaymentTypeChanged)}”");
          }
        )
        .RemotableForever();

    /// <summary>
    /// Donation type events follow the same pipeline as PaymentTypeChanged. They come from
    /// ServerEntities, and a new Projector is created for each event to map the entity.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged =>
      cashserver.ServiceFactory.Instance.ServerEntities.GetObserverableFor<cashserver.Data.IDonationType>()
        .ObserveOn(Scheduler.Default)
        .Select(e =>
          new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())
        )
        .CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedInternalException>(
          plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DonationTypeChanged)}”"))
        .ForEachSubscription(subscription =>
          {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DonationTypeChanged)}”");
          }
        )
        .RemotableForever();

    /// <summary>
    /// Tax category events also come from ServerEntities. The only difference from the payment and
    /// donation pipelines is the entity type being observed.
    /// </summary>
    public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged =>
      cashserver.ServiceFactory.Instance.ServerEntities.GetObserverableFor<cashserver.Data.ITaxCategory>()
        .ObserveOn(Scheduler.Default)
        .Select(e =>
          new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())
        )
        .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(
          plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TaxCategoryChanged)}”"))
        .ForEachSubscription(subscription =>
          {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TaxCategoryChanged)}”");
          }
        )
        .RemotableForever();

    /// <summary>
    /// Unlike the neighbouring entity notifications, cafe session events come from FrontEntities,
    /// not ServerEntities. Changing this source would change which session events a plugin
    /// receives.
    /// </summary>
    public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged =>
      cashserver.ServiceFactory.Instance.FrontEntities.GetObserverableFor<cashserver.Data.ICafeSession>()
        .ObserveOn(Scheduler.Default)
        .Select(e =>
          new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())
        )
        .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(
          plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CafeSessionChanged)}”"))
        .ForEachSubscription(subscription =>
          {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CafeSessionChanged)}”");
          }
        )
        .RemotableForever();

    /// <summary>
    /// Waiter team events come from ServerEntities and are projected in the same way as payment
    /// types. The projection runs after the events are moved to the default scheduler.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged =>
      cashserver.ServiceFactory.Instance.ServerEntities.GetObserverableFor<cashserver.Data.IWaiterTeam>()
        .ObserveOn(Scheduler.Default)
        .Select(e =>
          new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())
        )
        .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedInternalException>(
          plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(WaiterTeamChanged)}”"))
        .ForEachSubscription(subscription =>
          {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(WaiterTeamChanged)}”");
          }
        )
        .RemotableForever();

    /// <summary>
    /// The change sum is passed on as a plain decimal with no projection step. It comes from
    /// ChangeSumChangedInternal, a member of this class, not from the cash server.
    /// </summary>
    public IObservable<decimal> ChangeSumChanged =>
      ChangeSumChangedInternal
      .ObserveOn(Scheduler.Default)
      .CatchToLog<decimal, UnexpectedInternalException>(
        plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException)
      .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ChangeSumChanged)}”"))
      .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ChangeSumChanged)}”");
        }
      )
      .RemotableForever();

    /// <summary>
    /// Screen changes are taken from the provider already typed as IScreen. So the pipeline only
    /// adds scheduling, error logging, subscription tracking and remoting.
    /// </summary>
    public IObservable<IScreen> ScreenChanged =>
      provider.ScreenChanged
      .ObserveOn(Scheduler.Default)
      .CatchToLog<IScreen, UnexpectedInternalException>(
        plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException)
      .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ScreenChanged)}”"))
      .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ScreenChanged)}”");
        }
      )
      .RemotableForever();

    /// <summary>
    /// Each notification carries an order together with a user as a tuple. The tuple type is also
    /// the element type given to CatchToLog, so the two must change together.
    /// </summary>
    public IObservable<(IOrder, IUser)> OrderBillCancelled =>
      provider.OrderBillCancelled
      .ObserveOn(Scheduler.Default)
      .CatchToLog<(IOrder, IUser), UnexpectedInternalException>(
        plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException)
      .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderBillCancelled)}”"))
      .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderBillCancelled)}”");
        }
      )
      .RemotableForever();

    /// <summary>
    /// The boolean from the provider is forwarded unchanged on each connection change to the main
    /// terminal. This pipeline does not filter out repeated values.
    /// </summary>
    public IObservable<bool> ConnectionToMainTerminalChanged =>
      provider.ConnectionToMainTerminalChanged
      .ObserveOn(Scheduler.Default)
      .CatchToLog<bool, UnexpectedInternalException>(
        plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException)
      .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ConnectionToMainTerminalChanged)}”"))
      .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ConnectionToMainTerminalChanged)}”");
        }
      )
      .RemotableForever();

    /// <summary>
    /// Each stop-list change is replaced with VoidValue.Default before scheduling. A subscriber
    /// therefore learns only that remaining amounts changed and must read them separately. Here
    /// Select runs before ObserveOn, on the thread that raised the change.
    /// </summary>
    public IObservable<VoidValue> StopListProductsRemainingAmountsChanged =>
      Services.StopList.StopListChanged // Чтобы не пересылать огромные данные, в конечную точку будет улетать пустышка, а не все данные из Сервисов
      .Select(_ => VoidValue.Default)
      .ObserveOn(Scheduler.Default)
      .CatchToLog<VoidValue, UnexpectedInternalException>(
        plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
      .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StopListProductsRemainingAmountsChanged)}”"))
      .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StopListProductsRemainingAmountsChanged)}”");
        }
      )
      .RemotableForever();

    /// <summary>
    /// Internal delivery settings are projected to the API type before ObserveOn, so the mapping
    /// runs on the source thread. CatchToLog still comes later in the chain, so projection errors
    /// are logged with the property name.
    /// </summary>
    public IObservable<IDeliverySettings> DeliverySettingsChanged =>
      DeliverySettingsChangedInternal
        .Select(e => new Projector().CreateFrom(e))
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IDeliverySettings, UnexpectedInternalException>(
          plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
        .Finally(() =>
          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliverySettingsChanged)}”"))
        .ForEachSubscription(subscription =>
            {
              // This follows the same registration order as the other notifications: first
              // AddResource, then the subscribe log message.
              plugin.AddResource(subscription);
              Log.Debug(
                $"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliverySettingsChanged)}”");
            }
        )
        .RemotableForever();

    /// <summary>
    /// Auto-addition settings are handled like delivery settings. Each value from
    /// AutoAdditionSettingsChangedInternal gets a new Projector before scheduling.
    /// </summary>
    public IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged =>
      AutoAdditionSettingsChangedInternal
        .Select(e => new Projector().CreateFrom(e))
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IAutoAdditionSettings, UnexpectedInternalException>(
          plugin.Name, nameof(AutoAdditionSettingsChanged), Log, CreateUnexpectedException)
        .Finally(() =>
          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(AutoAdditionSettingsChanged)}”"))
        .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug(
                $"Plugin “{plugin.Name}” subscribed to notification “{nameof(AutoAdditionSettingsChanged)}”");
            }
        )
        .RemotableForever();

    /// <summary>
    /// Front delivery settings are forwarded with no Select. The internal stream already produces
    /// IFrontDeliverySettings, so no projection is needed.
    /// </summary>
    public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged =>
      FrontDeliverySettingsChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IFrontDeliverySettings, UnexpectedInternalException>(
          plugin.Name, nameof(FrontDeliverySettingsChanged), Log, CreateUnexpectedException)
        .Finally(() =>
          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(FrontDeliverySettingsChanged)}”"))
        .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug(
                $"Plugin “{plugin.Name}” subscribed to notification “{nameof(FrontDeliverySettingsChanged)}”");
            }
        )
        .RemotableForever();

    /// <summary>
    /// This observes quick-label entities through Services.ServerEntities, not through
    /// cashserver.ServiceFactory.Instance. Each event's payload and event type are discarded in
    /// favour of VoidValue.Default, so subscribers get only a signal that something changed.
    /// </summary>
    public IObservable<VoidValue> QuickMenuUpdated =>
      Services.ServerEntities.GetObserverableFor<cashserver.Data.IQuickLabels>()
        .Select(_ => VoidValue.Default)
        .ObserveOn(Scheduler.Default)
        .CatchToLog<VoidValue, UnexpectedInternalException>(
          plugin.Name, nameof(QuickMenuUpdated), Log, CreateUnexpectedException)
        .Finally(() =>
          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(QuickMenuUpdated)}”"))
        .ForEachSubscription(subscription =>
        {
          // This is the last pipeline that registers its subscription with the plugin. Like the
          // others, it depends on ForEachSubscription running for each new subscriber.
          plugin.AddResource(subscription);
          Log.Debug(
            $"Plugin “{plugin.Name}” subscribed to notification “{nameof(QuickMenuUpdated)}”");
        }
      )
      .RemotableForever();
  }
}
