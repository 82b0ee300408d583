extern alias IxteMexApiV7;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;

#endregion

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		#region Services

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static Brarovo.CashServer.Services.IServiceFactory Services
		{
			get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
		}
#endif

		#endregion

		#region Construction

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		/// <summary>
		/// Both arguments are required; each public stream reads the plugin's name and registers
		/// its subscriptions with the plugin.
		/// </summary>
		public NotificationService( IPluginHost plugin, NotificationsProvider provider )
		{
			if( plugin == null )
				throw new ArgumentNullException( "plugin" );

			if( provider == null )
				throw new ArgumentNullException( "provider" );

			this.plugin = plugin;
			this.provider = provider;
		}
#endif

		/// <summary>
		/// Returning null gives the remoted object an unlimited lease, so an add-on's proxy is not
		/// disconnected after the default lease time.
		/// </summary>
#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		public override object InitializeLifetimeService()
		{
			return null;
		}
#endif

		#endregion

		#region DeliverySettingsChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal
		{
			get
			{
				// Three feeds merge into one. Only the delivery-settings feed carries its entity;
				// a change to SMS sending settings or delivery restrictions re-reads the full
				// delivery settings from config, so subscribers always receive a whole settings
				// object whatever part changed.
				return Observable.Merge( Observable.Merge(
					Services.ServerEntities.GetObserverableFor<IDeliverySettings>().Select( e => e.Entity ),
					Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>().Select( _ =>
						Services.Config.DeliverySettings ) ),
					Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>().Select( _ =>
						Services.Config.DeliverySettings ) );
			}
		}
#endif

		#endregion

		#region ProductChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct> ProductChangedInternal
		{
			get
			{
				// A price-list change yields keys; only their distinct products are emitted, so
				// one batch touching several prices of the same product produces one event for it.
				// A product changed directly and also repriced is still emitted twice.
				return Observable.Merge(
					Services.ServerEntities.GetObserverableFor<IProduct>().Select( e => e.Entity ),
					Services.PriceList.Changes.SelectMany( keys => keys.Select( k => k.Product ).Distinct() ) )
					.Select( product => new Projector().CreateFrom( product ) );
			}
		}
#endif

		#endregion

		#region UserChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>> UserChangedInternal
		{
			get
			{
				var userChanged = Services.ServerEntities.GetObserverableFor<IUser>()
					.Select( e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) );

				// Opening, role-changing or closing a personal session is reported as an Updated
				// event on that user, even though the user entity itself did not change.
				var sessionChanged = Services.Users.PersonalSessionsChanged
					.SelectMany( args => args.OpenedSessions.Keys.Concat( args.RoleChangedSessions.Keys ).Concat( args.ClosedSessions ) )
					.Select( user => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>( new Projector().CreateFrom( user ), EntityEventType.Updated ) );

				return userChanged.Merge( sessionChanged );
			}
		}
#endif

		#endregion

		#region UserSessionChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>> UserSessionChangedInternal
		{
			get
			{
				// Batches with no opened, role-changed or closed sessions are dropped, so
				// subscribers never receive an empty list.
				return Services.Users.PersonalSessionsChanged
					.Where( args =>
						args.OpenedSessions.Any()
						|| args.RoleChangedSessions.Any()
						|| args.ClosedSessions.Any() )
					.Select( args =>
					{
						// One projector serves the whole batch; the other streams create a new
						// projector per item.
						var projector = new Projector();
						return args.OpenedSessions.Keys
							.Concat( args.RoleChangedSessions.Keys )
							.Concat( args.ClosedSessions )
							.Select( user => projector.CreateFrom( user ) )
							.ToList();
					} );
			}
		}
#endif

		#endregion

		#region CurrentUserChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<IxteMexApiV7::IxteMex.Api.Data.Security.IUser> CurrentUserChangedInternal
		{
			// StartWith replays the current user on subscription, so a subscriber sees the active
			// user at once instead of waiting for the next change.
			get { return ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUserChanged.StartWith( ModelFactoryForApi.Instance.ActiveSessionForApi.CurrentUser ).Select( user => new Projector().CreateFrom( user ) ); }
		}
#endif

		#endregion

		#region ExternalOperations

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<IxteMexApiV7::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
		{
			get
			{
				return ServiceProviderFactory.ExternalOperations.Changes
					.Select( e => new IxteMexApiV7::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs( e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered ) );
			}
		}
#endif

		#endregion

		#region RestaurantSectionChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChangedInternal
		{
			get
			{
				// When a section schema changes, every section using that schema is re-emitted as
				// an Insert, because the section entities themselves raise no event. A schema with
				// no sections emits nothing.
				var sectionChangedByChangedSchema = Services.ServerEntities
						.GetObserverableFor<IRestaurantSectionSchema>()
						.SelectMany( schema => Services.ServerEntities.GetAll<IRestaurantSection>( section => section.SectionSchema == schema.Entity ) )
						.Select( section => new Brarovo.CashServer.Services.EntityChangedEventArgs<IRestaurantSection>( section, Brarovo.CashServer.Services.EntityEventType.Insert ) );

				var sectionChangedBySelf = Services.ServerEntities.GetObserverableFor<IRestaurantSection>().Merge( sectionChangedByChangedSchema );

				return sectionChangedBySelf.Select( e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>( new Projector().CreateFrom( e.Entity ), e.EventType.ToApi() ) );
			}
		}
