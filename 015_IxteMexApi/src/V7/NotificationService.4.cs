/*
 * Publishes change notifications to a plugin as V7 API observables. Each property getter builds a
 * new pipeline on every read. It takes an internal source (entity observers, the provider, the
 * stop list or internal streams) and converts internal entities into API types where needed. It
 * then moves delivery onto Scheduler.Default, passes exceptions through CatchToLog under the
 * notification's name, and logs in Finally when the pipeline ends. Each subscription goes to
 * plugin.AddResource before a debug line records it, and RemotableForever wraps the result. The
 * plugin, provider, Log and CreateUnexpectedException members are shared by every property.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMexApiV7::IxteMex.Api.Data.Screens;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using UnexpectedInternalException = IxteMexApiV7::IxteMex.Api.Exceptions.UnexpectedInternalException;
using Observable = IxteMex.Api.Extensions.ObservableExtensions;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
        /// <summary>
        /// The getter builds the chain on each read, so reading this property twice gives two
        /// independent pipelines, each with its own subscription to the entity observer. A caller
        /// that wants one stream should keep the returned observable rather than read the property
        /// again.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged {
            get {
                // ObserveOn comes before Select here, so Projector.CreateFrom and EventType.ToApi
                // run on a Scheduler.Default thread rather than on the thread that raised the
                // entity change. A new Projector is created for each event.
                return Observable.RemotableForever(Brarovo.CashServer.Services.ServiceFactory.Instance
                    .ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedInternalException>(plugin.Name,
                        "MarketingSourceChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Finally runs once when the pipeline ends, whether by completion, error
                        // or disposal of the subscription, so this message is written however the
                        // plugin's subscription ends.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “MarketingSourceChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        // The subscription is handed to the plugin first, so the plugin already
                        // holds it when the debug line is written.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “MarketingSourceChanged”");
                    }));
            }
        }

        /// <summary>
        /// Same pipeline as MarketingSourceChanged, but for IPaymentType from ServerEntities. The
        /// name passed to CatchToLog and used in both log lines matches the property name, so log
        /// entries can be traced back to this notification.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged {
            get {
                return Observable.RemotableForever(Brarovo.CashServer.Services.ServiceFactory.Instance
                    .ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(plugin.Name,
                        "PaymentTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Finally sits after CatchToLog, so it sees the sequence as CatchToLog
                        // leaves it. Whatever CatchToLog does with an error, this message is still
                        // written when the pipeline terminates.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PaymentTypeChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PaymentTypeChanged”");
                    }));
            }
        }

        /// <summary>
        /// Donation type changes follow the same ServerEntities path; only the entity type and the
        /// notification name differ.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged {
            get {
                return Observable.RemotableForever(Brarovo.CashServer.Services.ServiceFactory.Instance
                    .ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedInternalException>(plugin.Name,
                        "DonationTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DonationTypeChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DonationTypeChanged”");
                    }));
            }
        }

        /// <summary>
        /// Tax category changes use the same ServerEntities path, again with projection on the
        /// Scheduler.Default thread after ObserveOn.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged {
            get {
                return Observable.RemotableForever(Brarovo.CashServer.Services.ServiceFactory.Instance
                    .ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITaxCategory>, UnexpectedInternalException>(plugin.Name,
                        "TaxCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TaxCategoryChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TaxCategoryChanged”");
                    }));
            }
        }

        public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged {
            get {
                // Unlike the four entity properties above, this one observes FrontEntities rather
                // than ServerEntities, so cafe session changes come from that entity set.
                return Observable.RemotableForever(Brarovo.CashServer.Services.ServiceFactory.Instance
                    .FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ICafeSession>, UnexpectedInternalException>(plugin.Name,
                        "CafeSessionChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CafeSessionChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CafeSessionChanged”");
                    }));
            }
        }

        public IObservable<decimal> ChangeSumChanged {
            get {
                // No projection step: ChangeSumChangedInternal already yields decimal values,
                // which reach the plugin unchanged apart from the switch to Scheduler.Default.
                return Observable.RemotableForever(ChangeSumChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name,
                        "ChangeSumChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ChangeSumChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ChangeSumChanged”");
                    }));
            }
        }

        public IObservable<IScreen> ScreenChanged {
            get {
                // provider.ScreenChanged already produces API IScreen values, so the pipeline only
                // adds scheduling, error logging and subscription tracking.
                return Observable.RemotableForever(provider.ScreenChanged
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IScreen, UnexpectedInternalException>(plugin.Name,
                        "ScreenChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ScreenChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ScreenChanged”");
                    }));
            }
        }

        public IObservable<(IOrder Order, IUser User)> OrderBillCancelled {
            get {
                // CatchToLog is given the unnamed tuple (IOrder, IUser). Tuple element names are
                // not part of the type, so it matches the named (IOrder Order, IUser User) that
                // the property returns.
                return Observable.RemotableForever(provider.OrderBillCancelled
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<(IOrder, IUser), UnexpectedInternalException>(plugin.Name,
                        "OrderBillCancelled", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderBillCancelled”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderBillCancelled”");
                    }));
            }
        }

        public IObservable<VoidValue> ProductsRemainingAmountsChanged {
            get {
                // Every stop-list event is collapsed to VoidValue.Default, so plugins learn only
                // that remaining amounts changed, not which products. Select runs before
                // ObserveOn, so this mapping happens on the thread that raised the stop-list
                // event.
                return Observable.RemotableForever(Services.StopList.StopListChanged
                    .Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name,
                        "ProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        // The message is split across two lines only for length; its notification
                        // name matches the one given to CatchToLog.
                        Log.Debug(
                            $"Plugin “{plugin.Name}” unsubscribed from notification “ProductsRemainingAmountsChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug(
                            $"Plugin “{plugin.Name}” subscribed to notification “ProductsRemainingAmountsChanged”");
                    }));
            }
        }

        public IObservable<IDeliverySettings> DeliverySettingsChanged {
            get {
                // Select sits before ObserveOn here, so Projector.CreateFrom runs on the thread
                // that raised DeliverySettingsChangedInternal. Only the projected
                // IDeliverySettings is handed to Scheduler.Default, the reverse of the entity
                // properties at the top.
                return Observable.RemotableForever(DeliverySettingsChangedInternal
                    .Select(e => new Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IDeliverySettings, UnexpectedInternalException>(plugin.Name,
                        "DeliverySettingsChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug(
                            $"Plugin “{plugin.Name}” unsubscribed from notification “DeliverySettingsChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug(
                            $"Plugin “{plugin.Name}” subscribed to notification “DeliverySettingsChanged”");
                    }));
            }
        }

        public IObservable<VoidValue> QuickMenuUpdated {
            get {
                // IQuickLabels is observed through Services.ServerEntities rather than
                // ServiceFactory.Instance. The entity and event type are dropped, so every
                // quick-label event arrives as the same VoidValue.Default.
                return Observable.RemotableForever(Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
                    .Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name,
                        "QuickMenuUpdated", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug(
                            $"Plugin “{plugin.Name}” unsubscribed from notification “QuickMenuUpdated”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug(
                            $"Plugin “{plugin.Name}” subscribed to notification “QuickMenuUpdated”");
                    }));
            }
        }

        public IObservable<IProduct> ProductChanged {
            get {
                // ProductChangedInternal already yields API IProduct values, so no Projector step
                // is applied, unlike the entity-based properties.
                return Observable.RemotableForever(ProductChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IProduct, UnexpectedInternalException>(plugin.Name,
                        "ProductChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductChanged”");
                    }));
            }
        }

        public IObservable<IReadOnlyList<IUser>> UserSessionChanged {
            get {
                // Each notification carries the whole IReadOnlyList<IUser> from
                // UserSessionChangedInternal as one value, not one event per user.
                return Observable.RemotableForever(UserSessionChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IReadOnlyList<IUser>, UnexpectedInternalException>(plugin.Name,
                        "UserSessionChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserSessionChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserSessionChanged”");
                    }));
            }
        }

        public IObservable<IUser> CurrentUserChanged {
            get {
                // Single IUser values from CurrentUserChangedInternal pass through unchanged, with
                // the same scheduling, logging and resource registration as the other pass-through
                // properties.
                return Observable.RemotableForever(CurrentUserChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IUser, UnexpectedInternalException>(plugin.Name,
                        "CurrentUserChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CurrentUserChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CurrentUserChanged”");
                    }));
            }
        }
    }
}
