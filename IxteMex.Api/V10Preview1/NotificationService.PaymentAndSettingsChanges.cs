extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

// ReSharper disable CheckNamespace
namespace IxteMex.Api.V10Preview1
// ReSharper restore CheckNamespace
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
	    /// <summary>
	    /// Each read of this property builds a new pipeline, so two reads give two independent
	    /// chains, each with its own subscription log and its own resource registration. The
	    /// operators run in this order: server entity stream, hop to the default scheduler,
	    /// projection into the API type, error logging, unsubscribe logging, per-subscription
	    /// registration. Every notification below follows the same order, so keep them aligned when
	    /// one changes.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
		                                                                                                 .ObserveOn(Scheduler.Default)
		                                                                                                 .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(MarketingSourceChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                                        {
		                                                                                                                                                                                                                                                                                                                                                            // In Rx, this Finally action runs only after the
		                                                                                                                                                                                                                                                                                                                                                            // sequence terminates or the subscriber disposes. It
		                                                                                                                                                                                                                                                                                                                                                            // never runs at subscribe time, so every
		                                                                                                                                                                                                                                                                                                                                                            // "subscribed" line should pair with one
		                                                                                                                                                                                                                                                                                                                                                            // "unsubscribed" line.
		                                                                                                                                                                                                                                                                                                                                                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(MarketingSourceChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                        }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                                                {
		                                                                                                                                                                                                                                                                                                                                                                                    // Registering the subscription with the plugin ties
		                                                                                                                                                                                                                                                                                                                                                                                    // its lifetime to the add-on. When the add-on's
		                                                                                                                                                                                                                                                                                                                                                                                    // resources are released, this subscription goes
		                                                                                                                                                                                                                                                                                                                                                                                    // with them, and the Finally above logs the
		                                                                                                                                                                                                                                                                                                                                                                                    // unsubscription.
		                                                                                                                                                                                                                                                                                                                                                                                    plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                                    // The notification name comes from nameof, so
		                                                                                                                                                                                                                                                                                                                                                                                    // renaming the property keeps the log text in step
		                                                                                                                                                                                                                                                                                                                                                                                    // without a separate string edit.
		                                                                                                                                                                                                                                                                                                                                                                                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(MarketingSourceChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                                                })).RemotableForever();

	    /// <summary>
	    /// This follows the marketing-source pipeline exactly, but uses payment types from the
	    /// server entity store. Scheduler hop, projection, error logging and lifetime tie-in happen
	    /// in the same order.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
		                                                                                          .ObserveOn(Scheduler.Default)
		                                                                                          .Select(e => new EntityChangedEventArgs<IPaymentType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(PaymentTypeChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                      {
		                                                                                                                                                                                                                                                                                                                                          // This logs once per subscription when the
		                                                                                                                                                                                                                                                                                                                                          // payment-type chain ends, whether by completion,
		                                                                                                                                                                                                                                                                                                                                          // error or disposal.
		                                                                                                                                                                                                                                                                                                                                          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PaymentTypeChanged)}”");
		                                                                                                                                                                                                                                                                                                                                      }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                              {
		                                                                                                                                                                                                                                                                                                                                                                  // This subscription belongs to the plugin and is
		                                                                                                                                                                                                                                                                                                                                                                  // released together with the add-on's other
		                                                                                                                                                                                                                                                                                                                                                                  // resources.
		                                                                                                                                                                                                                                                                                                                                                                  plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                  Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PaymentTypeChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                              })).RemotableForever();

	    // DonationTypeChanged, TaxCategoryChanged, CafeSessionChanged, WaiterTeamChanged and ChangeSumChanged are built from NotificationService.DeclaredChangeEvents.cs (the shapes INotificationService declares): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
	    /// <summary>
	    /// Donation types also come from the server entity store. Projection runs after the hop to
	    /// the default scheduler, so the publisher is not blocked.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
		                                                                                             .ObserveOn(Scheduler.Default)
		                                                                                             .Select(e => new EntityChangedEventArgs<IDonationType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                         {
		                                                                                                                                                                                                                                                                                                                                             // This runs on completion, error or disposal of the
		                                                                                                                                                                                                                                                                                                                                             // donation-type chain.
		                                                                                                                                                                                                                                                                                                                                             Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DonationTypeChanged)}”");
		                                                                                                                                                                                                                                                                                                                                         }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                                 {
		                                                                                                                                                                                                                                                                                                                                                                     // This ties the donation-type subscription to the
		                                                                                                                                                                                                                                                                                                                                                                     // plugin lifetime before the subscribe message is
		                                                                                                                                                                                                                                                                                                                                                                     // logged.
		                                                                                                                                                                                                                                                                                                                                                                     plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                     Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DonationTypeChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                                 })).RemotableForever();

	    /// <summary>
	    /// Tax categories use the same server-entity pipeline. Each event produces a freshly
	    /// projected ITaxCategory together with the event type converted by ToApi.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
		                                                                                          .ObserveOn(Scheduler.Default)
		                                                                                          .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                      {
		                                                                                                                                                                                                                                                                                                                                          // This runs once the tax-category chain terminates
		                                                                                                                                                                                                                                                                                                                                          // or is disposed.
		                                                                                                                                                                                                                                                                                                                                          Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TaxCategoryChanged)}”");
		                                                                                                                                                                                                                                                                                                                                      }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                              {
		                                                                                                                                                                                                                                                                                                                                                                  // The plugin owns this subscription from this point
		                                                                                                                                                                                                                                                                                                                                                                  // on.
		                                                                                                                                                                                                                                                                                                                                                                  plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                  Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TaxCategoryChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                              })).RemotableForever();

	    /// <summary>
	    /// Cafe sessions are read from FrontEntities, not ServerEntities. These are the only entity
	    /// changes here taken from the front-side store, so moving this to ServerEntities would
	    /// change which store's events reach the add-on.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
		                                                                                            .ObserveOn(Scheduler.Default)
		                                                                                            .Select(e => new EntityChangedEventArgs<ICafeSession>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                            {
		                                                                                                                                                                                                                                                                                                                                                // This runs once the cafe-session chain terminates
		                                                                                                                                                                                                                                                                                                                                                // or is disposed.
		                                                                                                                                                                                                                                                                                                                                                Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CafeSessionChanged)}”");
		                                                                                                                                                                                                                                                                                                                                            }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                                    {
		                                                                                                                                                                                                                                                                                                                                                                        // This registers the cafe-session subscription with
		                                                                                                                                                                                                                                                                                                                                                                        // the plugin so it ends when the add-on is released.
		                                                                                                                                                                                                                                                                                                                                                                        plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CafeSessionChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                                    })).RemotableForever();

	    /// <summary>
	    /// Waiter teams come from the server entity store, with the same projection and ordering as
	    /// the other entity notifications.
	    /// </summary>
	    public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
		                                                                                           .ObserveOn(Scheduler.Default)
		                                                                                           .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException).Finally(() =>
		                                                                                                                                                                                                                                                                                                                                        {
		                                                                                                                                                                                                                                                                                                                                            // This runs once the waiter-team chain terminates or
		                                                                                                                                                                                                                                                                                                                                            // is disposed.
		                                                                                                                                                                                                                                                                                                                                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(WaiterTeamChanged)}”");
		                                                                                                                                                                                                                                                                                                                                        }).ForEachSubscription((subscription =>
		                                                                                                                                                                                                                                                                                                                                                                {
		                                                                                                                                                                                                                                                                                                                                                                    // The plugin owns this subscription from this point
		                                                                                                                                                                                                                                                                                                                                                                    // on.
		                                                                                                                                                                                                                                                                                                                                                                    plugin.AddResource(subscription);

		                                                                                                                                                                                                                                                                                                                                                                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(WaiterTeamChanged)}”");
		                                                                                                                                                                                                                                                                                                                                                                })).RemotableForever();

		/// <summary>
		/// The change amount is passed through as a raw decimal with no projection step. Only the
		/// scheduler hop, error logging and lifetime handling are added around
		/// ChangeSumChangedInternal.
		/// </summary>
		public IObservable<decimal> ChangeSumChanged => ChangeSumChangedInternal.ObserveOn(Scheduler.Default).CatchToLog(plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ChangeSumChanged)}”"); })
			                                                            .ForEachSubscription(
	                                                                     subscription =>
	                                                                     {
		                                                                     // Registration happens before logging here too, so
		                                                                     // the subscription is owned even if the log call
		                                                                     // fails.
		                                                                     plugin.AddResource(subscription);
		                                                                     Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ChangeSumChanged)}”");
	                                                                     }).RemotableForever();
