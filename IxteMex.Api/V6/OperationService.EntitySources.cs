/*
 * Maps objects of the V6 API contract to the server-side source entities behind them by looking up
 * the object's Id in one of two entity stores. Catalog and setup kinds such as users, tables,
 * sections, products, discounts and order types are read from Services.ServerEntities. Restaurant
 * properties, orders, delivery orders, kitchen orders and product stock lists are read from
 * Services.FrontEntities. Each kind has a Get method, which throws EntityNotFoundException when
 * the store returns null, and a TryGet method, which passes that null back. Both methods of a pair
 * reject a null argument with ArgumentNullException before any lookup. The file also holds the
 * service's instance state and keeps the remoting object from expiring.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
	using System;

	using Brarovo.CashServer.Services.Data.LockInfo;
	using IxteMex.Api.Ipc;

	using IxteMexApiV6::IxteMex.Api.Data.Assortment;
	using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
	using IxteMexApiV6::IxteMex.Api.Data.Orders;
	using IxteMexApiV6::IxteMex.Api.Data.Organization;
	using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
	using IxteMexApiV6::IxteMex.Api.Data.Security;
	using IxteMex.Api.Exceptions;
	using IxteMexApiV6::IxteMex.Api.Exceptions;

	using SourceData = Brarovo.CashServer.Services.Data;

	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
		{
			/// <summary>
			/// Readonly, so it can only be assigned in a constructor or initializer of this partial
			/// class.
			/// </summary>
			private readonly IPluginHost plugin;

			/// <summary>
			/// Readonly like plugin, so it keeps the same reference for the lifetime of the service
			/// instance.
			/// </summary>
			private readonly ExtensionPoints extensionPoint;

			/// <summary>
			/// Not readonly, so it can be replaced after construction.
			/// </summary>
			private ILockedObjectsToken lockedObjectsToken;

			/// <summary>
			/// Plain instance flag with no volatile or locking in this file, unlike
			/// continuousLocks.
			/// </summary>
			private bool disposed;

			/// <summary>
			/// Volatile, so a reference written to this field by one thread is seen by reads on
			/// other threads rather than a stale cached value.
			/// </summary>
			private volatile System.Reactive.Disposables.CompositeDisposable continuousLocks;

			/// <summary>
			/// For a MarshalByRefObject, returning null gives the object an infinite lifetime
			/// lease. Remote proxies to this service therefore are not disconnected when they sit
			/// idle.
			/// </summary>
			public override object InitializeLifetimeService()
			{
				return null;
			}

			#region Auxiliary

			/// <summary>
			/// Resolves an API user to its server user entity by Id and throws if it is missing.
			/// Use TryGetUserSource when a missing user is a normal case.
			/// </summary>
			internal SourceData.IUser GetUserSource(IUser user)
			{
				if (user == null)
				{
					// The parameter name is a string literal, so it must be updated by hand if the
					// parameter is renamed.
					throw new ArgumentNullException("user");
				}

				// TryGet signals "not found" by returning null, which is what the check below
				// relies on.
				var userSource = Services.ServerEntities.TryGet<SourceData.IUser>(user.Id);
				if (userSource == null)
				{
					// EntityNotFoundException here resolves to the V6 type through the using
					// alias, which takes precedence over the two imported Exceptions namespaces.
					// It reports the API interface type IUser, not the source type.
					throw new EntityNotFoundException(user.Id, typeof(IUser));
				}

				return userSource;
			}

			/// <summary>
			/// Same lookup as GetUserSource, but an unknown Id yields null instead of an exception.
			/// A null argument still throws.
			/// </summary>
			internal SourceData.IUser TryGetUserSource(IUser user)
			{
				if (user == null)
				{
					throw new ArgumentNullException("user");
				}

				var userSource = Services.ServerEntities.TryGet<SourceData.IUser>(user.Id);

				return userSource;
			}

			/// <summary>
			/// Resolves a table in ServerEntities. For a table whose Id is not stored, this throws
			/// EntityNotFoundException(table.Id, typeof(ITable)), while TryGetTableSource returns
			/// null.
			/// </summary>
			internal SourceData.ITable GetTableSource(ITable table)
			{
				if (table == null)
				{
					throw new ArgumentNullException("table");
				}

				var tableSource = Services.ServerEntities.TryGet<SourceData.ITable>(table.Id);
				if (tableSource == null)
				{
					throw new EntityNotFoundException(table.Id, typeof(ITable));
				}

				return tableSource;
			}

			/// <summary>
			/// Null-returning variant of GetTableSource. Callers must check the result before use.
			/// </summary>
			internal SourceData.ITable TryGetTableSource(ITable table)
			{
				if (table == null)
				{
					throw new ArgumentNullException("table");
				}

				var tableSource = Services.ServerEntities.TryGet<SourceData.ITable>(table.Id);

				return tableSource;
			}

			/// <summary>
			/// Looks up a restaurant section in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IRestaurantSection GetRestaurantSectionSource(IRestaurantSection restaurantSection)
			{
				if (restaurantSection == null)
				{
					throw new ArgumentNullException("restaurantSection");
				}

				var restaurantSectionSource = Services.ServerEntities.TryGet<SourceData.IRestaurantSection>(restaurantSection.Id);
				if (restaurantSectionSource == null)
				{
					throw new EntityNotFoundException(restaurantSection.Id, typeof(IRestaurantSection));
				}

				return restaurantSectionSource;
			}

			/// <summary>
			/// Returns null for an unknown section Id and throws only on a null argument.
			/// </summary>
			internal SourceData.IRestaurantSection TryGetRestaurantSectionSource(IRestaurantSection restaurantSection)
			{
				if (restaurantSection == null)
				{
					throw new ArgumentNullException("restaurantSection");
				}

				var restaurantSectionSource = Services.ServerEntities.TryGet<SourceData.IRestaurantSection>(restaurantSection.Id);

				return restaurantSectionSource;
			}

			/// <summary>
			/// The API calls this a section schema, but the source type is
			/// IRestaurantSectionSchema. The exception still names ISectionSchema.
			/// </summary>
			internal SourceData.IRestaurantSectionSchema GetSectionSchemaSource(ISectionSchema sectionSchema)
			{
				if (sectionSchema == null)
				{
					throw new ArgumentNullException("sectionSchema");
				}

				var sectionSchemaSource = Services.ServerEntities.TryGet<SourceData.IRestaurantSectionSchema>(sectionSchema.Id);
				if (sectionSchemaSource == null)
				{
					throw new EntityNotFoundException(sectionSchema.Id, typeof(ISectionSchema));
				}

				return sectionSchemaSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetSectionSchemaSource.
			/// </summary>
			internal SourceData.IRestaurantSectionSchema TryGetSectionSchemaSource(ISectionSchema sectionSchema)
			{
				if (sectionSchema == null)
				{
					throw new ArgumentNullException("sectionSchema");
				}

				var sectionSchemaSource = Services.ServerEntities.TryGet<SourceData.IRestaurantSectionSchema>(sectionSchema.Id);

				return sectionSchemaSource;
			}

			/// <summary>
			/// Terminal groups are stored as the source type IGroup. Only the Id is used, so any
			/// object with a matching Id resolves.
			/// </summary>
			internal SourceData.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
			{
				if (terminalsGroup == null)
				{
					throw new ArgumentNullException("terminalsGroup");
				}

				var terminalsGroupSource = Services.ServerEntities.TryGet<SourceData.IGroup>(terminalsGroup.Id);
				if (terminalsGroupSource == null)
				{
					throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));
				}

				return terminalsGroupSource;
			}

			/// <summary>
			/// Returns null when no IGroup has the terminals group's Id.
			/// </summary>
			internal SourceData.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
			{
				if (terminalsGroup == null)
				{
					throw new ArgumentNullException("terminalsGroup");
				}

				var terminalsGroupSource = Services.ServerEntities.TryGet<SourceData.IGroup>(terminalsGroup.Id);

				return terminalsGroupSource;
			}

			/// <summary>
			/// Unlike most kinds here, restaurants are read from FrontEntities and map to
			/// IFrontCorporatedProperties rather than to a restaurant entity type.
			/// </summary>
			internal SourceData.IFrontCorporatedProperties GetRestaurantSource(IRestaurant restaurant)
			{
				if (restaurant == null)
				{
					throw new ArgumentNullException("restaurant");
				}

				var restaurantSource = Services.FrontEntities.TryGet<SourceData.IFrontCorporatedProperties>(restaurant.Id);
				if (restaurantSource == null)
				{
					throw new EntityNotFoundException(restaurant.Id, typeof(IRestaurant));
				}

				return restaurantSource;
			}

			/// <summary>
			/// FrontEntities lookup that yields null instead of throwing when the restaurant Id is
			/// absent.
			/// </summary>
			internal SourceData.IFrontCorporatedProperties TryGetRestaurantSource(IRestaurant restaurant)
			{
				if (restaurant == null)
				{
					throw new ArgumentNullException("restaurant");
				}

				var restaurantSource = Services.FrontEntities.TryGet<SourceData.IFrontCorporatedProperties>(restaurant.Id);

				return restaurantSource;
			}

			/// <summary>
			/// Resolves a conception in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IConception GetConceptionSource(IConception conception)
			{
				if (conception == null)
				{
					throw new ArgumentNullException("conception");
				}

				var conceptionSource = Services.ServerEntities.TryGet<SourceData.IConception>(conception.Id);
				if (conceptionSource == null)
				{
					throw new EntityNotFoundException(conception.Id, typeof(IConception));
				}

				return conceptionSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetConceptionSource.
			/// </summary>
			internal SourceData.IConception TryGetConceptionSource(IConception conception)
			{
				if (conception == null)
				{
					throw new ArgumentNullException("conception");
				}

				var conceptionSource = Services.ServerEntities.TryGet<SourceData.IConception>(conception.Id);

				return conceptionSource;
			}

			/// <summary>
			/// Resolves a point of sale in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale)
			{
				if (pointOfSale == null)
				{
					throw new ArgumentNullException("pointOfSale");
				}

				var pointOfSaleSource = Services.ServerEntities.TryGet<SourceData.IPointOfSale>(pointOfSale.Id);
				if (pointOfSaleSource == null)
				{
					throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));
				}

				return pointOfSaleSource;
			}

			/// <summary>
			/// Returns null for an unknown point-of-sale Id.
			/// </summary>
			internal SourceData.IPointOfSale TryGetPointOfSaleSource(IPointOfSale pointOfSale)
			{
				if (pointOfSale == null)
				{
					throw new ArgumentNullException("pointOfSale");
				}

				var pointOfSaleSource = Services.ServerEntities.TryGet<SourceData.IPointOfSale>(pointOfSale.Id);

				return pointOfSaleSource;
			}

			/// <summary>
			/// Resolves an order type from ServerEntities. Unlike orders themselves, order types
			/// are read from the server store.
			/// </summary>
			internal SourceData.IOrderType GetOrderTypeSource(IOrderType orderType)
			{
				if (orderType == null)
				{
					throw new ArgumentNullException("orderType");
				}

				var orderTypeSource = Services.ServerEntities.TryGet<SourceData.IOrderType>(orderType.Id);
				if (orderTypeSource == null)
				{
					throw new EntityNotFoundException(orderType.Id, typeof(IOrderType));
				}

				return orderTypeSource;
			}

			/// <summary>
			/// Null-returning variant of GetOrderTypeSource.
			/// </summary>
			internal SourceData.IOrderType TryGetOrderTypeSource(IOrderType orderType)
			{
				if (orderType == null)
				{
					throw new ArgumentNullException("orderType");
				}

				var orderTypeSource = Services.ServerEntities.TryGet<SourceData.IOrderType>(orderType.Id);

				return orderTypeSource;
			}

			/// <summary>
			/// Resolves a product in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IProduct GetProductSource(IProduct product)
			{
				if (product == null)
				{
					throw new ArgumentNullException("product");
				}

				var productSource = Services.ServerEntities.TryGet<SourceData.IProduct>(product.Id);
				if (productSource == null)
				{
					throw new EntityNotFoundException(product.Id, typeof(IProduct));
				}

				return productSource;
			}

			/// <summary>
			/// Returns null for an unknown product Id.
			/// </summary>
			internal SourceData.IProduct TryGetProductSource(IProduct product)
			{
				if (product == null)
				{
					throw new ArgumentNullException("product");
				}

				var productSource = Services.ServerEntities.TryGet<SourceData.IProduct>(product.Id);

				return productSource;
			}

			/// <summary>
			/// Resolves a product group in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IProductGroup GetProductGroupSource(IProductGroup productGroup)
			{
				if (productGroup == null)
				{
					throw new ArgumentNullException("productGroup");
				}

				var productGroupSource = Services.ServerEntities.TryGet<SourceData.IProductGroup>(productGroup.Id);
				if (productGroupSource == null)
				{
					throw new EntityNotFoundException(productGroup.Id, typeof(IProductGroup));
				}

				return productGroupSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetProductGroupSource.
			/// </summary>
			internal SourceData.IProductGroup TryGetProductGroupSource(IProductGroup productGroup)
			{
				if (productGroup == null)
				{
					throw new ArgumentNullException("productGroup");
				}

				var productGroupSource = Services.ServerEntities.TryGet<SourceData.IProductGroup>(productGroup.Id);

				return productGroupSource;
			}

			/// <summary>
			/// Resolves a product category in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IProductCategory GetProductCategorySource(IProductCategory productCategory)
			{
				if (productCategory == null)
				{
					throw new ArgumentNullException("productCategory");
				}

				var productCategorySource = Services.ServerEntities.TryGet<SourceData.IProductCategory>(productCategory.Id);
				if (productCategorySource == null)
				{
					throw new EntityNotFoundException(productCategory.Id, typeof(IProductCategory));
				}

				return productCategorySource;
			}

			/// <summary>
			/// Returns null for an unknown product category Id.
			/// </summary>
			internal SourceData.IProductCategory TryGetProductCategorySource(IProductCategory productCategory)
			{
				if (productCategory == null)
				{
					throw new ArgumentNullException("productCategory");
				}

				var productCategorySource = Services.ServerEntities.TryGet<SourceData.IProductCategory>(productCategory.Id);

				return productCategorySource;
			}

			/// <summary>
			/// Resolves a product scale in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IProductScale GetProductScaleSource(IProductScale productScale)
			{
				if (productScale == null)
				{
					throw new ArgumentNullException("productScale");
				}

				var productScaleSource = Services.ServerEntities.TryGet<SourceData.IProductScale>(productScale.Id);
				if (productScaleSource == null)
				{
					throw new EntityNotFoundException(productScale.Id, typeof(IProductScale));
				}

				return productScaleSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetProductScaleSource.
			/// </summary>
			internal SourceData.IProductScale TryGetProductScaleSource(IProductScale productScale)
			{
				if (productScale == null)
				{
					throw new ArgumentNullException("productScale");
				}

				var productScaleSource = Services.ServerEntities.TryGet<SourceData.IProductScale>(productScale.Id);

				return productScaleSource;
			}

			/// <summary>
			/// Resolves a product size in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IProductSize GetProductSizeSource(IProductSize productSize)
			{
				if (productSize == null)
				{
					throw new ArgumentNullException("productSize");
				}

				var productSizeSource = Services.ServerEntities.TryGet<SourceData.IProductSize>(productSize.Id);
				if (productSizeSource == null)
				{
					throw new EntityNotFoundException(productSize.Id, typeof(IProductSize));
				}

				return productSizeSource;
			}

			/// <summary>
			/// Returns null for an unknown product size Id.
			/// </summary>
			internal SourceData.IProductSize TryGetProductSizeSource(IProductSize productSize)
			{
				if (productSize == null)
				{
					throw new ArgumentNullException("productSize");
				}

				var productSizeSource = Services.ServerEntities.TryGet<SourceData.IProductSize>(productSize.Id);

				return productSizeSource;
			}

			/// <summary>
			/// Compound item templates are stored as IModifierSchema. The exception names
			/// ICompoundItemTemplate, so error messages use the API term.
			/// </summary>
			internal SourceData.IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
			{
				if (compoundItemTemplate == null)
				{
					throw new ArgumentNullException("compoundItemTemplate");
				}

				var compoundItemTemplateSource = Services.ServerEntities.TryGet<SourceData.IModifierSchema>(compoundItemTemplate.Id);
				if (compoundItemTemplateSource == null)
				{
					throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));
				}

				return compoundItemTemplateSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetCompoundItemTemplateSource.
			/// </summary>
			internal SourceData.IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
			{
				if (compoundItemTemplate == null)
				{
					throw new ArgumentNullException("compoundItemTemplate");
				}

				var compoundItemTemplateSource = Services.ServerEntities.TryGet<SourceData.IModifierSchema>(compoundItemTemplate.Id);

				return compoundItemTemplateSource;
			}

			/// <summary>
			/// Resolves a removal type in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IRemovalType GetRemovalTypeSource(IRemovalType removalType)
			{
				if (removalType == null)
				{
					throw new ArgumentNullException("removalType");
				}

				var removalTypeSource = Services.ServerEntities.TryGet<SourceData.IRemovalType>(removalType.Id);
				if (removalTypeSource == null)
				{
					throw new EntityNotFoundException(removalType.Id, typeof(IRemovalType));
				}

				return removalTypeSource;
			}

			/// <summary>
			/// Returns null for an unknown removal type Id.
			/// </summary>
			internal SourceData.IRemovalType TryGetRemovalTypeSource(IRemovalType removalType)
			{
				if (removalType == null)
				{
					throw new ArgumentNullException("removalType");
				}

				var removalTypeSource = Services.ServerEntities.TryGet<SourceData.IRemovalType>(removalType.Id);

				return removalTypeSource;
			}

			/// <summary>
			/// Orders are read from FrontEntities as the base type
			/// SourceData.Orders.IBaseOrderEntity, so the caller receives no more specific order
			/// type. Throws when the Id is absent.
			/// </summary>
			internal SourceData.Orders.IBaseOrderEntity GetOrderSource(IOrder order)
			{
				if (order == null)
				{
					throw new ArgumentNullException("order");
				}

				var orderSource = Services.FrontEntities.TryGet<SourceData.Orders.IBaseOrderEntity>(order.Id);
				if (orderSource == null)
				{
					throw new EntityNotFoundException(order.Id, typeof(IOrder));
				}

				return orderSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetOrderSource, also read from FrontEntities.
			/// </summary>
			internal SourceData.Orders.IBaseOrderEntity TryGetOrderSource(IOrder order)
			{
				if (order == null)
				{
					throw new ArgumentNullException("order");
				}

				var orderSource = Services.FrontEntities.TryGet<SourceData.Orders.IBaseOrderEntity>(order.Id);

				return orderSource;
			}

			/// <summary>
			/// Delivery orders are requested as IDeliveryOrderEntity, a narrower type than the
			/// IBaseOrderEntity that GetOrderSource asks for. The exception names IDeliveryOrder.
			/// </summary>
			internal SourceData.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
			{
				if (deliveryOrder == null)
				{
					throw new ArgumentNullException("deliveryOrder");
				}

				var deliveryOrderSource = Services.FrontEntities.TryGet<SourceData.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);
				if (deliveryOrderSource == null)
				{
					throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
				}

				return deliveryOrderSource;
			}

			/// <summary>
			/// Returns null when FrontEntities yields nothing for the delivery order Id.
			/// </summary>
			internal SourceData.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
			{
				if (deliveryOrder == null)
				{
					throw new ArgumentNullException("deliveryOrder");
				}

				var deliveryOrderSource = Services.FrontEntities.TryGet<SourceData.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

				return deliveryOrderSource;
			}

			/// <summary>
			/// Price categories map to IClientPriceCategory in ServerEntities. Throws when the Id
			/// is unknown.
			/// </summary>
			internal SourceData.IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory)
			{
				if (priceCategory == null)
				{
					throw new ArgumentNullException("priceCategory");
				}

				var priceCategorySource = Services.ServerEntities.TryGet<SourceData.IClientPriceCategory>(priceCategory.Id);
				if (priceCategorySource == null)
				{
					throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));
				}

				return priceCategorySource;
			}

			/// <summary>
			/// Null-returning counterpart of GetPriceCategorySource.
			/// </summary>
			internal SourceData.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
			{
				if (priceCategory == null)
				{
					throw new ArgumentNullException("priceCategory");
				}

				var priceCategorySource = Services.ServerEntities.TryGet<SourceData.IClientPriceCategory>(priceCategory.Id);

				return priceCategorySource;
			}

			/// <summary>
			/// Discount types are requested as the base type IBaseDiscountType, so the caller
			/// receives no more specific discount type.
			/// </summary>
			internal SourceData.IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
			{
				if (discountType == null)
				{
					throw new ArgumentNullException("discountType");
				}

				var discountTypeSource = Services.ServerEntities.TryGet<SourceData.IBaseDiscountType>(discountType.Id);
				if (discountTypeSource == null)
				{
					throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
				}

				return discountTypeSource;
			}

			/// <summary>
			/// Returns null for an unknown discount type Id.
			/// </summary>
			internal SourceData.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
			{
				if (discountType == null)
				{
					throw new ArgumentNullException("discountType");
				}

				var discountTypeSource = Services.ServerEntities.TryGet<SourceData.IBaseDiscountType>(discountType.Id);

				return discountTypeSource;
			}

			/// <summary>
			/// Resolves a discount card in ServerEntities and throws when the Id is unknown.
			/// </summary>
			internal SourceData.IDiscountCard GetDiscountCardSource(IDiscountCard discountCard)
			{
				if (discountCard == null)
				{
					throw new ArgumentNullException("discountCard");
				}

				var discountCardSource = Services.ServerEntities.TryGet<SourceData.IDiscountCard>(discountCard.Id);
				if (discountCardSource == null)
				{
					throw new EntityNotFoundException(discountCard.Id, typeof(IDiscountCard));
				}

				return discountCardSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetDiscountCardSource.
			/// </summary>
			internal SourceData.IDiscountCard TryGetDiscountCardSource(IDiscountCard discountCard)
			{
				if (discountCard == null)
				{
					throw new ArgumentNullException("discountCard");
				}

				var discountCardSource = Services.ServerEntities.TryGet<SourceData.IDiscountCard>(discountCard.Id);

				return discountCardSource;
			}

			/// <summary>
			/// Kitchen orders are read from FrontEntities, like orders and delivery orders, and
			/// throw when the Id is absent.
			/// </summary>
			internal SourceData.Kitchen.IKitchenOrder GetKitchenOrderSource(IKitchenOrder kitchenOrder)
			{
				if (kitchenOrder == null)
				{
					throw new ArgumentNullException("kitchenOrder");
				}

				var kitchenOrderSource = Services.FrontEntities.TryGet<SourceData.Kitchen.IKitchenOrder>(kitchenOrder.Id);
				if (kitchenOrderSource == null)
				{
					throw new EntityNotFoundException(kitchenOrder.Id, typeof(IKitchenOrder));
				}

				return kitchenOrderSource;
			}

			/// <summary>
			/// Returns null for an unknown kitchen order Id.
			/// </summary>
			internal SourceData.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IKitchenOrder kitchenOrder)
			{
				if (kitchenOrder == null)
				{
					throw new ArgumentNullException("kitchenOrder");
				}

				var kitchenOrderSource = Services.FrontEntities.TryGet<SourceData.Kitchen.IKitchenOrder>(kitchenOrder.Id);

				return kitchenOrderSource;
			}

			/// <summary>
			/// An API product stocks list maps to an IProductStocksContainer in FrontEntities. The
			/// exception names IProductStocksList.
			/// </summary>
			internal SourceData.ProductStocks.IProductStocksContainer GetProductStocksListSource(IProductStocksList productStocksList)
			{
				if (productStocksList == null)
				{
					throw new ArgumentNullException("productStocksList");
				}

				var productStocksListSource = Services.FrontEntities.TryGet<SourceData.ProductStocks.IProductStocksContainer>(productStocksList.Id);
				if (productStocksListSource == null)
				{
					throw new EntityNotFoundException(productStocksList.Id, typeof(IProductStocksList));
				}

				return productStocksListSource;
			}

			/// <summary>
			/// Null-returning counterpart of GetProductStocksListSource. A null argument still
			/// throws ArgumentNullException, as in every TryGet method here.
			/// </summary>
			internal SourceData.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IProductStocksList productStocksList)
			{
				if (productStocksList == null)
				{
					throw new ArgumentNullException("productStocksList");
				}

				var productStocksListSource = Services.FrontEntities.TryGet<SourceData.ProductStocks.IProductStocksContainer>(productStocksList.Id);

				return productStocksListSource;
			}

			#endregion
		}
}
