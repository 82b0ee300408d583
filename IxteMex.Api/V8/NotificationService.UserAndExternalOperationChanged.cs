extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using AdvancedRpcLib;
using log4net;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using Screens = IxteMexApiV8::IxteMex.Api.Data.Screens;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using ExternalOperationChangedEventArgs = IxteMexApiV8::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs;
  internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
  {
#if REPEAT_OF_NotificationService_TaxCategoryChanged // a repeat: NotificationService.TaxCategoryChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// Each property read builds a new pipeline; subscribers get nothing until the first change,
    /// since every property forwards only changes and replays no current state. The same order is
    /// kept in every property below: delivery moves off the source thread, errors are logged and
    /// mapped, the unsubscribe log is attached, then the subscription is recorded, and
    /// RemotableForever wraps the result last.
    /// </summary>
    public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged => ServiceFactory.Instance.ServerEntities
        .GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TaxCategoryChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registering the subscription with the add-on ties its lifetime to the add-on, so it is
          // disposed with the add-on's other resources rather than left attached to the shared
          // entity stream. Dropping this line would leave the add-on's handler subscribed after
          // the add-on goes away.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TaxCategoryChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_CafeSessionChanged // a repeat: NotificationService.CafeSessionChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// Cash sessions come from FrontEntities, while tax categories and waiter teams come from
    /// ServerEntities; a change on one side is never seen through the other.
    /// </summary>
    public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged => ServiceFactory.Instance.FrontEntities
        .GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CafeSessionChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CafeSessionChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_WaiterTeamChanged // a repeat: NotificationService.WaiterTeamChanged is built in NotificationService.PaymentAndSessionChanges.cs
    public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged => ServiceFactory.Instance.ServerEntities
        .GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IWaiterTeam>, UnexpectedInternalException>(plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(WaiterTeamChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(WaiterTeamChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ChangeSumChanged // a repeat: NotificationService.ChangeSumChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// ChangeSumChangedInternal already carries the decimal amount, so no projection step is needed
    /// here.
    /// </summary>
    public IObservable<decimal> ChangeSumChanged => ChangeSumChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ChangeSumChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ChangeSumChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ScreenChanged // a repeat: NotificationService.ScreenChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// Screen changes come from the provider as API types already, so unlike the entity streams
    /// there is no Select before ObserveOn.
    /// </summary>
    public IObservable<Screens.IScreen> ScreenChanged =>
        provider.ScreenChanged
        .ObserveOn(Scheduler.Default)
        .CatchToLog<Screens.IScreen, UnexpectedInternalException>(plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ScreenChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ScreenChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_OrderBillCancelled // a repeat: NotificationService.OrderBillCancelled is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// The tuple element names are dropped in the CatchToLog type arguments; (IOrder, IUser) is the
    /// same type as the named tuple, so this still matches the property type.
    /// </summary>
    public IObservable<(IOrder order, IUser waiter)> OrderBillCancelled =>
        provider.OrderBillCancelled
        .ObserveOn(Scheduler.Default)
        .CatchToLog<(IOrder, IUser), UnexpectedInternalException>(plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderBillCancelled)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderBillCancelled)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ConnectionToMainTerminalChanged // a repeat: NotificationService.ConnectionToMainTerminalChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// The bool is the new connection state as reported by the provider; only transitions are
    /// pushed, so a subscriber learns the current state at the first change.
    /// </summary>
    public IObservable<bool> ConnectionToMainTerminalChanged =>
        provider.ConnectionToMainTerminalChanged
        .ObserveOn(Scheduler.Default)
        .CatchToLog<bool, UnexpectedInternalException>(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ConnectionToMainTerminalChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ConnectionToMainTerminalChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_StopListProductsRemainingAmountsChanged // a repeat: NotificationService.StopListProductsRemainingAmountsChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// The stop-list payload is replaced by VoidValue before crossing to the add-on, so subscribers
    /// learn only that remaining amounts changed and must query the amounts themselves.
    /// </summary>
    public IObservable<VoidValue> StopListProductsRemainingAmountsChanged => Services.StopList.StopListChanged
        .Select(_ => VoidValue.Default)
        .ObserveOn(Scheduler.Default)
        .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StopListProductsRemainingAmountsChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StopListProductsRemainingAmountsChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_DeliverySettingsChanged // a repeat: NotificationService.DeliverySettingsChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// The projection runs before ObserveOn, on the thread that raised the change, so a Projector
    /// failure surfaces through CatchToLog like any other error in the stream.
    /// </summary>
    public IObservable<IDeliverySettings> DeliverySettingsChanged => DeliverySettingsChangedInternal
        .Select(e => new Projector().CreateFrom(e) as IDeliverySettings)
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IDeliverySettings, UnexpectedInternalException>(plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliverySettingsChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliverySettingsChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_QuickMenuUpdated // a repeat: NotificationService.QuickMenuUpdated is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// Quick-label entities are reduced to VoidValue, so the add-on is told the quick menu changed
    /// but gets no entity or event type.
    /// </summary>
    public IObservable<VoidValue> QuickMenuUpdated => Services.ServerEntities
        .GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
        .Select(_ => VoidValue.Default)
        .ObserveOn(Scheduler.Default)
        .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, nameof(QuickMenuUpdated), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(QuickMenuUpdated)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(QuickMenuUpdated)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_ProductChanged // a repeat: NotificationService.ProductChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// ProductChangedInternal emits API products directly, with no change type, so removals cannot
    /// be told apart from updates at this level.
    /// </summary>
    public IObservable<IProduct> ProductChanged => ProductChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IProduct, UnexpectedInternalException>(plugin.Name, nameof(ProductChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_UserSessionChanged // a repeat: NotificationService.UserSessionChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// Each notification carries the whole list of users in the session, not just the difference
    /// from the previous list.
    /// </summary>
    public IObservable<IReadOnlyList<IUser>> UserSessionChanged => UserSessionChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IReadOnlyList<IUser>, UnexpectedInternalException>(plugin.Name, nameof(UserSessionChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserSessionChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserSessionChanged)}”");
        })
        .RemotableForever();
#endif

#if REPEAT_OF_NotificationService_CurrentUserChanged // a repeat: NotificationService.CurrentUserChanged is built in NotificationService.PaymentAndSessionChanges.cs
    /// <summary>
    /// CurrentUserChanged emits the user after the switch; UserChanged below reports edits to user
    /// entities together with an event type.
    /// </summary>
    public IObservable<IUser> CurrentUserChanged => CurrentUserChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<IUser, UnexpectedInternalException>(plugin.Name, nameof(CurrentUserChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CurrentUserChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CurrentUserChanged)}”");
        })
        .RemotableForever();
#endif

    public IObservable<EntityChangedEventArgs<IUser>> UserChanged => UserChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<EntityChangedEventArgs<IUser>, UnexpectedInternalException>(plugin.Name, nameof(UserChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// ExternalOperationChangedEventArgs is passed through unchanged; only threading, error mapping
    /// and lifetime tracking are added here.
    /// </summary>
    public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged => ExternalOperationChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<ExternalOperationChangedEventArgs, UnexpectedInternalException>(plugin.Name, nameof(ExternalOperationChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ExternalOperationChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ExternalOperationChanged)}”");
        })
        .RemotableForever();

#if REPEAT_OF_NotificationService_RestaurantSectionChanged // a repeat: NotificationService.RestaurantSectionChanged is built in NotificationService.RemotableActionNotifications.cs
    /// <summary>
    /// RestaurantSectionChangedInternal already yields API section arguments, so no Projector step
    /// is needed, unlike the tax category and waiter team streams.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged => RestaurantSectionChangedInternal
        .ObserveOn(Scheduler.Default)
        .CatchToLog<EntityChangedEventArgs<IRestaurantSection>, UnexpectedInternalException>(plugin.Name, nameof(RestaurantSectionChanged), Log, CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantSectionChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantSectionChanged)}”");
        })
        .RemotableForever();
#endif
  }
}
