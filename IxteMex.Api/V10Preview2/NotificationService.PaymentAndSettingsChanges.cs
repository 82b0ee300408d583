/*
 * Exposes change notifications to a plugin as observables, with one getter for each kind of
 * notification. Each getter builds a new Rx chain every time it is read. The chain takes a source
 * stream, which is one of the ServiceFactory.Instance entity observers, the provider, the
 * stop-list service or an internal stream, and optionally projects each item into an API type with
 * a new Projector. It then moves delivery to Scheduler.Default, sends errors to CatchToLog and
 * logs the end of the chain in Finally. On each subscription it passes the subscription object to
 * plugin.AddResource, and RemotableForever is applied last. All getters share the plugin, provider
 * and Log members.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
#region Using Directives

using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using IxteMex.Api.V10Preview2.Data;

using Brarovo.Common;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Screens;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IWaiterTeam = IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam;
using IxteMex.Api.V10Preview2.Extensions;

#endregion Using Directives

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    /// <summary>
    /// Сервис для подписки на различные уведомления.
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Наблюдатель за изменением способа приглашения гостей.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
        {
            // Nothing is cached, so each read returns an independent pipeline, and subscribing to
            // two reads creates two separate subscriptions to the server entity observer.
            get
            {
                // Select comes after ObserveOn, so Projector.CreateFrom runs on a
                // Scheduler.Default thread and not on the thread that raised the entity event. A
                // new Projector is made for every event, and EventType.ToApi converts the event
                // kind that travels with the entity. Select sits before CatchToLog, so an
                // exception thrown during projection reaches CatchToLog as a stream error. Finally
                // sits after CatchToLog, so its message is written on completion, on error, or
                // when the subscriber disposes.
                return
                    ServiceFactory
                        .Instance
                        .ServerEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(MarketingSourceChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(MarketingSourceChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The callback receives the subscription created for this chain and
                            // registers it with the plugin through AddResource.
                            plugin.AddResource(subscription);
                            // The subscribed message is logged only after AddResource returns, so
                            // if registration throws, this line is never reached.
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(MarketingSourceChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением типа безналичного поступления.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
        {
            get
            {
                // This is the same chain shape as MarketingSourceChanged. Only the server entity
                // type read from ServerEntities and the API type produced by the projection
                // differ.
                return
                    ServiceFactory
                        .Instance
                        .ServerEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(PaymentTypeChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PaymentTypeChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // As with every notification in this class, the subscription is
                            // registered before the debug message is logged.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PaymentTypeChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением типа безналичного пожертвования.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged
        {
            get
            {
                // This is the same chain shape as the preceding entity notifications, applied to
                // donation types taken from ServerEntities.
                return
                    ServiceFactory
                        .Instance
                        .ServerEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DonationTypeChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription is registered with the same plugin object that is
                            // used in the log text and in the CatchToLog arguments.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DonationTypeChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением категории налога.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
        {
            get
            {
                // This is the same chain shape, applied to tax categories taken from
                // ServerEntities.
                return
                    ServiceFactory
                        .Instance
                        .ServerEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TaxCategoryChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TaxCategoryChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением кассовой смены.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged
        {
            // As with the other getters, each read builds a new chain with its own subscription to
            // the entity observer.
            get
            {
                // Unlike the neighbouring entity notifications, this one reads from FrontEntities
                // instead of ServerEntities. The projection and the error and logging steps are
                // otherwise identical.
                return
                    ServiceFactory
                        .Instance
                        .FrontEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CafeSessionChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CafeSessionChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением бригады официантов.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged
        {
            get
            {
                // The source is the fully qualified server IWaiterTeam. The emitted IWaiterTeam
                // resolves through the using alias at the top of the file to the V10 Device
                // namespace, which keeps the two interfaces with the same name apart.
                return
                    ServiceFactory
                        .Instance
                        .ServerEntities
                        .GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity),
                                                                                     e.EventType.ToApi()))
                        .CatchToLog(plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(WaiterTeamChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription is registered with the plugin before the subscribed
                            // message is logged, as in every other getter.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(WaiterTeamChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдатель за изменением суммы сдачи.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged
        {
            get
            {
                // The decimal values from ChangeSumChangedInternal are passed through without a
                // Select, so ObserveOn is the first operator. Values are only moved to
                // Scheduler.Default and never transformed.
                return
                    ChangeSumChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ChangeSumChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // Registration with the plugin follows the same order as in the entity
                            // notifications.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ChangeSumChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдатель за сменой экрана.
        /// </summary>
        public IObservable<IScreen> ScreenChanged
        {
            get
            {
                // Provider ScreenChanged items reach the plugin exactly as the provider emits
                // them. Only delivery moves to Scheduler.Default.
                return
                    provider
                        .ScreenChanged
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ScreenChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription to the provider stream is registered with the
                            // plugin before the message is logged.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ScreenChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдатель за отменой счёта заказа.
        /// </summary>
        public IObservable<(IOrder Order, IUser User)> OrderBillCancelled
        {
            get
            {
                // The (Order, User) tuples from the provider are forwarded without projection, so
                // both elements reach the plugin as the provider created them.
                return
                    provider
                        .OrderBillCancelled
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderBillCancelled)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderBillCancelled)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдатель за состоянием соединения с главным терминалом.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged
        {
            get
            {
                // The provider's bool values are forwarded as they are. There is no filtering for
                // repeated values, so two identical consecutive states both reach the subscriber.
                return
                    provider
                        .ConnectionToMainTerminalChanged
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ConnectionToMainTerminalChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ConnectionToMainTerminalChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением остатка продукции в стоп-листе.
        /// </summary>
        public IObservable<VoidValue> StopListProductsRemainingAmountsChanged
        {
            // Each read of this getter attaches a new chain to Services.StopList.StopListChanged.
            get
            {
                // Every StopListChanged payload is dropped and replaced by VoidValue.Default, so a
                // subscriber learns only that a change happened. This Select comes before
                // ObserveOn and runs on the thread that raised the event, but it only returns a
                // constant.
                return
                    Services.StopList
                        .StopListChanged
                        .Select(_ => VoidValue.Default)
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StopListProductsRemainingAmountsChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StopListProductsRemainingAmountsChanged)}”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдатель за изменением настроек доставки.
        /// </summary>
        public IObservable<IDeliverySettings> DeliverySettingsChanged
        {
            get
            {
                // Here the projection comes before ObserveOn, so Projector.CreateFrom runs on the
                // thread that raised DeliverySettingsChangedInternal and not on Scheduler.Default.
                // This is the reverse of the entity notifications above. A projection exception
                // still reaches CatchToLog as an error of the stream.
                return
                    DeliverySettingsChangedInternal.Select(e => new Projector().CreateFrom(e))
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliverySettingsChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription is registered with the plugin before the subscribed
                            // message is logged.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliverySettingsChanged)}”");
                        })
                        .RemotableForever();
            }
        }
        
        /// <summary>
        /// Наблюдатель за изменением настроек автодобавления блюд.
        /// </summary>
        public IObservable<IAutoAdditionSettings> AutoAdditionSettingsChanged
        {
            get
            {
                // This is the same order as DeliverySettingsChanged: each settings value is
                // projected on the source's thread and only then moved to Scheduler.Default. Any
                // projection failure therefore surfaces through CatchToLog under this
                // notification's name.
                return
                    AutoAdditionSettingsChangedInternal
                        .Select(e => new Projector().CreateFrom(e))
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, nameof(AutoAdditionSettingsChanged), Log, CreateUnexpectedException)
                        .Finally(() =>
                             Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(AutoAdditionSettingsChanged)}”"))
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription is registered with the plugin before logging, as in
                            // every getter in this class.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(AutoAdditionSettingsChanged)}”");
                        })
                        .RemotableForever();
            }
        }
    }
}
