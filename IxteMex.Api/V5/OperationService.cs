/*
 * Resolves entity references received through the V5 plugin API into the cash server's own entity
 * objects, matched by Id. Each entity kind has a pair of methods, Get and TryGet. Both reject a
 * null argument with ArgumentNullException and then ask a registry on ServiceFactory.Instance for
 * the server type that corresponds to the API interface. When the lookup finds nothing, Get throws
 * EntityNotFoundException carrying the requested Id and the API interface type, while TryGet
 * returns the null. Orders, delivery orders, kitchen orders, restaurants and product stock lists
 * are read from FrontEntities, and every other kind from ServerEntities. The alias keeps the
 * API-assembly interfaces apart from the same-named server types, so each parameter is spelled
 * with the alias and the return types are not.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.Licensing;
using System;

namespace IxteMex.Api.V5
{
    internal sealed partial class OperationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IOperationService, IDisposable
    {
        #region fields

        /// <summary>
        /// Название соответствующего плагина.
        /// </summary>
        private readonly string pluginName;
        /// <summary>
        /// Лицензируемые операции.
        /// </summary>
        private readonly LicensableOperations allowedOperations;
        /// <summary>
        /// Точка расширения.
        /// </summary>
        private readonly ExtensionPoints extensionPoint;
        /// <summary>
        /// Токен с информацией о блокировках объектов.
        /// </summary>
        private readonly ILockedObjectsToken lockedObjectsToken;
        /// <summary>
        /// Был ли вызван Dispose.
        /// </summary>
        private bool disposed;

        #endregion

        #region public methods

        /// <summary>
        /// Returning null from InitializeLifetimeService gives the remoting proxy an infinite
        /// lease. A plugin holding a reference to this service across the AppDomain boundary is
        /// therefore not cut off after the default lease period with no calls.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        #endregion

        #region private and internal methods

        /// <summary>
        /// Maps an API user to the server IUser registered under the same Id. Only user.Id is read,
        /// so any API user object resolves as long as ServerEntities holds that Id. Use this
        /// variant on paths that cannot continue without the user, because an unknown Id ends the
        /// call with an exception instead of returning a value to test.
        /// </summary>
        internal IUser GetUserSource(IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser user)
        {
            // The null check runs before user.Id is read, so a missing argument surfaces as
            // ArgumentNullException naming the parameter rather than as a NullReferenceException.
            // Every Get and TryGet method in this class opens with the same check.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The registry is reached through ServiceFactory.Instance on every call, with nothing
            // cached in this service. The result therefore reflects whatever ServerEntities holds
            // at the moment of the call.
            var userSource = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);
            if (userSource == null)
            {
                // The exception records the API-side interface type, not the server IUser, so the
                // error speaks in the plugin's terms. Example: passing a user whose Id is absent
                // from ServerEntities produces EntityNotFoundException(thatId, typeof(API IUser)).
                throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser));
            }

            return userSource;
        }

        /// <summary>
        /// Uses the same lookup as GetUserSource but tolerates an unknown Id. A user that is not
        /// registered comes back as null, and the caller decides whether that absence is an error.
        /// A null argument still throws, so the "try" covers only the lookup.
        /// </summary>
        internal IUser TryGetUserSource(IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // A null from the registry is returned unchanged, so callers must test the result
            // before dereferencing it.
            return ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);
        }

        /// <summary>
        /// Resolves an API table to the server ITable with the same Id in ServerEntities. An
        /// unregistered Id raises EntityNotFoundException tagged with the API ITable type.
        /// </summary>
        internal ITable GetTableSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
            if (tableSource == null)
            {
                throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable));
            }

            return tableSource;
        }

        /// <summary>
        /// Null-returning counterpart of GetTableSource. A table Id missing from ServerEntities
        /// yields null instead of an exception, and a null table argument still throws
        /// ArgumentNullException.
        /// </summary>
        internal ITable TryGetTableSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
        }

        /// <summary>
        /// Resolves a restaurant section through ServerEntities by its Id. A missing entry is
        /// reported with the API IRestaurantSection type, not the server one.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
            if (restaurantSectionSource == null)
            {
                throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection));
            }

            return restaurantSectionSource;
        }

        /// <summary>
        /// Returns null for an unregistered section Id, so it suits code that treats an absent
        /// section as an ordinary case.
        /// </summary>
        internal IRestaurantSection TryGetRestaurantSectionSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
        }

        /// <summary>
        /// The API calls this entity a section schema, while the server type it resolves to is
        /// IRestaurantSectionSchema. The generic argument of TryGet, not the parameter type,
        /// decides which kind of registry entry the Id is looked up as.
        /// </summary>
        internal IRestaurantSectionSchema GetSectionSchemaSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ISectionSchema sectionSchema)
        {
            if (sectionSchema == null)
            {
                throw new ArgumentNullException(nameof(sectionSchema));
            }

            var sectionSchemaSource = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSectionSchema>(sectionSchema.Id);
            if (sectionSchemaSource == null)
            {
                // The failure names the API ISectionSchema type, so a plugin sees the interface it
                // passed rather than the server schema type.
                throw new EntityNotFoundException(sectionSchema.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ISectionSchema));
            }

            return sectionSchemaSource;
        }

        /// <summary>
        /// Same IRestaurantSectionSchema lookup as above, but an unknown Id yields null.
        /// </summary>
        internal IRestaurantSectionSchema TryGetSectionSchemaSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ISectionSchema sectionSchema)
        {
            if (sectionSchema == null)
            {
                throw new ArgumentNullException(nameof(sectionSchema));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSectionSchema>(sectionSchema.Id);
        }

        /// <summary>
        /// On the server a terminals group is looked up as IGroup, so the object returned under the
        /// group's Id is typed IGroup and not as a terminals-specific type. A miss raises
        /// EntityNotFoundException tagged with the API ITerminalsGroup type.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);
            if (terminalsGroupSource == null)
            {
                throw new EntityNotFoundException(terminalsGroup.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.ITerminalsGroup));
            }

            return terminalsGroupSource;
        }

        /// <summary>
        /// Null-returning IGroup lookup for a terminals group. The argument itself must still be
        /// non-null.
        /// </summary>
        internal IGroup TryGetTerminalsGroupSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);
        }

        /// <summary>
        /// Unlike the organization lookups around it, a restaurant resolves from FrontEntities. The
        /// result is the IFrontCorporatedProperties entry registered under the restaurant's Id, not
        /// an object of a restaurant type. A miss is reported with the API IRestaurant type.
        /// </summary>
        internal IFrontCorporatedProperties GetRestaurantSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant restaurant)
        {
            if (restaurant == null)
            {
                throw new ArgumentNullException(nameof(restaurant));
            }

            var restaurantSource = ServiceFactory.Instance.FrontEntities.TryGet<IFrontCorporatedProperties>(restaurant.Id);
            if (restaurantSource == null)
            {
                throw new EntityNotFoundException(restaurant.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant));
            }

            return restaurantSource;
        }

        /// <summary>
        /// Reads the same FrontEntities entry as GetRestaurantSource and returns null when the
        /// restaurant's Id is not registered there.
        /// </summary>
        internal IFrontCorporatedProperties TryGetRestaurantSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant restaurant)
        {
            if (restaurant == null)
            {
                throw new ArgumentNullException(nameof(restaurant));
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<IFrontCorporatedProperties>(restaurant.Id);
        }

        /// <summary>
        /// Resolves a conception by Id from ServerEntities and throws when the registry has no
        /// IConception under that Id.
        /// </summary>
        internal IConception GetConceptionSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IConception conception)
        {
            if (conception == null)
            {
                throw new ArgumentNullException(nameof(conception));
            }

            var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            if (conceptionSource == null)
            {
                throw new EntityNotFoundException(conception.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IConception));
            }

            return conceptionSource;
        }

        /// <summary>
        /// Null-returning conception lookup. An absent conception gives null instead of an
        /// exception.
        /// </summary>
        internal IConception TryGetConceptionSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IConception conception)
        {
            if (conception == null)
            {
                throw new ArgumentNullException(nameof(conception));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
        }

        /// <summary>
        /// Resolves a point of sale from ServerEntities by Id. An unregistered Id raises
        /// EntityNotFoundException tagged with the API IPointOfSale type.
        /// </summary>
        internal IPointOfSale GetPointOfSaleSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IPointOfSale pointOfSale)
        {
            if (pointOfSale == null)
            {
                throw new ArgumentNullException(nameof(pointOfSale));
            }

            var pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            if (pointOfSaleSource == null)
            {
                throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IPointOfSale));
            }

            return pointOfSaleSource;
        }

        /// <summary>
        /// Returns null when no server IPointOfSale carries the given Id.
        /// </summary>
        internal IPointOfSale TryGetPointOfSaleSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IPointOfSale pointOfSale)
        {
            if (pointOfSale == null)
            {
                throw new ArgumentNullException(nameof(pointOfSale));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
        }

        /// <summary>
        /// Resolves an order type from ServerEntities. The exception on a miss carries the API
        /// IOrderType type together with the Id that was searched.
        /// </summary>
        internal IOrderType GetOrderTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType orderType)
        {
            if (orderType == null)
            {
                throw new ArgumentNullException(nameof(orderType));
            }

            var orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            if (orderTypeSource == null)
            {
                throw new EntityNotFoundException(orderType.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType));
            }

            return orderTypeSource;
        }

        /// <summary>
        /// Null-returning order type lookup, for callers that can proceed without an order type.
        /// </summary>
        internal IOrderType TryGetOrderTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType orderType)
        {
            if (orderType == null)
            {
                throw new ArgumentNullException(nameof(orderType));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
        }

        /// <summary>
        /// Resolves an assortment product by Id from ServerEntities. The API product is used only
        /// for its Id, so any product object carrying a registered Id resolves to the server
        /// IProduct.
        /// </summary>
        internal IProduct GetProductSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
            if (productSource == null)
            {
                throw new EntityNotFoundException(product.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct));
            }

            return productSource;
        }

        /// <summary>
        /// Returns null for a product Id the registry lacks, and throws only for a null argument.
        /// </summary>
        internal IProduct TryGetProductSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
        }

        /// <summary>
        /// Resolves a product group from ServerEntities with the same throw-on-missing contract as
        /// products.
        /// </summary>
        internal IProductGroup GetProductGroupSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
            {
                throw new ArgumentNullException(nameof(productGroup));
            }

            var productGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
            if (productGroupSource == null)
            {
                throw new EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup));
            }

            return productGroupSource;
        }

        /// <summary>
        /// Null-returning product group lookup.
        /// </summary>
        internal IProductGroup TryGetProductGroupSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
            {
                throw new ArgumentNullException(nameof(productGroup));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
        }

        /// <summary>
        /// Resolves a product category by Id. A missing category raises EntityNotFoundException
        /// tagged with the API IProductCategory type.
        /// </summary>
        internal IProductCategory GetProductCategorySource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductCategory productCategory)
        {
            if (productCategory == null)
            {
                throw new ArgumentNullException(nameof(productCategory));
            }

            var productCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
            if (productCategorySource == null)
            {
                throw new EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductCategory));
            }

            return productCategorySource;
        }

        /// <summary>
        /// Returns null when the category Id is not registered in ServerEntities.
        /// </summary>
        internal IProductCategory TryGetProductCategorySource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductCategory productCategory)
        {
            if (productCategory == null)
            {
                throw new ArgumentNullException(nameof(productCategory));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
        }

        /// <summary>
        /// Resolves a product scale from ServerEntities by Id and throws when it is absent.
        /// </summary>
        internal IProductScale GetProductScaleSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale productScale)
        {
            if (productScale == null)
            {
                throw new ArgumentNullException(nameof(productScale));
            }

            var productScaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
            if (productScaleSource == null)
            {
                throw new EntityNotFoundException(productScale.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale));
            }

            return productScaleSource;
        }

        /// <summary>
        /// Null-returning product scale lookup.
        /// </summary>
        internal IProductScale TryGetProductScaleSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale productScale)
        {
            if (productScale == null)
            {
                throw new ArgumentNullException(nameof(productScale));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
        }

        /// <summary>
        /// Resolves a product size from ServerEntities. A miss is reported with the API
        /// IProductSize type.
        /// </summary>
        internal IProductSize GetProductSizeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize productSize)
        {
            if (productSize == null)
            {
                throw new ArgumentNullException(nameof(productSize));
            }

            var productSizeSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
            if (productSizeSource == null)
            {
                throw new EntityNotFoundException(productSize.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize));
            }

            return productSizeSource;
        }

        /// <summary>
        /// Returns null for an unregistered product size Id.
        /// </summary>
        internal IProductSize TryGetProductSizeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize productSize)
        {
            if (productSize == null)
            {
                throw new ArgumentNullException(nameof(productSize));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
        }

        /// <summary>
        /// A compound item template in the API corresponds to an IModifierSchema on the server. The
        /// template's Id is used unchanged as the schema's Id for the lookup, and a miss is
        /// reported with the API ICompoundItemTemplate type, not the server schema type.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            var modifierSchemaSource = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            if (modifierSchemaSource == null)
            {
                throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate));
            }

            return modifierSchemaSource;
        }

        /// <summary>
        /// Looks up the same IModifierSchema as GetCompoundItemTemplateSource and returns null when
        /// no schema has the template's Id.
        /// </summary>
        internal IModifierSchema TryGetCompoundItemTemplateSource(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
        }

        /// <summary>
        /// Resolves a removal type from ServerEntities by Id and throws EntityNotFoundException
        /// when it is not registered.
        /// </summary>
        internal IRemovalType GetRemovalTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType removalType)
        {
            if (removalType == null)
            {
                throw new ArgumentNullException(nameof(removalType));
            }

            var removalTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);
            if (removalTypeSource == null)
            {
                throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType));
            }

            return removalTypeSource;
        }

        /// <summary>
        /// Null-returning removal type lookup.
        /// </summary>
        internal IRemovalType TryGetRemovalTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType removalType)
        {
            if (removalType == null)
            {
                throw new ArgumentNullException(nameof(removalType));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);
        }

        /// <summary>
        /// Orders resolve from FrontEntities, not ServerEntities, and come back typed as
        /// IBaseOrderEntity. An order Id absent from FrontEntities raises EntityNotFoundException
        /// tagged with the API IOrder type.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderSource = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if (orderSource == null)
            {
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder));
            }

            return orderSource;
        }

        /// <summary>
        /// Reads the same FrontEntities entry as GetOrderSource but returns null for an unknown
        /// order Id.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
        }

        /// <summary>
        /// A delivery order is looked up in FrontEntities as IDeliveryOrderEntity, a separate
        /// generic type from the IBaseOrderEntity used for ordinary orders. A miss is reported with
        /// the API IDeliveryOrder type.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            var deliveryOrderSource = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            if (deliveryOrderSource == null)
            {
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder));
            }
            return deliveryOrderSource;
        }

        /// <summary>
        /// Returns null when FrontEntities holds no IDeliveryOrderEntity under the delivery order's
        /// Id.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
        }

        /// <summary>
        /// An API price category resolves to the server IClientPriceCategory stored under the same
        /// Id in ServerEntities. The exception on a miss names the API IPriceCategory type.
        /// </summary>
        internal IClientPriceCategory GetPriceCategorySource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }

            var priceCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
            if (priceCategorySource == null)
            {
                throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory));
            }

            return priceCategorySource;
        }

        /// <summary>
        /// Null-returning price category lookup.
        /// </summary>
        internal IClientPriceCategory TryGetPriceCategorySource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
        }

        /// <summary>
        /// A discount type resolves to IBaseDiscountType in ServerEntities. A miss raises
        /// EntityNotFoundException tagged with the API IDiscountType type and the searched Id.
        /// </summary>
        internal IBaseDiscountType GetDiscountTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }

            var discountTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
            if (discountTypeSource == null)
            {
                throw new EntityNotFoundException(discountType.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType));
            }

            return discountTypeSource;
        }

        /// <summary>
        /// Returns null for a discount type Id the registry does not hold.
        /// </summary>
        internal IBaseDiscountType TryGetDiscountTypeSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
        }

        /// <summary>
        /// Resolves a discount card from ServerEntities by Id and throws when no IDiscountCard is
        /// registered under it.
        /// </summary>
        internal IDiscountCard GetDiscountCardSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            var discountCardSource = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
            if (discountCardSource == null)
            {
                throw new EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard));
            }

            return discountCardSource;
        }

        /// <summary>
        /// Null-returning discount card lookup, for callers that treat an unknown card as a normal
        /// outcome.
        /// </summary>
        internal IDiscountCard TryGetDiscountCardSource(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
        }

        /// <summary>
        /// Kitchen orders resolve from FrontEntities, like orders. A kitchen order Id absent there
        /// raises EntityNotFoundException tagged with the API IKitchenOrder type.
        /// </summary>
        internal IKitchenOrder GetKitchenOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            var kitchenOrderSource = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
            if (kitchenOrderSource == null)
            {
                throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.IKitchenOrder));
            }

            return kitchenOrderSource;
        }

        /// <summary>
        /// Returns null when FrontEntities has no IKitchenOrder with the given Id.
        /// </summary>
        internal IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
        }

        /// <summary>
        /// An API product stocks list resolves to the IProductStocksContainer registered under its
        /// Id in FrontEntities. A missing container is reported with the API IProductStocksList
        /// type.
        /// </summary>
        internal IProductStocksContainer GetProductStocksListSource(IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks.IProductStocksList productStocksList)
        {
            if (productStocksList == null)
            {
                throw new ArgumentNullException(nameof(productStocksList));
            }

            var productStocksListSource = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
            if (productStocksListSource == null)
            {
                throw new EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks.IProductStocksList));
            }

            return productStocksListSource;
        }

        /// <summary>
        /// Null-returning lookup of the stocks container. It keeps the same ArgumentNullException
        /// check as every other method in this class, so only an unknown Id produces null.
        /// </summary>
        internal IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks.IProductStocksList productStocksList)
        {
            if (productStocksList == null)
            {
                throw new ArgumentNullException(nameof(productStocksList));
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
        }

        #endregion
    }
}
