/*
 * Looks up catalog, order, delivery and customer entities by Guid for a plugin and hands back V8
 * API views of them. Each Try method reads a service-side entity from one of three stores on the
 * ServiceFactory.Instance singleton (ServerEntities, FrontEntities or CommonEntities). It converts
 * the entity with a new Projector and returns the result, with optional trace lines around the
 * call. Each Get method calls its Try counterpart and turns a null result into an
 * EntityNotFoundException. The extern alias, together with the using aliases below, lets the API
 * interfaces and the same-named service interfaces appear side by side; each alias picks which one
 * a short name means.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Data;
using ICookingPlaceType = IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType;
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IDiscountCard = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard;
using IDiscountType = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType;
using IDeliveryOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IKitchenOrder = IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder;
using IPriceCategory = IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory;
using IProductTag = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag;
using IProductTagGroup = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup;
using IRegion = IxteMexApiV8::IxteMex.Api.Data.Brd.IRegion;
using IStreet = IxteMexApiV8::IxteMex.Api.Data.Brd.IStreet;
using IDeliveryCancelCause = IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using ICity = IxteMexApiV8::IxteMex.Api.Data.Brd.ICity;
using IClient = IxteMexApiV8::IxteMex.Api.Data.Brd.IClient;
using IMarketingSource = IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource;
using ISurveyItem = IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem;
using IProductStocksList = IxteMexApiV8::IxteMex.Api.Data.ProductStocks.IProductStocksList;
using IReserve = IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve;
using IRemovalType = IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType;
using ICompoundItemTemplate = IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// The level check runs once per call, so when tracing is off no Guid is created and
		/// neither message is formatted. The method returns whatever CreateFrom gives for the
		/// fetched entity and never throws for an unknown id itself. GetProductTagById builds on
		/// it, and every other Try method in this class repeats the same four steps with a
		/// different store and entity type.
		/// </summary>
		public IProductTag TryGetProductTagById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The random signature ends both the Start and End lines, so the two lines of one call
			// can be matched even when calls from several plugins interleave in the log. When
			// tracing is off the empty string is never written.
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetProductTagById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The service-side type must be fully qualified here, because the short name
			// IProductTag is aliased to the API interface that this method returns.
			IProductTag entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(id));
			// String.Format writes a null argument as an empty string, so a lookup that found
			// nothing logs an End line with a blank result rather than failing.
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetProductTagById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		/// <summary>
		/// The strict form of TryGetProductTagById. It does not look anything up itself, so the
		/// trace lines come from the Try call and the same store rules apply.
		/// </summary>
		public IProductTag GetProductTagById(Guid id)
		{
			IProductTag productTag = TryGetProductTagById(id);
			// Only a null view counts as not found. For example, an unknown id makes the Try
			// method log Start and a blank End, return null, and then this line throws with that
			// id and typeof(IProductTag).
			if (productTag == null)
				throw new EntityNotFoundException(id, typeof(IProductTag));

			return productTag;
		}

		public IProductTagGroup TryGetProductTagGroupById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetProductTagGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Tag groups come from ServerEntities, like tags, under the fully qualified service
			// interface of the same name.
			IProductTagGroup entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetProductTagGroupById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		/// <summary>
		/// Follows the same Try-then-throw pattern as GetProductTagById. The exception names the
		/// API interface IProductTagGroup, not the service type.
		/// </summary>
		public IProductTagGroup GetProductTagGroupById(Guid id)
		{
			IProductTagGroup productTagGroup = TryGetProductTagGroupById(id);
			if (productTagGroup == null)
				throw new EntityNotFoundException(id, typeof(IProductTagGroup));

			return productTagGroup;
		}

		public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetCompoundItemTemplateById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The stored entity type and the returned type differ here. IModifierSchema is aliased
			// to the service-side interface, and the projector turns it into the API
			// ICompoundItemTemplate.
			ICompoundItemTemplate entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetCompoundItemTemplateById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
		{
			ICompoundItemTemplate compoundItemTemplate = TryGetCompoundItemTemplateById(id);
			// The exception carries typeof(ICompoundItemTemplate), the type the caller asked for,
			// even though the store was queried for IModifierSchema.
			if (compoundItemTemplate == null)
				throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));

			return compoundItemTemplate;
		}

		public IRemovalType TryGetRemovalTypeById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetRemovalTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The removal type is read from ServerEntities under its fully qualified service
			// interface, since the short name is aliased to the API type.
			IRemovalType entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetRemovalTypeById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IRemovalType GetRemovalTypeById(Guid id)
		{
			IRemovalType removalType = TryGetRemovalTypeById(id);
			if (removalType == null)
				throw new EntityNotFoundException(id, typeof(IRemovalType));

			return removalType;
		}

		public IOrder TryGetOrderById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Orders come from FrontEntities rather than ServerEntities. The store is asked for
			// IBaseOrderEntity, not a specific order entity type, and the projector maps that
			// result to the API IOrder.
			IOrder entityView = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetOrderById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IOrder GetOrderById(Guid id)
		{
			IOrder order = TryGetOrderById(id);
			// A null from TryGetOrderById, whether from the store or from projection, surfaces as
			// EntityNotFoundException tagged with the API IOrder type.
			if (order == null)
				throw new EntityNotFoundException(id, typeof(IOrder));

			return order;
		}

		public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetDeliveryOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Delivery orders are also read from FrontEntities, but under IDeliveryOrderEntity,
			// and projected to the API IDeliveryOrder.
			IDeliveryOrder entityView = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetDeliveryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IDeliveryOrder GetDeliveryOrderById(Guid id)
		{
			IDeliveryOrder deliveryOrder = TryGetDeliveryOrderById(id);
			// Same contract as GetOrderById, but the exception names IDeliveryOrder.
			if (deliveryOrder == null)
				throw new EntityNotFoundException(id, typeof(IDeliveryOrder));

			return deliveryOrder;
		}

		public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetCookingPlaceTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Cooking place types live in ServerEntities. The fully qualified name distinguishes
			// the service interface from the aliased API ICookingPlaceType.
			ICookingPlaceType entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetCookingPlaceTypeById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public ICookingPlaceType GetCookingPlaceTypeById(Guid id)
		{
			ICookingPlaceType cookingPlaceType = TryGetCookingPlaceTypeById(id);
			if (cookingPlaceType == null)
				throw new EntityNotFoundException(id, typeof(ICookingPlaceType));

			return cookingPlaceType;
		}

		public IPriceCategory TryGetPriceCategoryById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetPriceCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The store is queried for IClientPriceCategory, and the projector maps it to the API
			// IPriceCategory. The names differ, so searching for one will not find the other.
			IPriceCategory entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetPriceCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IPriceCategory GetPriceCategoryById(Guid id)
		{
			IPriceCategory priceCategory = TryGetPriceCategoryById(id);
			// The not-found exception reports IPriceCategory, the requested API type, rather than
			// IClientPriceCategory.
			if (priceCategory == null)
				throw new EntityNotFoundException(id, typeof(IPriceCategory));

			return priceCategory;
		}

		public IDiscountType TryGetDiscountTypeById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetDiscountTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Discount types are fetched as IBaseDiscountType from ServerEntities and projected to
			// the API IDiscountType.
			IDiscountType entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetDiscountTypeById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IDiscountType GetDiscountTypeById(Guid id)
		{
			IDiscountType discountType = TryGetDiscountTypeById(id);
			if (discountType == null)
				throw new EntityNotFoundException(id, typeof(IDiscountType));

			return discountType;
		}

		public IDiscountCard TryGetDiscountCardById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetDiscountCardById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Discount cards come from ServerEntities under the service interface of the same
			// short name, which is why it is written out in full.
			IDiscountCard entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetDiscountCardById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IDiscountCard GetDiscountCardById(Guid id)
		{
			IDiscountCard discountCard = TryGetDiscountCardById(id);
			if (discountCard == null)
				throw new EntityNotFoundException(id, typeof(IDiscountCard));

			return discountCard;
		}

		public IKitchenOrder TryGetKitchenOrderById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetKitchenOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Kitchen orders are read from FrontEntities. The service interface is fully qualified
			// because the IKitchenOrder alias points at the API kitchen type.
			IKitchenOrder entityView = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetKitchenOrderById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IKitchenOrder GetKitchenOrderById(Guid id)
		{
			IKitchenOrder kitchenOrder = TryGetKitchenOrderById(id);
			// Same Try-then-throw contract as the other Get methods, tagged with the API
			// IKitchenOrder type.
			if (kitchenOrder == null)
				throw new EntityNotFoundException(id, typeof(IKitchenOrder));

			return kitchenOrder;
		}

		public IProductStocksList TryGetProductStocksListById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetProductStocksListById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// A stocks list is stored as an IProductStocksContainer in FrontEntities and exposed
			// through the API IProductStocksList view.
			IProductStocksList entityView = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetProductStocksListById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IProductStocksList GetProductStocksListById(Guid id)
		{
			IProductStocksList productStocksList = TryGetProductStocksListById(id);
			// The exception reports IProductStocksList even though the store holds
			// IProductStocksContainer.
			if (productStocksList == null)
				throw new EntityNotFoundException(id, typeof(IProductStocksList));

			return productStocksList;
		}

		public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetDeliveryCancelCauseById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Delivery cancel causes come from ServerEntities under their fully qualified service
			// interface.
			IDeliveryCancelCause entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetDeliveryCancelCauseById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
		{
			IDeliveryCancelCause deliveryCancelCause = TryGetDeliveryCancelCauseById(id);
			if (deliveryCancelCause == null)
				throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));

			return deliveryCancelCause;
		}

		public IReserve TryGetReserveById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetReserveById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Reserves are read from FrontEntities as IReserveEntity and projected to the API
			// IReserve.
			IReserve entityView = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetReserveById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IReserve GetReserveById(Guid id)
		{
			IReserve reserve = TryGetReserveById(id);
			// A reserve that is not found in FrontEntities or that projects to null is reported
			// with typeof(IReserve).
			if (reserve == null)
				throw new EntityNotFoundException(id, typeof(IReserve));

			return reserve;
		}

		public IRegion TryGetRegionById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetRegionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Regions come from ServerEntities, like cities, under the service interface sharing
			// the aliased short name.
			IRegion entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetRegionById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IRegion GetRegionById(Guid id)
		{
			IRegion region = TryGetRegionById(id);
			if (region == null)
				throw new EntityNotFoundException(id, typeof(IRegion));

			return region;
		}

		public ICity TryGetCityById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetCityById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Cities come from ServerEntities, while streets and clients below use CommonEntities,
			// so code that changes how entities are stored must keep each type in its store.
			ICity entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetCityById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public ICity GetCityById(Guid id)
		{
			ICity city = TryGetCityById(id);
			if (city == null)
				throw new EntityNotFoundException(id, typeof(ICity));

			return city;
		}

		public IStreet TryGetStreetById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetStreetById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Streets are the first type here read from CommonEntities, as IStreetEntity, before
			// being projected to the API IStreet.
			IStreet entityView = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetStreetById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IStreet GetStreetById(Guid id)
		{
			IStreet street = TryGetStreetById(id);
			// Follows the same null-to-exception rule as every Get method here, naming the API
			// IStreet type.
			if (street == null)
				throw new EntityNotFoundException(id, typeof(IStreet));

			return street;
		}

		public IClient TryGetClientById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetClientById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The ICustomerEntity alias resolves to the service-side customer interface. It is
			// read from CommonEntities and projected to the API IClient, so clients and customers
			// are the same records under different names.
			IClient entityView = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetClientById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IClient GetClientById(Guid id)
		{
			IClient client = TryGetClientById(id);
			// The exception names IClient, the API type, rather than the customer entity type that
			// was queried.
			if (client == null)
				throw new EntityNotFoundException(id, typeof(IClient));

			return client;
		}

		public IMarketingSource TryGetMarketingSourceById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetMarketingSourceById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// Marketing sources come from ServerEntities under the fully qualified service
			// interface.
			IMarketingSource entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetMarketingSourceById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			return entityView;
		}

		public IMarketingSource GetMarketingSourceById(Guid id)
		{
			IMarketingSource marketingSource = TryGetMarketingSourceById(id);
			if (marketingSource == null)
				throw new EntityNotFoundException(id, typeof(IMarketingSource));

			return marketingSource;
		}

		public ISurveyItem TryGetSurveyItemById(Guid id)
		{
			bool isLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String signature = isLogTrace ? Guid.NewGuid().ToString() : String.Empty;
			if (isLogTrace)
				Log.Trace(String.Format("Start method TryGetSurveyItemById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, signature));
			// The service-side survey item interface sits in a Survey sub-namespace that the
			// usings do not import, so it is written with its full path. The result is projected
			// to the aliased API ISurveyItem.
			ISurveyItem entityView = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id));
			if (isLogTrace)
				Log.Trace(String.Format("End method TryGetSurveyItemById from plugin “{0}” with {1} ({2})", plugin.Name, entityView, signature));
			// As with the other Try methods, a missing item yields null here instead of an
			// exception.
			return entityView;
		}
	}
}