#endif

		#endregion

		#region Utilities

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		private static UnexpectedInternalException CreateUnexpectedException( string message )
		{
			return new UnexpectedInternalException( message );
		}
#endif

		#endregion

		#region ChangeSumChanged

		public IObservable<decimal> ChangeSumChangedInternal
		{
			get
			{
				// Adding and removing the handler on subscribe and dispose keeps the static event
				// from holding the subscriber after it unsubscribes.
				return Observable.FromEventPattern<ModelEventArgsBase<decimal>>(
					h => CustomerDisplayHelper.ChangeSumChanged += h,
					h => CustomerDisplayHelper.ChangeSumChanged -= h ).Select( e => e.EventArgs.Model );
			}
		}

		#endregion

		#region RoleChanged

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IRole>> RoleChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<IRole>().ObserveOn( Scheduler.Default ).Select(
						e =>
							new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IRole>(
								new Projector().CreateFrom( e.Entity ),
								e.EventType.ToApi() ) ).CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IRole>, UnexpectedInternalException>(
									this.plugin.Name,
									"RoleChanged",
									Log,
									CreateUnexpectedException ).Finally(
										() =>
										{
											Log.Debug( string.Format(
												"Plugin “{0}” unsubscribed from notification “{1}”",
												this.plugin.Name,
												"RoleChanged" ) );
										} ).ForEachSubscription(
										subscription =>
										{
											// Registering the subscription with the plugin lets
											// the host dispose it when the plugin is unloaded.
											this.plugin.AddResource( subscription );
											Log.Debug( string.Format(
												"Plugin “{0}” subscribed to notification “{1}”",
												this.plugin.Name,
												"RoleChanged" ) );
										} ).RemotableForever();
			}
		}
#endif

		#endregion

		#region Table Changed notification

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable>> TableChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<ITable>().ObserveOn( Scheduler.Default ).Select(
						e =>
							new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable>(
								new Projector().CreateFrom( e.Entity ),
								e.EventType.ToApi() ) ).CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable>, UnexpectedInternalException>(
									this.plugin.Name,
									"TableChanged",
									Log,
									CreateUnexpectedException ).Finally(
										() =>
										{
											Log.Debug( string.Format(
												"Plugin “{0}” unsubscribed from notification “{1}”",
												this.plugin.Name,
												"TableChanged" ) );
										} ).ForEachSubscription(
										subscription =>
										{
											this.plugin.AddResource( subscription );
											Log.Debug( string.Format(
												"Plugin “{0}” subscribed to notification “{1}”",
												this.plugin.Name,
												"TableChanged" ) );
										} ).RemotableForever();
			}
		}
#endif

		#endregion

		#region Terminal Changed notification

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal>> TerminalChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<ITerminal>().ObserveOn( Scheduler.Default ).Select(
						e =>
							new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal>(
								new Projector().CreateFrom( e.Entity ),
								e.EventType.ToApi() ) ).CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal>, UnexpectedInternalException>(
									this.plugin.Name,
									"TerminalChanged",
									Log,
									CreateUnexpectedException ).Finally(
										() =>
										{
											Log.Debug( string.Format(
												"Plugin “{0}” unsubscribed from notification “{1}”",
												this.plugin.Name,
												"TerminalChanged" ) );
										} ).ForEachSubscription(
										subscription =>
										{
											this.plugin.AddResource( subscription );
											Log.Debug( string.Format(
												"Plugin “{0}” subscribed to notification “{1}”",
												this.plugin.Name,
												"TerminalChanged" ) );
										} ).RemotableForever();
			}
		}
#endif

		#endregion

		#region OrderType Changed notification

#if REPEAT_OF_NotificationService
		// a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
		public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType>> OrderTypeChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<IOrderType>().ObserveOn( Scheduler.Default ).Select(
						e =>
							new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType>(
								new Projector().CreateFrom( e.Entity ),
								e.EventType.ToApi() ) ).CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType>, UnexpectedInternalException>(
									this.plugin.Name,
									"OrderTypeChanged",
									Log,
									CreateUnexpectedException ).Finally(
										() =>
										{
											Log.Debug( string.Format(
												"Plugin “{0}” unsubscribed from notification “{1}”",
												this.plugin.Name,
												"OrderTypeChanged" ) );
										} ).ForEachSubscription(
										subscription =>
										{
											this.plugin.AddResource( subscription );
											Log.Debug( string.Format(
												"Plugin “{0}” subscribed to notification “{1}”",
												this.plugin.Name,
												"OrderTypeChanged" ) );
										} ).RemotableForever();
			}
		}
#endif

		#endregion
	}
}
