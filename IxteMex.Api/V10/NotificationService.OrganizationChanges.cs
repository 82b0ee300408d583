/*
 * Turns change streams from the cash server's entity stores into observables that the API exposes
 * to a plugin. Each server entity event is projected with Data.Projector into an API data object
 * and wrapped in EntityChangedEventArgs, with its event type converted by ToApi. Kitchen orders
 * and front delivery settings come from the front entity store. Roles, tables, terminals, order
 * types, product groups and both kinds of category come from the server entity store. The public
 * notifications share one chain: hop onto Scheduler.Default, route errors through CatchToLog, log
 * unsubscription in Finally, hand each new subscription to the plugin through AddResource, then
 * wrap with RemotableForever. The change-sum and delivery-settings streams skip that chain and
 * only map the event data.
 */
namespace IxteMex.Api.V10
{
    using System;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using IxteMex.Common.MvcFramework;
    using IxteMex.Common.Helpers;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.Data.Assortment;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Kitchen;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Data.Organization.Sections;
    using IxteMex.Api.Data.Organization;
    using IxteMex.Api.Data.Security;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.V10.Extensions;
    using log4net;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        ///     Событие изменения суммы сдачи
        /// </summary>
        public IObservable<decimal> ChangeSumChangedInternal => Observable
            .FromEventPattern<ModelEventArgsBase<decimal>>(
                h => CustomerDisplayHelper.ChangeSumChanged += h, 
                h => CustomerDisplayHelper.ChangeSumChanged -= h)
            .Select(e => e.EventArgs.Model);

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true)
        {
            // A fresh Rx pipeline is built on every call, so two calls give two independent
            // chains, and each registers its own subscriptions with the plugin.
            var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>();

            // The flag only chooses the projection; both branches then share the scheduling, error
            // handling and subscription tracking below. Here Select comes before ObserveOn, so
            // projection runs on the thread that raised the change, and only delivery to the
            // plugin moves to Scheduler.Default.
            return (includeExternalData
                    ? observable.Select(e =>
                    {
                        // The projected object is cast so that ExternalData can be set on the
                        // concrete kitchen order type. The next line dereferences the result, so
                        // this branch depends on the projector returning a
                        // Data.Kitchen.KitchenOrder for a kitchen order entity.
                        var kitchenOrder = new Data.Projector().CreateFrom(e.Entity) as Data.Kitchen.KitchenOrder;
                        // Each entry is copied into a new dictionary under the same key, with its
                        // value rebuilt as an API ExternalDataItem from Data and IsPublic. For
                        // example, an entry with Data "x" and IsPublic false becomes
                        // ExternalDataItem("x", false). ToDictionary throws if two entries share a
                        // key.
                        kitchenOrder.ExternalData = e.Entity.ExternalData.ToDictionary(k => k.Key, k => new ExternalDataItem(k.Value.Data, k.Value.IsPublic));
                        // The API event carries the same change kind as the server event, mapped
                        // through ToApi.
                        return new EntityChangedEventArgs<IKitchenOrder>(kitchenOrder, e.EventType.ToApi());
                    })
                    : observable.Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi())))
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(GetKitchenOrderChanged), Log, CreateUnexpectedException)
                .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(GetKitchenOrderChanged)}”"))
                .ForEachSubscription(subscription =>
                {
                    // The subscription is handed to the plugin before the subscribe message is
                    // written, so it is registered even if logging fails.
                    plugin.AddResource(subscription);
                    // The matching unsubscribe message comes from Finally, which Rx runs when the
                    // sequence completes, errors or the subscription is disposed.
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(GetKitchenOrderChanged)}”");
                })
                .RemotableForever();
        }

        /// <summary>
        ///     Событие изменения настроек доставки
        /// </summary>
        public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal =>
            Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>()
                .Select(e => new Data.Projector().CreateFrom(e.Entity));

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            // Unlike GetKitchenOrderChanged, this getter has no external-data option. Each read of
            // the property builds a new pipeline.
            get
            {
                // Roles are read from the server entity store, not the front store used for
                // kitchen orders.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRole>();

                // ObserveOn comes first here, so both projection and delivery run on
                // Scheduler.Default, and the thread raising the change only schedules the event.
                // An exception from CreateFrom therefore arises after the hop and still passes
                // through CatchToLog, which gets the plugin name, notification name, Log and
                // CreateUnexpectedException.
                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRole>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(RoleChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RoleChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        // The log messages use nameof(RoleChanged), so subscribe and unsubscribe
                        // lines can be matched per notification.
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RoleChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get
            {
                // Tables use the same chain as roles. Only the source entity type, the projected
                // type and the notification name in the logs differ.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITable>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(TableChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TableChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Each subscription, not each pipeline, is registered, so several
                        // observers of one property read each add their own resource.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TableChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get
            {
                // Terminal changes come from the server entity store and follow the role chain
                // unchanged.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITerminal>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(TerminalChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TerminalChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TerminalChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get
            {
                // Order type changes are read from the server store and projected after the
                // scheduler hop, like roles.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IOrderType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(OrderTypeChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderTypeChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderTypeChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get
            {
                // Product group changes are projected into IProductGroup on Scheduler.Default with
                // the same logging and tracking.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductGroup>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(ProductGroupChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductGroupChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductGroupChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get
            {
                // Product category changes use their own source type, separate from the product
                // item category source read by the next property.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(ProductCategoryChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductCategoryChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductCategoryChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <inheritdoc/>
        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            get
            {
                // The source type here is IProductItemCategory, not IProductCategory, despite the
                // similar name. Its events are projected into the API IProductItemCategory and
                // logged under ProductItemCategoryChanged.
                var observable = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductItemCategory>();

                return observable
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductItemCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(ProductItemCategoryChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductItemCategoryChanged)}”"))
                    .ForEachSubscription(subscription =>
                    {
                        // As in every notification above, the plugin receives the subscription
                        // before the subscribe message is logged.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductItemCategoryChanged)}”");
                    })
                    .RemotableForever();
            }
        }
    }
}
