/*
 * Exposes server, front-end, customer-display and provider change streams to a plugin as remotable
 * observables. Every property getter builds a fresh Rx pipeline on each access. Each pipeline
 * moves delivery onto Scheduler.Default and, where the source carries internal entities, maps them
 * to API types through a Projector. It then hands errors to CatchToLog with the plugin name and
 * the property name, registers each subscription with plugin.AddResource, and ends with
 * RemotableForever. The pipelines share no state beyond the plugin, provider and service instances
 * they read.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Api.Data.Layout;
using IxteMex.Api.Exceptions;
using IxteMex.Common;
using IxteMex.Common.Ui.Core.CustomerDisplayHelper;
using System.Reactive.Linq;
using System.Linq;
using System.Reactive.Concurrency;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview3.Extensions;
using IxteMex.Api.V9Preview3.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Screens;

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IStreet = IxteMex.Api.Data.Brd.IStreet;

namespace IxteMex.Api.V9Preview3
{
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		public IObservable<IStreet> StreetChanged
		{
			get
			{
				// StreetChanges emits batches, so SelectMany flattens each batch into single
				// IStreet notifications. For example, a batch of three streets yields three
				// separate emissions.
				return
					ServiceFactory.Instance.CommonEntities.StreetChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							// A single Projector serves the whole batch, and the next batch gets a
							// new one. Because ObserveOn comes first, the projection runs on the
							// scheduler rather than on the thread that raised the change.
							var projector = new Projector();
							return entities.Select(e =>
							{
								return projector.CreateFrom(e);
							});
						})
						.CatchToLog(plugin.Name, nameof(StreetChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<IxteMex.Api.Data.Brd.IClient> ClientChanged
		{
			get
			{
				// This follows the same batch-flattening shape as StreetChanged, but over customer
				// changes, with each element projected to the API IClient.
				return
					ServiceFactory.Instance.CommonEntities.CustomerChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							var projector = new Projector();
							return entities.Select(e =>
							{
								return projector.CreateFrom(e);
							});
						})
						.CatchToLog(plugin.Name, nameof(ClientChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
		{
			get
			{
				// Each change event is rewrapped: its entity is projected with a new Projector per
				// event, and its EventType is converted by ToApi. The caller therefore sees the
				// same add, update or remove kind that the server reported.
				return
					ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(MarketingSourceChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
		{
			get
			{
				// This uses the same per-event projection and event-type mapping as
				// MarketingSourceChanged, applied to payment types.
				return
					ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(PaymentTypeChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IDonationType>> DonationTypeChanged
		{
			get
			{
				// This uses the same per-event projection and event-type mapping, applied to
				// donation types from the server entities.
				return
					ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(DonationTypeChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
		{
			get
			{
				// This uses the same per-event projection and event-type mapping, applied to tax
				// categories.
				return
					ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(TaxCategoryChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<ICafeSession>> CafeSessionChanged
		{
			get
			{
				// This reads from FrontEntities rather than ServerEntities, so cafe session
				// changes come from the front-side entity store. Mapping and error handling are
				// otherwise the same as the server-entity streams.
				return
					ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(CafeSessionChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IWaiterTeam>> WaiterTeamChanged
		{
			get
			{
				// This uses the same per-event projection and event-type mapping as the other
				// server-entity streams, here for waiter teams.
				return
					ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IWaiterTeam>()
						.ObserveOn(Scheduler.Default)
						.Select(e => { return new IxteMex.Api.Data.Common.EntityChangedEventArgs<IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()); })
						.CatchToLog(plugin.Name, nameof(WaiterTeamChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<decimal> ChangeSumChanged
		{
			get
			{
				// FromEventPattern attaches the handler when the stream is subscribed and detaches
				// it when the subscription is disposed. Model is extracted before ObserveOn, so
				// that step runs on the thread raising the event.
				return
					Observable.FromEventPattern<ModelEventArgs<decimal>>(h => CustomerDisplayHelper.ChangeSumChanged += h, h => CustomerDisplayHelper.ChangeSumChanged -= h)
						.Select(e => e.EventArgs.Model)
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(ChangeSumChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<IScreen> ScreenChanged
		{
			get
			{
				// The provider stream already carries API screens, so nothing is projected; only
				// scheduling, logging and lifetime wrapping are added.
				return 
					provider.ScreenChanged
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(ScreenChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<(IOrder order, IUser user)> OrderBillCancelled
		{
			get
			{
				// The provider tuple of order and user passes through unchanged.
				return
					provider.OrderBillCancelled
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(OrderBillCancelled), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<bool> ConnectionToMainTerminalChanged
		{
			get
			{
				// Provider values pass through unchanged, one bool per reported change of the
				// connection to the main terminal.
				return
					provider.ConnectionToMainTerminalChanged
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(ConnectionToMainTerminalChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<VoidValue> StopListProductsRemainingAmountsChanged
		{
			get
			{
				// The stop-list argument is discarded and each change becomes VoidValue.Default.
				// Subscribers learn only that remaining amounts changed and must query the current
				// amounts themselves.
				return
					Services.StopList.StopListChanged
						.Select(_ => VoidValue.Default)
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(StopListProductsRemainingAmountsChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		
		public IObservable<IDeliverySettings> DeliverySettingsChanged
		{
			get
			{
				// Projection happens before ObserveOn, so it runs on the thread that pushes
				// DeliverySettingsChangedInternal, with a new Projector for each value.
				return
					DeliverySettingsChangedInternal
						.Select(e => { return new Projector().CreateFrom(e); })
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(DeliverySettingsChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		public IObservable<VoidValue> QuickMenuUpdated
		{
			get
			{
				// Any change to the server's quick-label entities is reduced to a payload-free
				// VoidValue.Default, whatever the event type.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
						.Select(_ => VoidValue.Default)
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(QuickMenuUpdated), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
		public IObservable<IxteMex.Api.Data.Assortment.IProduct> ProductChanged
		{
			get
			{
				// ProductChangedInternal already yields API products, so no Projector step is
				// applied here.
				return
					ProductChangedInternal
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, nameof(ProductChanged), Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}
	}
}
