/*
 * Turns server-side entity changes into Rx streams for a plugin. Each stream reads a server or
 * front entity observable, converts every internal entity into its API data type with
 * Data.Projector, and maps the event type with ToApi. The eight streams whose names don't end in
 * Internal wrap this the same way. They move delivery onto the default scheduler, log failures as
 * UnexpectedInternalException under the plugin name, log when a subscriber leaves, register each
 * subscription with the plugin, and pass the result through RemotableForever. The Internal
 * properties return the bare projection without any of that wrapping.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Carries the change sum shown on the customer display as plain decimals. Unlike the
        /// entity streams, it has no scheduler switch, error logging, plugin registration or
        /// RemotableForever, so subscribers get values on whatever thread raises the event.
        /// </summary>
        public IObservable<decimal> ChangeSumChangedInternal
		{
			get
			{
			    // FromEventPattern adds a handler to the static
			    // CustomerDisplayHelper.ChangeSumChanged event when someone subscribes and removes
			    // it when they dispose. Only the Model value of each event args object is passed
			    // on.
			    return Observable.Select(Observable.FromEventPattern<ModelEventArgsBase<decimal>>(
				    h => CustomerDisplayHelper.ChangeSumChanged += h, h => CustomerDisplayHelper.ChangeSumChanged -= h), 
                    e => e.EventArgs.Model);
            }
		}

        /// <summary>
        /// The flag picks one of two projections, and both yield
        /// EntityChangedEventArgs&lt;IKitchenOrder&gt;, so the same tail applies to either. With
        /// true, each order also gets a copy of its external data. With false, only the interface
        /// projection is sent.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true)
        {
			// Reads from FrontEntities, while the role, table and product streams below read from
			// ServerEntities.
			var eventPattern =
                ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>();
            return (includeExternalData
                    ? eventPattern.Select(e =>
                    {
                        // The as cast expects the projector to return the concrete
                        // Data.Kitchen.KitchenOrder for a kitchen order entity, because the next
                        // line sets ExternalData, which is only reachable on that type.
                        var kitchenOrder = new Data.Projector().CreateFrom(e.Entity) as Data.Kitchen.KitchenOrder;
                        // Builds a new dictionary with the same keys, wrapping each entry's Data
                        // and IsPublic in an API ExternalDataItem. An entity with no external data
                        // gets an empty dictionary.
                        kitchenOrder.ExternalData = e.Entity.ExternalData.ToDictionary(k => k.Key, k => new IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem(k.Value.Data, k.Value.IsPublic));
                        // Unlike the property streams below, projection here runs before
                        // ObserveOn, so it happens on the thread that raised the entity change.
                        return new EntityChangedEventArgs<IKitchenOrder>(
                            kitchenOrder,
                            e.EventType.ToApi());
                    })
                    : eventPattern.Select(e => new EntityChangedEventArgs<IKitchenOrder>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi())))
				.ObserveOn(Scheduler.Default)
				.CatchToLog<EntityChangedEventArgs<IKitchenOrder>, UnexpectedInternalException>(plugin.Name, "GetKitchenOrderChanged", Log, CreateUnexpectedException)
                .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “GetKitchenOrderChanged”"))
                .ForEachSubscription(subscription =>
				{
                    // The subscription handed to this callback is given to the plugin through
                    // AddResource. The subscribe is then logged under the same notification name
                    // that CatchToLog and Finally use.
                    plugin.AddResource(subscription);
				    Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “GetKitchenOrderChanged”");
                })
				.RemotableForever();
        }

        /// <summary>
        /// Reads through Services.FrontEntities rather than ServiceFactory.Instance. Only the
        /// projected settings are emitted and the event type is dropped, so a consumer can't tell
        /// what kind of change happened.
        /// </summary>
        public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChangedInternal
        {
            get
            {
                var eventPattern = Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>();
            
                return eventPattern.Select(e => new Data.Projector().CreateFrom(e.Entity));
            }
        }
		
        /// <summary>
        /// Each read of this property builds a new pipeline. Here ObserveOn comes before Select, so
        /// projection runs on the default scheduler.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            get 
            {
                var eventPattern =
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRole>();
                // CatchToLog follows Select, so an exception thrown while projecting is logged
                // with the plugin name and "RoleChanged" and turned through
                // CreateUnexpectedException. Finally then logs the unsubscribe whichever way the
                // stream ends.
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRole>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IRole>, UnexpectedInternalException>(plugin.Name, "RoleChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RoleChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers this subscription with the plugin before the subscribe is
                        // logged, the same order as in GetKitchenOrderChanged.
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RoleChanged”");
                    })
                    .RemotableForever();
            }
        }
		
        /// <summary>
        /// Same pipeline as RoleChanged, over server table entities. The literal "TableChanged"
        /// appears three times and is what identifies this stream in the log, so a rename must
        /// change all three.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get 
            {
                var eventPattern =
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITable>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITable>, UnexpectedInternalException>(plugin.Name, "TableChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TableChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TableChanged”");
                    })
                    .RemotableForever();
            }
        }
		
        /// <summary>
        /// Same pipeline as RoleChanged, over server terminal entities, with "TerminalChanged" as
        /// the name in every log entry.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get 
            {
                var eventPattern =
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITerminal>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITerminal>, UnexpectedInternalException>(plugin.Name, "TerminalChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TerminalChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TerminalChanged”");
                    })
                    .RemotableForever();
            }
        }
		
        /// <summary>
        /// Same pipeline as RoleChanged, over server order type entities. Projection and error
        /// logging apply to each change event on its own.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get 
            {
                var eventPattern =
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IOrderType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IOrderType>, UnexpectedInternalException>(plugin.Name, "OrderTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderTypeChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderTypeChanged”");
                    })
                    .RemotableForever();
            }
        }
		
        /// <summary>
        /// Same pipeline as RoleChanged, over server product group entities, logged under
        /// "ProductGroupChanged".
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
		    get
		    {
			    var eventPattern =
			        ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductGroup>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductGroup>, UnexpectedInternalException>(plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductGroupChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductGroupChanged”");
                    })
                    .RemotableForever();
           }
       }
		
        /// <summary>
        /// Same pipeline as RoleChanged, over server product category entities, logged under
        /// "ProductCategoryChanged".
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
		    get
		    {
			    var eventPattern =
			        ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductCategory>, UnexpectedInternalException>(plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductCategoryChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductCategoryChanged”");
                    })
                    .RemotableForever();
           }
       }

        /// <summary>
        /// Same pipeline as RoleChanged, over server product item category entities. The three log
        /// literals must match this property name.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            get
            {
                var eventPattern =
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductItemCategory>();
                return eventPattern
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductItemCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductItemCategory>, UnexpectedInternalException>(plugin.Name, "ProductItemCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductItemCategoryChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductItemCategoryChanged”");
                    })
                    .RemotableForever();
            }
        }
    }
}