#endif
        /// <summary>
        /// Screen values from the provider are forwarded as they are, without a Projector step.
        /// Whatever IScreen instance the provider emits reaches the add-on after the hop to the
        /// default scheduler.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => provider.ScreenChanged.ObserveOn(Scheduler.Default).CatchToLog(plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ScreenChanged)}”"); })
			                                                    .ForEachSubscription(
	                                                                             subscription =>
	                                                                             {
		                                                                             // This ties the screen subscription to the plugin
		                                                                             // lifetime.
		                                                                             plugin.AddResource(subscription);
		                                                                             Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ScreenChanged)}”");
	                                                                             }).RemotableForever();

		/// <summary>
		/// Each cancelled-bill notice is a tuple of the order and the user, forwarded without
		/// projection. Both items arrive together in one notification.
		/// </summary>
		public IObservable<(IOrder, IUser)> OrderBillCancelled => provider.OrderBillCancelled.ObserveOn(Scheduler.Default).CatchToLog(plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderBillCancelled)}”"); })
			                                                   .ForEachSubscription(
	                                                                             subscription =>
	                                                                             {
		                                                                             // This ties the cancelled-bill subscription to the
		                                                                             // plugin lifetime.
		                                                                             plugin.AddResource(subscription);
		                                                                             Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderBillCancelled)}”");
	                                                                             }).RemotableForever();

		/// <summary>
		/// Each value is the connection state to the main terminal as a bool. It is passed straight
		/// from the provider after the scheduler hop.
		/// </summary>
		public IObservable<bool> ConnectionToMainTerminalChanged => provider.ConnectionToMainTerminalChanged.ObserveOn(Scheduler.Default).CatchToLog(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ConnectionToMainTerminalChanged)}”"); })
			                                                            .ForEachSubscription(
	                                                                                     subscription =>
	                                                                                     {
		                                                                                     // This ties the connection-state subscription to the
		                                                                                     // plugin lifetime.
		                                                                                     plugin.AddResource(subscription);
		                                                                                     Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ConnectionToMainTerminalChanged)}”");
	                                                                                     }).RemotableForever();

		/// <summary>
		/// The stop-list event payload is discarded and replaced by VoidValue.Default. Add-ons
		/// learn only that remaining amounts changed and must query the stop list themselves for
		/// the new values.
		/// </summary>
		public IObservable<VoidValue> StopListProductsRemainingAmountsChanged => Services.StopList.StopListChanged.Select(_ => VoidValue.Default).ObserveOn(Scheduler.Default).CatchToLog(plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
			                                                                             .Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StopListProductsRemainingAmountsChanged)}”"); })
			                                                                             .ForEachSubscription(
	                                                                                                          subscription =>
	                                                                                                          {
		                                                                                                          // This ties the stop-list subscription to the plugin
		                                                                                                          // lifetime.
		                                                                                                          plugin.AddResource(subscription);
		                                                                                                          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StopListProductsRemainingAmountsChanged)}”");
	                                                                                                          }).RemotableForever();

	    // DeliverySettingsChanged and AutoAdditionSettingsChanged are built from NotificationService.DeclaredChangeEvents.cs (the shapes INotificationService declares): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
	    /// <summary>
	    /// The projection runs before ObserveOn, so each delivery-settings value is converted on
	    /// the thread that raised it. Only the projected object crosses to the default scheduler.
	    /// </summary>
	    public IObservable<IDeliverySettings> DeliverySettingsChanged => DeliverySettingsChangedInternal.Select(e => new Data.Projector().CreateFrom(e))
			                                                                 .ObserveOn(Scheduler.Default)
			                                                                 .CatchToLog(plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliverySettingsChanged)}”"); })
			                                                                 .ForEachSubscription(
	                                                                                              subscription =>
	                                                                                              {
		                                                                                              // This ties the delivery-settings subscription to
		                                                                                              // the plugin lifetime.
		                                                                                              plugin.AddResource(subscription);
		                                                                                              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliverySettingsChanged)}”");
	                                                                                              }).RemotableForever();
	    /// <summary>
	    /// This has the same ordering as delivery settings: projection on the publishing thread,
	    /// then the hop to the default scheduler, then error logging.
	    /// </summary>
	    public IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged => AutoAdditionSettingsChangedInternal.Select(e => new Data.Projector().CreateFrom(e))
			                                                                         .ObserveOn(Scheduler.Default)
			                                                                         .CatchToLog(plugin.Name, nameof(AutoAdditionSettingsChanged), Log, CreateUnexpectedException).Finally(() => { Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(AutoAdditionSettingsChanged)}”"); })
			                                                                         .ForEachSubscription(
	                                                                                                      subscription =>
	                                                                                                      {
		                                                                                                      // This ties the auto-addition-settings subscription
		                                                                                                      // to the plugin lifetime.
		                                                                                                      plugin.AddResource(subscription);
		                                                                                                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(AutoAdditionSettingsChanged)}”");
	                                                                                                      }).RemotableForever();
#endif
	}
}
