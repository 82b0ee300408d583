extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using System.Reactive.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Api.Common;
using IxteMex.Common;
using IxteMex.Common.Helpers;
using Services = Brarovo.CashServer.Services;
using ServerEntityEventType = Brarovo.CashServer.Services.EntityEventType;
using IDonationType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType;
using ITaxCategory = IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory;
using ICafeSession = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession;
using IWaiterTeam = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  sealed partial class NotificationService: MarshalByRefObject, INotificationService
  {
    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged
    {
  		// Each access to this getter builds a new chain, so every access gets its own shared
  		// connection. RefCount only shares the upstream subscription among subscribers of that one
  		// returned observable.
  		get
  		{
  			// The Finally stage sits before Publish, so the unsubscribe message is logged once per
  			// shared connection. That happens when the source completes or fails, or when the last
  			// subscriber of this chain disposes. It is not logged per subscriber.
  			return Services.ServerEntities.GetObserverableFor<Services.Data.IDonationType>()
      			.Where( e => e.Entity is Services.Data.IDonationType )
      			.Select( e => new EntityChangedEventArgs<IDonationType>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “DonationTypeChanged”" ) )
      			.Publish(
      				subscription => {
      					// The subscription is handed to the plugin so it is disposed together with
      					// the plugin, even if the plugin never disposes it itself.
      					plugin.AddResource( subscription );
                // The subscription is registered before this message is logged, so a failure in
                // logging cannot leave it untracked.
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DonationTypeChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
    {
  		get
  		{
  			return Services.ServerEntities.GetObserverableFor<Services.Data.ITaxCategory>()
      			.Where( e => e.Entity is Services.Data.ITaxCategory )
      			.Select( e => new EntityChangedEventArgs<ITaxCategory>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “TaxCategoryChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TaxCategoryChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<ICafeSession>> CafeSessionChanged
    {
  		get
  		{
  			// Cafe sessions come from FrontEntities, not ServerEntities, unlike most notifications
  			// in this class.
  			return Services.FrontEntities.GetObserverableFor<Services.Data.ICafeSession>()
      			.Where( e => e.Entity is Services.Data.ICafeSession )
      			.Select( e => new EntityChangedEventArgs<ICafeSession>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “CafeSessionChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CafeSessionChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged
    {
  		get
  		{
  			return Services.ServerEntities.GetObserverableFor<Services.Data.IWaiterTeam>()
      			.Where( e => e.Entity is Services.Data.IWaiterTeam )
      			.Select( e => new EntityChangedEventArgs<IWaiterTeam>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “WaiterTeamChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “WaiterTeamChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
		public IObservable<decimal> ChangeSumChanged
    {
  		get
  		{
  			// FromEventPattern attaches a handler to the static event on each connection and
  			// detaches it when the connection is disposed. With no subscriber, no handler stays
  			// attached.
  			return Observable
            .FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>( h => CustomerDisplayHelper.ChangeSumChanged += h, h => CustomerDisplayHelper.ChangeSumChanged -= h )
            .Select( e => e.EventArgs.Model )
            .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “ChangeSumChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
      					Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ChangeSumChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged
    {
  		get
  		{
  			// This stream is neither logged nor registered with the plugin, so the plugin owns its
  			// subscriptions and must dispose them itself.
  			return Services.FrontEntities.GetObserverableFor<Services.Data.Kitchen.IKitchenOrder>()
    			  .Select( e =>
    			  {
    			    // The projected result is cast to the concrete KitchenOrder so that
    			    // ExternalData, which the interface does not expose, can be set on it.
    			    var kitchenOrder = new Projector().CreateFrom( e.Entity ) as Data.Kitchen.KitchenOrder;
    			    // Each external data entry is copied into a new ExternalDataItem, so the
    			    // plugin never receives the service-side item objects.
    			    kitchenOrder.ExternalData = e.Entity.ExternalData.ToDictionary( k => k.Key, k => new ExternalDataItem( k.Value.Data, k.Value.IsPublic ) );
    			    return new EntityChangedEventArgs<IKitchenOrder>( kitchenOrder, e.EventType.ToApi() );
    			  } );
  		}
  	}

    // OrderBillCancelled, ConnectionToMainTerminalChanged and StopListProductsRemainingAmountsChanged are built from NotificationService.PaymentAndSettingsChanges.cs (the provider's streams, the shapes of every other version's interface): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_PAYMENT_AND_SETTINGS_CHANGES
    /// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<IOrderBill>> OrderBillCancelled
    {
  		get
  		{
  			return Services.OrderService.OrderBillCancelledObservable
      			.Select( e => new EntityChangedEventArgs<IOrderBill>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “OrderBillCancelled”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderBillCancelled”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
    public IObservable<ConnectionToMainTerminalChangedArgs> ConnectionToMainTerminalChanged
    {
  		get
  		{
  			// The service stream already carries API argument types, so no projection is needed.
  			return Services.ConnectionToMainTerminalService.ConnectionToMainTerminalChanged
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “ConnectionToMainTerminalChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
	                Log.Debug( $"Plugin “{plugin.Name}” subscribed to notification “ConnectionToMainTerminalChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IStopListProductRemainingAmounts>> StopListProductsRemainingAmountsChanged
    {
  		get
  		{
  			return Services.RestService.StopListProductsRemainingAmountsChanged
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “StopListProductsRemainingAmountsChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
      					Log.Debug( $"Plugin “{plugin.Name}” subscribed to notification “StopListProductsRemainingAmountsChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}
#endif

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IDeliverySettings>> DeliverySettingsChanged
	{
	  	get
	  	{
	  		// The delivery settings entity itself is projected directly from the event.
	  		return Services.ServerEntities.GetObserverableFor<Services.Data.IDeliverySettings>()
	    			.Where( e => e.Entity is Services.Data.IDeliverySettings )
	    			.Select( e => new EntityChangedEventArgs<IDeliverySettings>( new Projector().CreateFrom(e.Entity), e.EventType.ToApi() ) )
	        .Merge(
	        	Services.ServerEntities.GetObserverableFor<Services.Data.IDeliverySmsSendingSettings>()
		    			.Where( e => e.Entity is Services.Data.IDeliverySmsSendingSettings )
		    			.Select( e => new EntityChangedEventArgs<IDeliverySettings>( new Projector().CreateFrom( Services.Config.DeliverySettings ), e.EventType.ToApi() ) )
        	)
            .Merge(
              Services.ServerEntities.GetObserverableFor<Services.Data.IDeliveryRestrictions>()
                .Where(e => e.Entity is Services.Data.IDeliveryRestrictions)
                  .Select(e => new EntityChangedEventArgs<IDeliverySettings>( new Projector().CreateFrom( Services.Config.DeliverySettings ), e.EventType.ToApi()))
            )
            .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “DeliverySettingsChanged”" ) )
	    			.Publish(
	    				subscription => {
	    					plugin.AddResource( subscription );
	              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliverySettingsChanged”" );
	    				}
	    			)
	    			.RefCount();
	  	}
  	}

    /// <inheritdoc/>
  	public IObservable<EntityChangedEventArgs<IAutoAdditionSettings>> AutoAdditionSettingsChanged
  	{
    	get
    	{
    		return Services.ServerEntities.GetObserverableFor<Services.Data.IAutoAdditionSettings>()
      			.Where( e => e.Entity is Services.Data.IAutoAdditionSettings )
      			.Select( e => new EntityChangedEventArgs<IAutoAdditionSettings>( new Projector().CreateFrom(e.Entity), e.EventType.ToApi() ) )
          		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “AutoAdditionSettingsChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “AutoAdditionSettingsChanged”" );
                    }
      			)
      			.RefCount();
    	}
  	}

    /// <inheritdoc/>
	public IObservable<EntityChangedEventArgs<IDeliverySettings>> FrontDeliverySettingsChanged
	{
	  	get
	  	{
	  		// This reads only the delivery settings entities (server ones, as V10's DeliverySettingsChanged);
	  		// DeliverySettingsChanged also includes SMS settings and restrictions.
	  		return Services.ServerEntities.GetObserverableFor<Services.Data.IDeliverySettings>()
	    				.Where( e => e.Entity is Services.Data.IDeliverySettings )
	    				.Select( e => new EntityChangedEventArgs<IDeliverySettings>( new Projector().CreateFrom(e.Entity), e.EventType.ToApi() ) )
	        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “FrontDeliverySettingsChanged”" ) )
	    				.Publish(
	    					subscription => {
	    						plugin.AddResource( subscription );
	                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “FrontDeliverySettingsChanged”" );
	    					}
	    				)
	    				.RefCount();
	  	}
  	}

    /// <inheritdoc/>
	public IObservable<IProduct> ProductChanged
	{
	  	get
	  	{
	  		// A direct product change is emitted immediately.
	  		var serverProductObservable = Services.ServerEntities.GetObserverableFor<Services.Data.IProduct>()
	  			.Where( e => e.Entity is Services.Data.IProduct )
	  			.Select( e => e.Entity);
	  		// Price list item changes are gathered for 1000 ms. Empty windows are dropped, and
	  		// each product is emitted once per window. For example, five price items touching two
	  		// products within one second produce two notifications. A product can still arrive
	  		// twice if it also changes directly.
	  		var priceListItemObservable = Services.PriceList.Changes.SelectMany( keys => keys )
	  			.Buffer( TimeSpan.FromMilliseconds( 1000 ) )
	  			.Where( item => item.Count != 0 )
	  			.SelectMany( keys => keys.Select( k => k.Product ).Distinct() );
	  		// Both sources are merged before projection, so each product is projected on its own
	  		// emission.
	  		return serverProductObservable.Merge( priceListItemObservable )
	  			.Select( product => new Projector().CreateFrom( product ) )
	  			.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “ProductChanged”" ) )
  				.Publish(
  					subscription => {
  						plugin.AddResource( subscription );
	                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductChanged”" );
  					}
  				)
  				.RefCount();
	  	}
  	}

    /// <inheritdoc/>
  	public IObservable<EventArgs> QuickMenuUpdated
  	{
	  	get
	  	{
	  		// Any quick labels change is told as plain EventArgs (as V10's QuickMenuUpdated).
	  		return Services.ServerEntities.GetObserverableFor<Services.Data.IQuickLabels>().Select( _ => EventArgs.Empty )
	    			.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “QuickMenuUpdated”" ) )
                .Publish(
                    subscription => {
                        plugin.AddResource( subscription );
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “QuickMenuUpdated”" );
                    }
                )
                .RefCount();
	  	}
  	}

    // UserSessionChanged is built from NotificationService.UserAndOrderChanges.cs (UserSessionChangedInternal, V10's shape): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_USER_AND_ORDER_CHANGES
    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserSessionChanged
    {
  		get
  		{
  			// Sessions of the user service are projected one event at a time, keeping the
  			// service's event type.
  			return Services.UserService.UserSessionObservable
      			.Select( e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “UserSessionChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
	                  Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserSessionChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}
#endif

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> PersonalSessionChanged
      => Services.Users.PersonalSessionsChanged
        .Where( args => args.OpenedSessions.Any() ||
                args.RoleChangedSessions.Any() ||
                args.ClosedSessions.Any() )
        .SelectMany( args => args.OpenedSessions.Keys.Concat( args.RoleChangedSessions.Keys ).Concat( args.ClosedSessions ) )
        .Select( user => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>( new Projector().CreateFrom( user ), EntityEventType.Updated ) );

    // CurrentUserChanged is built from NotificationService.UserAndOrderChanges.cs (CurrentUserChangedInternal, V10's shape): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_USER_AND_ORDER_CHANGES
		/// <inheritdoc/>
		public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> CurrentUserChanged
		{
			get
			{
				// The service stream already carries API user arguments, so it is passed through
				// with only logging and registration added.
				return Services.UserService.CurrentUserChangedObservable
					.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “CurrentUserChanged”" ) )
					.Publish(
						subscription => {
							plugin.AddResource( subscription );
                          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CurrentUserChanged”" );
						}
					)
					.RefCount();
			}
		}
#endif

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserChanged
    {
  		get
  		{
  			return Services.ServerEntities.GetObserverableFor<Services.Data.IUser>()
          .Select( e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “UserChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
	                  Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
  	public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
    {
  		get
  		{
  			// Only the four identifying fields are copied, so the plugin never holds the
  			// service-side event object.
  			return ServiceProviderFactory.ExternalOperations.Changes
      			.Select( e => new ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered)) 
      		  .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “ExternalOperationChanged”" ) )
      			.Publish(
      				subscription => {
      					plugin.AddResource( subscription );
	                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ExternalOperationChanged”" );
      				}
      			)
      			.RefCount();
  		}
  	}

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged
    {
  		get
  		{
        // Sections of a changed schema are reported as changed.
        var restaurantSectionSchemaObservable = Services.ServerEntities.GetObserverableFor<Services.Data.IRestaurantSectionSchema>()
            .Where( e => e.Entity is Services.Data.IRestaurantSectionSchema )
            .SelectMany( schema => Services.ServerEntities.GetAll<Services.Data.IRestaurantSection>( section => section.SectionSchema == schema.Entity ) )
            .Select( section => new Services.EntityChangedEventArgs<Services.Data.IRestaurantSection>( section, ServerEntityEventType.Updated, null ) );

        // A direct section change keeps its own event type and absolute version.
        var serverSectionObservable = Services.ServerEntities.GetObserverableFor<Services.Data.IRestaurantSection>()
            .Where( e => e.Entity is Services.Data.IRestaurantSection );

        // Both sources feed one projection, so plugins cannot tell a schema-driven change from a
        // direct one.
        return restaurantSectionSchemaObservable
            .Merge( serverSectionObservable )
            .Select( e => new EntityChangedEventArgs<IRestaurantSection>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
            .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantSectionChanged”" ) )
            .Publish( subscription =>
            {
              plugin.AddResource( subscription );
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantSectionChanged”" );
            } )
            .RefCount();
      }
    }

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<ITerminalsGroup>> TerminalGroupChanged
    {
  		get
  		{
  			return Services.ServerEntities.GetObserverableFor<Services.Data.IGroup>()
	    			.Where( e => e.Entity is Services.Data.IGroup )
	    			.Select( e => new EntityChangedEventArgs<ITerminalsGroup>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “TerminalsGroupChanged”" ) )
	    			.Publish(
	    				subscription => {
	    					plugin.AddResource( subscription );
	                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalsGroupChanged”" );
	    				}
	    			)
	    			.RefCount();
  		}
  	}

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IRestaurant>> RestaurantChanged
    {
  		get
  		{
  			return Services.FrontEntities.GetObserverableFor<Services.Data.IFrontCorporatedProperties>()
	    			.Where( e => e.Entity is Services.Data.IFrontCorporatedProperties )
	    			.Select( e => new EntityChangedEventArgs<IRestaurant>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
        		.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantChanged”" ) )
	    			.Publish(
	    				subscription => {
	    					plugin.AddResource( subscription );
	                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantChanged”" );
	    				}
	    			)
	    			.RefCount();
  		}
  	}

    // DeliveryRideChanged and PastOrderStorned are built from NotificationService.UserAndOrderChanges.cs (DeliveryRideChangedInternal, the provider's PastOrderStorned; V10's shapes): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_USER_AND_ORDER_CHANGES
    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChanged
    {
        get
        {
            // The tuple holds (order Id, current ride, previous ride, order version). Previous is
            // read null-safely, so an entry without a predecessor is treated as having no previous
            // ride.
            return Services.FrontEntities.GetObserverableFor<Services.Data.Deliveries.IDeliveryOrderEntity>()
                .Select( x => x.Entity )
                .GroupBy( x => x.Id )
                .SelectMany( g => PairWithPrevious( g ) )
                .Select( x => ( x.Item2.Id, x.Item2.Ride, x.Item1?.Ride, x.Item2.Version ) )
                .Where( x => x.Item3?.Id != x.Item2?.Id ||
                             x.Item3?.ExternalCourierServiceId != x.Item2?.ExternalCourierServiceId ||
                             x.Item3?.DeliveryOfferId != x.Item2?.DeliveryOfferId ||
                             x.Item3?.ExternalId != x.Item2?.ExternalId ||
                             x.Item3?.Status != x.Item2?.Status ||
                             x.Item3?.StatusDetails != x.Item2?.StatusDetails )
                .Distinct()
                .Select( x => ( x.Item1,
                    x.Item2 ?? x.Item3,
                    x.Item4,
                    x.Item3 == null
                        ? ServerEntityEventType.Created
                        : x.Item2 == null
                            ? ServerEntityEventType.Removed
                            : ServerEntityEventType.Updated ) )
                .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryRideChanged”" ) )
                .Select( x => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>(
                    new IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride( x.Item2.Id )
                    {
                        OrderId = x.Item1, EcsId = x.Item2.ExternalCourierServiceId, DeliveryOfferId = x.Item2.DeliveryOfferId,
                        ExternalId = x.Item2.ExternalId,
                        Status = x.Item2.Status.ToApiRideStatus(), StatusDetails = x.Item2.StatusDetails, Revision = x.Item3
                    },
                    x.Item4.ToApi() ) )
                .Publish( subscription =>
                {
                  plugin.AddResource( subscription );
                  Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryRideChanged”" );
                } )
                .RefCount();
        }
    }

    private static IObservable<Tuple<T, T>> PairWithPrevious<T>( IObservable<T> source ) where T : class
    {
        return source.Scan( Tuple.Create( (T) null, (T) null ), ( acc, cur ) => Tuple.Create( acc.Item2, cur ) );
    }

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IOrder>> PastOrderStorned
    {
  		get
  		{
  			// Storned past orders are projected one event at a time, keeping the service's event
  			// type.
  			return Services.OrderService.OrderStorned
  				.Select( e => new EntityChangedEventArgs<IOrder>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
    		  .Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “PastOrderStorned”" ) )
  				.Publish(
  					subscription => {
  						plugin.AddResource( subscription );
                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PastOrderStorned”" );
  					}
  				)
  				.RefCount();
  		}
  	}
#endif

    /// <inheritdoc/>
    public IObservable<CustomDataChangedEventArgs> CustomDataChanged
    {
  		get
  		{
  			// The key, value and event type are passed as they come; no entity projection is
  			// involved.
  			return Services.CustomData.CustomDataChanged
	  				.Select( e => new CustomDataChangedEventArgs( e.Key, e.Value, e.EventType.ToApi() ) )
  		  	.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “CustomDataChanged”" ) )
  				.Publish(
  					subscription => {
  						plugin.AddResource( subscription );
                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CustomDataChanged”" );
  					}
  				)
  				.RefCount();
  		}
  	}

    /// <inheritdoc/>
    public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged
    {
  		get
  		{
  			// Order events keep their own event type.
  			return Services.FrontEntities.GetObserverableFor<Services.Data.Orders.IBaseOrderEntity>()
  				.Select( e => new EntityChangedEventArgs<IOrder>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) )
  				.Merge(
		  			Services.BraratroCard51DiscountsCaching.LoyaltyChanges.WhereLoyaltyChanged()
			  			.Select( e => Services.FrontEntities.TryGet<Services.Data.Orders.IBaseOrderEntity>( e.First ) )
			  			.Where( order => order != null )
			  			.Select( order => new EntityChangedEventArgs<IOrder>( new Projector().CreateFrom( order ), EntityEventType.Updated ) )
		  			)
		  			.Finally( () => Log.Debug( $"Plugin “{plugin.Name}” unsubscribed from notification “OrderChanged”" ) )
	  				.Publish(
	  					subscription => {
	  						plugin.AddResource( subscription );
	                      Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderChanged”" );
	  					}
	  				)
	  				.RefCount();
  		}
  	}
  }


	/// <summary>
	/// The Publish(handler).RefCount() form the notifications above use: one upstream subscription is
	/// shared among the subscribers, and each connection's subscription is handed to the handler.
	/// </summary>
	internal static class NotificationPublishExtensions
	{
		public static System.Reactive.Subjects.IConnectableObservable<T> Publish<T>(this IObservable<T> source, Action<IDisposable> connected) =>
			IxteMex.Api.Extensions.ObservableExtensions.ForEachSubscription(source, connected).Publish();
	}
}
