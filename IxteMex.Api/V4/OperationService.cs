/*
 * Maps plugin-facing V4 API objects back to the cash server's own entities by looking each one up
 * by its Id. Each entity kind has a pair of methods. The Get form throws EntityNotFoundException
 * when the lookup yields null, and the TryGet form hands that null back to the caller. Both forms
 * throw ArgumentNullException for a null argument, so a null result always means the entity is
 * missing, never the argument. Lookups go through ServiceFactory.Instance: FrontEntities for
 * restaurants, orders, delivery orders, kitchen orders, product stock lists and reserves, and
 * ServerEntities for every other kind.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.Licensing;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

namespace IxteMex.Api.V4
{
	using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// Because this field is readonly, it can be assigned only in a constructor or field
		/// initializer, so its value is fixed for the lifetime of the service instance. The same
		/// holds for the next three fields.
		/// </summary>
		private readonly string pluginName;
		private readonly LicensableOperations allowedOperations;
		private readonly IxteMex.Api.ExtensionPoints extensionPoint;
		private readonly ILockedObjectsToken lockedObjectsToken;
		/// <summary>
		/// Unlike the fields above, this one is not readonly, so it can change after construction.
		/// It starts as false by default.
		/// </summary>
		private bool disposed;

		// Allow this object to live forever
		public override object InitializeLifetimeService()
		{
			// In .NET remoting, returning null from this MarshalByRefObject override gives the
			// object a lease that never expires. A proxy held by a plugin therefore stays
			// connected however long it sits idle.
			return null;
		}

		#region Service to CashServer Service Entity Conversion

		/// <summary>
		/// Only user.Id is read from the argument; the rest of the plugin-side object plays no
		/// part. The result is whatever ServerEntities holds as an IUser under that Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IUser GetUserSource(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			// The type argument chooses which kind of entity is sought under the Id. Every Get
			// method in this region treats a null from TryGet as not found.
			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
			// Example: if a user's Id has no IUser entry, TryGet gives null. The exception then
			// carries that Id and typeof(IUser), which is the plugin-side interface named in the
			// signature, so the caller sees its own type in the error.
			if (ent == null)
				throw new EntityNotFoundException(user.Id, typeof(IUser));

			return ent;
		}

		/// <summary>
		/// Same lookup as GetUserSource but without the not-found check. A missing user yields null
		/// while a null argument still throws, so callers must test the result before using it.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
		}

		/// <summary>
		/// Maps a plugin table to the internal ITable stored in ServerEntities. It uses the same
		/// check, look up, then throw order as GetUserSource.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITable GetTableSource(ITable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
			if (ent == null)
				throw new EntityNotFoundException(table.Id, typeof(ITable));

			return ent;
		}

		/// <summary>
		/// Returns null rather than throwing when no internal table exists for table.Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource(ITable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
		}

		/// <summary>
		/// A plugin restaurant section resolves to the internal IRestaurantSection of the same Id
		/// in ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource(IRestaurantSection restaurantSection)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
			if (ent == null)
				throw new EntityNotFoundException(restaurantSection.Id, typeof(IRestaurantSection));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource(IRestaurantSection restaurantSection)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
		}

		/// <summary>
		/// The plugin type is ISectionSchema, but the internal entity it maps to is
		/// IRestaurantSectionSchema. The thrown exception still names the plugin type
		/// ISectionSchema.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRestaurantSectionSchema GetSectionSchemaSource(ISectionSchema sectionSchema)
		{
			if (sectionSchema == null)
				throw new ArgumentNullException("sectionSchema");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSectionSchema>(sectionSchema.Id);
			if (ent == null)
				throw new EntityNotFoundException(sectionSchema.Id, typeof(ISectionSchema));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IRestaurantSectionSchema TryGetSectionSchemaSource(ISectionSchema sectionSchema)
		{
			if (sectionSchema == null)
				throw new ArgumentNullException("sectionSchema");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSectionSchema>(sectionSchema.Id);
		}

		/// <summary>
		/// A terminals group maps to the general internal IGroup type, looked up only by the
		/// group's Id. The error reports ITerminalsGroup, not IGroup.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
		{
			if (terminalsGroup == null)
				throw new ArgumentNullException("terminalsGroup");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
			if (ent == null)
				throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));

			return ent;
		}

		/// <summary>
		/// Returns null when no IGroup is stored under terminalsGroup.Id. A null argument still
		/// raises ArgumentNullException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
		{
			if (terminalsGroup == null)
				throw new ArgumentNullException("terminalsGroup");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
		}

		/// <summary>
		/// Restaurants are read from FrontEntities rather than ServerEntities, and the matching
		/// internal type is IFrontCorporatedProperties. Neither of these follows from the
		/// plugin-side name.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IFrontCorporatedProperties GetRestaurantSource(IRestaurant restaurant)
		{
			if (restaurant == null)
				throw new ArgumentNullException("restaurant");

			// This lookup uses the front store, like the order, delivery, kitchen, stock and
			// reserve lookups further down.
			var ent = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>(restaurant.Id);
			if (ent == null)
				throw new EntityNotFoundException(restaurant.Id, typeof(IRestaurant));

			return ent;
		}

		/// <summary>
		/// Uses the same FrontEntities lookup as GetRestaurantSource, but returns null instead of
		/// throwing when nothing is stored for restaurant.Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IFrontCorporatedProperties TryGetRestaurantSource(IRestaurant restaurant)
		{
			if (restaurant == null)
				throw new ArgumentNullException("restaurant");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>(restaurant.Id);
		}

		/// <summary>
		/// A conception resolves from ServerEntities to the internal IConception of the same Id. It
		/// throws when none is found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IConception conception)
		{
			if (conception == null)
				throw new ArgumentNullException("conception");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
			if (ent == null)
				throw new EntityNotFoundException(conception.Id, typeof(IConception));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource(IConception conception)
		{
			if (conception == null)
				throw new ArgumentNullException("conception");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
		}

		/// <summary>
		/// A plugin point of sale maps to the internal IPointOfSale under its Id in ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale)
		{
			if (pointOfSale == null)
				throw new ArgumentNullException("pointOfSale");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
			if (ent == null)
				throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource(IPointOfSale pointOfSale)
		{
			if (pointOfSale == null)
				throw new ArgumentNullException("pointOfSale");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
		}

		/// <summary>
		/// An order type is resolved from ServerEntities, unlike orders themselves, which come from
		/// FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(IOrderType orderType)
		{
			if (orderType == null)
				throw new ArgumentNullException("orderType");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
			if (ent == null)
				throw new EntityNotFoundException(orderType.Id, typeof(IOrderType));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(IOrderType orderType)
		{
			if (orderType == null)
				throw new ArgumentNullException("orderType");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
		}

		/// <summary>
		/// The plugin-side product types are written with their full namespace. The internal types
		/// of the same short names are in Brarovo.CashServer.Services.Data, so a short name here would be
		/// ambiguous or bind to the wrong one.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct product)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
			if (ent == null)
				throw new EntityNotFoundException(product.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct));

			return ent;
		}

		/// <summary>
		/// Takes the same fully qualified plugin product type as GetProductSource. It returns null
		/// when ServerEntities has no IProduct under product.Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct product)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
		}

		/// <summary>
		/// Returns the internal IProductGroup for the plugin group's Id, and throws
		/// EntityNotFoundException naming the plugin type when none exists.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup productGroup)
		{
			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
			if (ent == null)
				throw new EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup productGroup)
		{
			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
		}

		/// <summary>
		/// A product category maps to the internal IProductCategory. As with the other assortment
		/// types, the plugin parameter type is written out with its alias.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory productCategory)
		{
			if (productCategory == null)
				throw new ArgumentNullException("productCategory");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
			if (ent == null)
				throw new EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory productCategory)
		{
			if (productCategory == null)
				throw new ArgumentNullException("productCategory");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
		}

		/// <summary>
		/// Removal types belong to the plugin's Orders namespace, yet are resolved from
		/// ServerEntities, not FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType removalType)
		{
			if (removalType == null)
				throw new ArgumentNullException("removalType");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
			if (ent == null)
				throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType removalType)
		{
			if (removalType == null)
				throw new ArgumentNullException("removalType");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
		}

		/// <summary>
		/// Every plugin order resolves to the internal IBaseOrderEntity found in FrontEntities, so
		/// the result is typed as the base order entity, whatever kind of order the Id belongs to.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			var ent = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
			if (ent == null)
				throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder));

			return ent;
		}

		/// <summary>
		/// Returns null for an order Id that FrontEntities does not hold as an IBaseOrderEntity. It
		/// still throws for a null argument.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
		}

		/// <summary>
		/// Delivery orders have their own lookup, typed IDeliveryOrderEntity and separate from
		/// GetOrderSource, though both use FrontEntities. The error names IDeliveryOrder.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder deliveryOrder)
		{
			if (deliveryOrder == null)
				throw new ArgumentNullException("deliveryOrder");

			var ent = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);
			if (ent == null)
				throw new EntityNotFoundException(deliveryOrder.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder deliveryOrder)
		{
			if (deliveryOrder == null)
				throw new ArgumentNullException("deliveryOrder");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);
		}

		/// <summary>
		/// The plugin price category maps to an internal type with a different name,
		/// IClientPriceCategory, taken from ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory priceCategory)
		{
			if (priceCategory == null)
				throw new ArgumentNullException("priceCategory");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
			if (ent == null)
				throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory priceCategory)
		{
			if (priceCategory == null)
				throw new ArgumentNullException("priceCategory");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
		}

		/// <summary>
		/// Discount types resolve to the internal base type IBaseDiscountType, so the caller
		/// receives the base interface rather than a more specific discount type.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType discountType)
		{
			if (discountType == null)
				throw new ArgumentNullException("discountType");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
			if (ent == null)
				throw new EntityNotFoundException(discountType.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType discountType)
		{
			if (discountType == null)
				throw new ArgumentNullException("discountType");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
		}

		/// <summary>
		/// A discount card resolves to the internal IDiscountCard of the same Id in ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard discountCard)
		{
			if (discountCard == null)
				throw new ArgumentNullException("discountCard");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
			if (ent == null)
				throw new EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard discountCard)
		{
			if (discountCard == null)
				throw new ArgumentNullException("discountCard");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
		}

		/// <summary>
		/// Kitchen orders come from FrontEntities, and the internal and plugin interfaces share the
		/// short name IKitchenOrder. Both are therefore written in full to keep them apart.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			if (kitchenOrder == null)
				throw new ArgumentNullException("kitchenOrder");

			var ent = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
			if (ent == null)
				throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			if (kitchenOrder == null)
				throw new ArgumentNullException("kitchenOrder");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
		}

		/// <summary>
		/// A plugin product stocks list maps to IProductStocksContainer in FrontEntities. That
		/// container type is reached through a using directive instead of being written out in
		/// full.
		/// </summary>
		internal IProductStocksContainer GetProductStocksListSource(IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList productStocksList)
		{
			if (productStocksList == null)
				throw new ArgumentNullException("productStocksList");

			var ent = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
			// Because the internal and plugin names differ, the exception reports the plugin type
			// IProductStocksList, which is the one the caller passed in.
			if (ent == null)
				throw new EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList));

			return ent;
		}

		internal IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList productStocksList)
		{
			if (productStocksList == null)
				throw new ArgumentNullException("productStocksList");

			return ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
		}

		/// <summary>
		/// Delivery cancel causes come from the plugin's Brd namespace and are resolved from
		/// ServerEntities, even though delivery orders come from FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			if (deliveryCancelCause == null)
				throw new ArgumentNullException("deliveryCancelCause");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
			if (ent == null)
				throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			if (deliveryCancelCause == null)
				throw new ArgumentNullException("deliveryCancelCause");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
		}

		/// <summary>
		/// A plugin reserve maps to the internal IReserveEntity held in FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException("reserve");

			var ent = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
			if (ent == null)
				throw new EntityNotFoundException(reserve.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve));

			return ent;
		}

		internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException("reserve");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
		}

		/// <summary>
		/// A region resolves from ServerEntities to the internal IRegion with the same Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion region)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			var ent = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
			if (ent == null)
				throw new EntityNotFoundException(region.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion));

			return ent;
		}

		/// <summary>
		/// Like every TryGet method here, it returns null only when the region is not found. A null
		/// argument throws ArgumentNullException before any lookup is made.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion region)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
		}
		#endregion
	}
}
