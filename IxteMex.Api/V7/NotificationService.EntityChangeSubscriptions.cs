/*
 * Connects the cash server's internal change streams to the plugin notification API. Each
 * subscribe method takes a plugin callback, gets an observable of internal changes and subscribes
 * a lambda that rebuilds each change in the API's types. The observables come from the
 * ServerEntities, FrontEntities or CommonEntities of the ServiceFactory singleton, or from static
 * observables on the data classes. Entities are converted by a Projector and event types by ToApi,
 * then wrapped in EntityChangedEventArgs, though some streams pass on only a bare projection or a
 * plain signal. The methods share no state, and every call adds a further subscription.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using CashServerData = Brarovo.CashServer.Services.Data;

using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		#region INotificationService Members

		/// <summary>
		/// A new Projector is built for every event, so nothing cached while projecting one change
		/// is reused for the next. The internal event type is mapped to the API's with the ToApi
		/// extension.
		/// </summary>
		void INotificationService.SubscribePriceCategoriesChanged(Action<EntityChangedEventArgs<IPriceCategory>> priceCategoriesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IClientPriceCategory>().Subscribe(e => priceCategoriesChanged(new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeDiscountTypesChanged(Action<EntityChangedEventArgs<IDiscountType>> discountTypesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IBaseDiscountType>().Subscribe(e => discountTypesChanged(new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeDiscountCardsChanged(Action<EntityChangedEventArgs<IDiscountCard>> discountCardsChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IDiscountCard>().Subscribe(e => discountCardsChanged(new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		/// <summary>
		/// Kitchen orders are taken from FrontEntities rather than ServerEntities. Apart from that
		/// source and the entity type, the wiring is the same as for the server entity streams
		/// above.
		/// </summary>
		void INotificationService.SubscribeKitchenOrdersChanged(Action<EntityChangedEventArgs<IKitchenOrder>> kitchenOrdersChanged)
		{
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.Kitchen.IKitchenOrder>().Subscribe(e => kitchenOrdersChanged(new EntityChangedEventArgs<IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribePreliminaryOrdersChanged(Action<EntityChangedEventArgs<IPreliminaryOrder>> preliminaryOrdersChanged)
		{
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.PreliminaryOrders.IPreliminaryOrder>().Subscribe(e => preliminaryOrdersChanged(new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		/// <summary>
		/// The internal stocks container is projected into the API's list type. Each change
		/// therefore hands the plugin a whole projected list, not a single stock entry.
		/// </summary>
		void INotificationService.SubscribeProductStocksChanged(Action<EntityChangedEventArgs<IProductStocksList>> productStocksChanged)
		{
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.ProductStocks.IProductStocksContainer>().Subscribe(e => productStocksChanged(new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeDeliveryCancelCausesChanged(Action<EntityChangedEventArgs<IDeliveryCancelCause>> deliveryCancelCausesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IDeliveryCancelCause>().Subscribe(e => deliveryCancelCausesChanged(new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeReservesChanged(Action<EntityChangedEventArgs<IReserve>> reservesChanged)
		{
			// The internal type here is IReserveEntity, and Projector.CreateFrom turns it into the
			// API's IReserve.
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.IReserveEntity>().Subscribe((e) => reservesChanged(new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeRegionsChanged(Action<EntityChangedEventArgs<IRegion>> regionsChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IRegion>().Subscribe(e => regionsChanged(new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeCitiesChanged(Action<EntityChangedEventArgs<ICity>> citiesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.ICity>().Subscribe(e => citiesChanged(new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		/// <summary>
		/// CommonEntities delivers street changes as collections with no event type, so the plugin
		/// gets only the projected streets and no EntityChangedEventArgs.
		/// </summary>
		void INotificationService.SubscribeStreetsChanged(Action<IEnumerable<IStreet>> streetsChanged)
		{
			ServiceFactory.Instance.CommonEntities.StreetChanges.Subscribe(entities =>
			{
				// One Projector serves the whole collection. As with any Select, the streets are
				// projected only when the plugin enumerates the result, and again on each further
				// enumeration.
				var projector = new Projector();
				streetsChanged(entities.Select(e => projector.CreateFrom(e)));
			});
		}

		/// <summary>
		/// Customer changes arrive as collections in the same way as streets, and each internal
		/// customer is projected to the API's IClient.
		/// </summary>
		void INotificationService.SubscribeClientsChanged(Action<IEnumerable<IClient>> clientsChanged)
		{
			ServiceFactory.Instance.CommonEntities.CustomerChanges.Subscribe((entities) =>
			{
				var projector = new Projector();
				clientsChanged(entities.Select(e => projector.CreateFrom(e)));
			});
		}

		void INotificationService.SubscribeMarketingSourcesChanged(Action<EntityChangedEventArgs<IMarketingSource>> marketingSourcesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IMarketingSource>().Subscribe(e => marketingSourcesChanged(new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribePaymentTypesChanged(Action<EntityChangedEventArgs<IPaymentType>> paymentTypesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IPaymentType>().Subscribe(e =>  paymentTypesChanged(new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeDonationTypesChanged(Action<EntityChangedEventArgs<IDonationType>> donationTypesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IDonationType>().Subscribe(e => donationTypesChanged(new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeTaxCategoriesChanged(Action<EntityChangedEventArgs<ITaxCategory>> taxCategoriesChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.ITaxCategory>().Subscribe(e => taxCategoriesChanged(new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		/// <summary>
		/// The callback takes no arguments, so the plugin learns only that a batch of user changes
		/// has finished and must fetch any new data itself.
		/// </summary>
		void INotificationService.SubscribeAuthenticationDataChanged(Action authenticationDataChanged)
		{
			// This notification carries no data to convert. The credentials the plug-ins sign in
			// with are the users' (AuthenticationService drops a session when its user changes), so
			// each finished batch of user changes tells of it.
			CashServerData.BatchServerEntityChanged.GetObservable<CashServerData.IUser>().Subscribe(_ => authenticationDataChanged());
		}

		/// <summary>
		/// Individual user changes are gathered into a list until ServerEntitiesUpdateFinished
		/// fires, and empty lists are dropped. For example, three user changes followed by a finish
		/// produce one list of three. A finish with no user changes since the last one produces an
		/// empty list, which the Where filter removes, so the plugin is not called.
		/// </summary>
		void INotificationService.SubscribeUsersChanged(Action<IEnumerable<IUser>> usersChanged)
		{
			// This Projector is created once per subscription and reused for every batch and every
			// enumeration of the projected users, unlike the per-event Projectors elsewhere.
			var projector = new Projector();
			// Select is lazy, so users are projected only when the plugin enumerates the sequence,
			// and again on each further enumeration.
			// The users changed in one batch of server entity changes are handed on together, once
			// the batch has finished.
			CashServerData.ServerEntityChanged<CashServerData.IUser>.Observable.Select(e => e.Entity)
				.Buffer(CashServerData.ServerEntitiesUpdateFinished.Observable).Where(users => users.Count > 0)
				.Subscribe((users) => usersChanged(users.Select(user => projector.CreateFrom(user))));
		}

		/// <summary>
		/// Cafe sessions come from FrontEntities and are passed on with their event type, like the
		/// other EntityChangedEventArgs streams.
		/// </summary>
		void INotificationService.SubscribeCafeSessionsChanged(Action<EntityChangedEventArgs<ICafeSession>> cafeSessionsChanged)
		{
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.ICafeSession>().Subscribe(e => cafeSessionsChanged(new EntityChangedEventArgs<ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())));
		}

		void INotificationService.SubscribeStopListIncomeStickerInfoCalculated(Action stopListIncomeStickerInfoCalculated)
		{
			// The internal argument is dropped, and the plugin is only told that the calculation
			// happened.
			// The stop list's balances are calculated anew on each of its changes.
			ServiceFactory.Instance.StopList.StopListChanged.Subscribe(a => stopListIncomeStickerInfoCalculated());
		}

		/// <summary>
		/// DeliverySettingsChangedInternal is a member of this partial class. Each settings value
		/// it emits is projected on its own, with no event type attached.
		/// </summary>
		void INotificationService.SubscribeDeliverySettingsChanged(Action<IDeliverySettings> deliverySettingsChanged)
		{
			DeliverySettingsChangedInternal.Subscribe(e => deliverySettingsChanged(new Projector().CreateFrom(e)));
		}

		/// <summary>
		/// Only the fact of a quick-labels change reaches the plugin. The changed entity and its
		/// event type are both ignored.
		/// </summary>
		void INotificationService.SubscribeQuickLabelsChanged(Action quickLabelsChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IQuickLabels>().Subscribe(a => quickLabelsChanged());
		}

		/// <summary>
		/// Only the projected group is passed on and the event type is discarded, so the plugin
		/// cannot tell an added group from an updated or removed one.
		/// </summary>
		void INotificationService.SubscribeTerminalGroupsChanged(Action<ITerminalsGroup> terminalGroupsChanged)
		{
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IGroup>().Subscribe(e => terminalGroupsChanged(new Projector().CreateFrom(e.Entity)));
		}

		/// <summary>
		/// As with terminal groups, the event type is dropped. Every change to the front's
		/// corporated properties reaches the plugin as a projected IRestaurant.
		/// </summary>
		void INotificationService.SubscribeRestaurantChanged(Action<IRestaurant> restaurantChanged)
		{
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.IFrontCorporatedProperties>().Subscribe(e => restaurantChanged(new Projector().CreateFrom(e.Entity)));
		}

		/// <summary>
		/// The subscription spans two entity types at once, product groups and products, and the
		/// callback ignores the batch it is given.
		/// </summary>
		void INotificationService.SubscribeMenuSchemaChanged(Action menuSchemaChanged)
		{
			// The payload is discarded, and only the fact of a schema change reaches the plugin. The
			// menu (GetHierarchicalMenu) is built from the product groups and products, so a finished
			// batch of their changes tells of a schema change.
			CashServerData.BatchServerEntityChanged.GetObservable<CashServerData.IProductGroup, CashServerData.IProduct>().Subscribe(x => menuSchemaChanged());
		}

        #endregion
    }
}
