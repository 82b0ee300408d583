/*
 * Turns cash-server entity change streams, plus one customer-display event, into observables for a
 * plugin. Most public notifications build the same chain on each access: take the server's
 * observable for one entity type, switch delivery to Scheduler.Default, project each server entity
 * into its API type with a new Projector, and map the event type with ToApi. Errors then go to
 * CatchToLog, tagged with plugin.Name and the notification name. A Finally step logs the
 * unsubscribe, and ForEachSubscription passes each subscription to plugin.AddResource and logs it.
 * The members ending in Internal skip all of this and return the bare projected stream.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using ServicesEntityChangedEventArgs = Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Сервис уведомлений об изменениях сущностей.
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
#region Notifications

        /// <summary>
        /// Наблюдаемая последовательность изменений суммы сдачи, отображаемой на дисплее покупателя.
        /// </summary>
        public IObservable<decimal> ChangeSumChangedInternal
        {
            // Each read builds a new observable, and nothing is attached to CustomerDisplayHelper
            // until someone subscribes. There is no scheduler switch, error logging or plugin
            // registration, so values arrive on whatever thread raises the event.
            get
            {
                // FromEventPattern adds the handler on subscribe and removes it when that
                // subscription is disposed, so each subscriber holds its own handler. Only the
                // decimal Model of the event args is passed on.
                return Observable
                    .FromEventPattern<ModelEventArgsBase<decimal>>(
                        h => CustomerDisplayHelper.ChangeSumChanged += h,
                        h => CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model);
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений кухонных заказов.
        /// Если <paramref name="includeExternalData"/> установлен, к заказу добавляются его внешние данные.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true)
        {
            // The kitchen order stream comes from FrontEntities. The role, table, terminal, order
            // type and product notifications below read ServerEntities instead.
            IObservable<ServicesEntityChangedEventArgs> observable = ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>();

            // The branch is chosen once, when this method is called, and not per event. With the
            // default true, every event gets the external-data copy. With false, the projected
            // order is sent without it.
            return (includeExternalData
                    ? observable.Select(e =>
                    {
                        // The as cast gives null if the projector returns anything other than
                        // Data.Kitchen.KitchenOrder. The concrete type is needed here because
                        // ExternalData is set on it in the next step.
                        var entity = new Projector().CreateFrom(e.Entity) as Data.Kitchen.KitchenOrder;

                        // Builds a new dictionary with the same keys, each value a new
                        // ExternalDataItem carrying Data and IsPublic. For example, an entry with
                        // key k, Data d and IsPublic false becomes k → ExternalDataItem(d, false).
                        entity.ExternalData = e.Entity.ExternalData.ToDictionary(k => k.Key, k => new ExternalDataItem(k.Value.Data, k.Value.IsPublic));

                        // Unlike the other notifications, ObserveOn comes after this Select here.
                        // The projection and the external-data copy therefore run on the source's
                        // thread, and only delivery moves to Scheduler.Default.
                        return new EntityChangedEventArgs<IKitchenOrder>(entity, e.EventType.ToApi());
                    })
                    : observable.Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())))
                .ObserveOn(Scheduler.Default)
                .CatchToLog<EntityChangedEventArgs<IKitchenOrder>, UnexpectedInternalException>(plugin.Name, "GetKitchenOrderChanged", Log, CreateUnexpectedException)
                .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “GetKitchenOrderChanged”"))
                .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “GetKitchenOrderChanged”"); })
                .RemotableForever();
        }

        /// <summary>
        /// Наблюдаемая последовательность, срабатывающая при изменении <see cref="IFrontDeliverySettings" />.
        /// </summary>
        public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal => Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>()
            .Select(e => new Projector().CreateFrom(e.Entity));

        /// <summary>
        /// Наблюдаемая последовательность изменений списка ролей пользователей.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            // Each read of the property builds a separate pipeline. Two subscriptions made from
            // two reads are logged and registered with the plugin separately.
            get 
            {
                // ObserveOn comes before Select, so the Projector work runs on Scheduler.Default
                // rather than on the thread that raised the server event. CatchToLog and the log
                // messages use nameof(RoleChanged), so renaming the property also renames the tag
                // written to the log.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRole>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IRole>, UnexpectedInternalException>(plugin.Name, nameof(RoleChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RoleChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RoleChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений столов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged 
        {
            // Same pattern as RoleChanged, applied to tables. Each read makes a new subscription
            // chain.
            get
            {
                // Each ITable event is projected and its EventType converted with ToApi after the
                // switch to Scheduler.Default. Exceptions of type UnexpectedInternalException are
                // wrapped through CreateUnexpectedException in CatchToLog, with TableChanged as
                // the source name.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITable>, UnexpectedInternalException>(plugin.Name, nameof(TableChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TableChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TableChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений терминалов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            // Same pattern, applied to terminals. Each read of the property gives a new chain.
            get
            {
                // Finally logs the unsubscribe when the sequence ends, fails or is disposed.
                // ForEachSubscription runs once per subscriber, so every subscriber is handed to
                // plugin.AddResource.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITerminal>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITerminal>, UnexpectedInternalException>(plugin.Name, nameof(TerminalChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TerminalChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TerminalChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений списка типов заказов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged 
        {
            // Same pattern, applied to order types. Each read of the property gives a new chain.
            get
            {
                // Events come from ServerEntities for IOrderType. Each one is projected into the
                // API IOrderType and paired with the converted event type before CatchToLog sees
                // it.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IOrderType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IOrderType>, UnexpectedInternalException>(plugin.Name, nameof(OrderTypeChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderTypeChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderTypeChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений групп продуктов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged 
        {
            // Same pattern, applied to product groups. Each read of the property gives a new
            // chain.
            get
            {
                // The log tag comes from nameof(ProductGroupChanged) in CatchToLog, in the Finally
                // message and in the subscribe message. All three therefore name the same
                // notification.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductGroup>, UnexpectedInternalException>(plugin.Name, nameof(ProductGroupChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductGroupChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductGroupChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений списка категорий продуктов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged 
        {
            // Same pattern, applied to product categories. Each read of the property gives a new
            // chain.
            get
            {
                // A new Projector is created for each event rather than shared. Because projection
                // follows ObserveOn, it runs on Scheduler.Default for each IProductCategory
                // change.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductCategory>, UnexpectedInternalException>(plugin.Name, nameof(ProductCategoryChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductCategoryChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductCategoryChanged)}”"); })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Наблюдаемая последовательность изменений списка категорий элементов продуктов.
        /// Вызывается всегда вне контекста методов <see cref="IPlugin" />.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            // Same pattern, applied to product item categories, and the last notification in this
            // region. Each read of the property gives a new chain.
            get
            {
                // The chain order is the same as in the other notifications. Keep CatchToLog ahead
                // of Finally and ForEachSubscription when changing it, so errors are logged before
                // the unsubscribe message is written.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductItemCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductItemCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductItemCategory>, UnexpectedInternalException>(plugin.Name, nameof(ProductItemCategoryChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductItemCategoryChanged)}”"))
                    .ForEachSubscription(subscription => { plugin.AddResource(subscription); Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductItemCategoryChanged)}”"); })
                    .RemotableForever();
            }
        }
#endregion Notifications
    }
}
