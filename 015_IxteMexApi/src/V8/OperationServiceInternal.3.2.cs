/*
 * Looks up cash-server entities by Guid and returns them as API objects. Each entity kind has a
 * pair of methods. The Try method reads one entity from a store on ServiceFactory.Instance and
 * converts it with a fresh Data.Projector. The Get method calls its Try partner and throws
 * EntityNotFoundException when that returns null. Most kinds come from ServerEntities; orders,
 * delivery orders, kitchen orders, stock lists, reserves and cafe sessions come from
 * FrontEntities; streets and clients come from CommonEntities. The class has no fields, so calls
 * share only the stores behind ServiceFactory.Instance and need no particular order; GetRoles is
 * the one bulk read.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
    using Assortment = IxteMex.Api.Data.Assortment;
    using Brd = IxteMex.Api.Data.Brd;
    using Device = IxteMex.Api.Data.Device;
    using Kitchen = IxteMex.Api.Data.Kitchen;
    using Orders = IxteMex.Api.Data.Orders;
    using Organization = IxteMex.Api.Data.Organization;
    using Payments = IxteMex.Api.Data.Payments;
    using ProductStocks = IxteMex.Api.Data.ProductStocks;
    using Taxes = IxteMex.Api.Data.Taxes;

    /// <summary>
    /// The class declares no fields and every method builds its own Projector, so nothing carries
    /// over between calls. The short aliases such as Assortment and Orders resolve in the global
    /// namespace, outside the IxteMexApiV8 alias, while the section and role interfaces come
    /// through that alias; one class therefore serves interfaces from both references.
    /// </summary>
    internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Местоположения в ресторане
        /// <summary>
        /// The unqualified IRestaurantSection resolves through the using directives inside the
        /// namespace, which C# checks before the file-level ones, so it names the API section
        /// interface. For that reason the server entity type in TryGet is written with its full
        /// namespace.
        /// </summary>
        public IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id));
        }

        /// <summary>
        /// A null from the Try lookup becomes EntityNotFoundException, which carries the requested
        /// id and the API interface type. Callers learn which kind of entity was missing without
        /// seeing the server entity type.
        /// </summary>
        public IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            IRestaurantSection restaurantSection = TryGetRestaurantSectionById(id);
            if (restaurantSection == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(IRestaurantSection));
            }
            return restaurantSection;
        }

        #endregion

        #region Группы касс

        /// <summary>
        /// The CreateFrom overload is picked at compile time from the static type IGroup. That
        /// overload is what turns a server group into the API terminals-group shape.
        /// </summary>
        public Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id));
        }

        /// <summary>
        /// The exception reports typeof(Organization.ITerminalsGroup) rather than IGroup, so the
        /// error names the API concept even though the store holds groups.
        /// </summary>
        public Organization.ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            Organization.ITerminalsGroup terminalGroup = TryGetTerminalsGroupById(id);
            if (terminalGroup == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Organization.ITerminalsGroup));
            }
            return terminalGroup;
        }

        #endregion

        #region Кассы

        /// <summary>
        /// Reads a terminal from ServerEntities; a null from TryGet goes to the projector
        /// unchanged, with no check here.
        /// </summary>
        public Organization.ITerminal TryGetTerminalById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id));
        }

        /// <summary>
        /// Throwing counterpart of TryGetTerminalById; for example, an unknown id yields
        /// EntityNotFoundException(id, typeof(Organization.ITerminal)).
        /// </summary>
        public Organization.ITerminal GetTerminalById(Guid id)
        {
            Organization.ITerminal terminal = TryGetTerminalById(id);
            if (terminal == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Organization.ITerminal));
            }
            return terminal;
        }
        #endregion

        #region Концепции
        /// <summary>
        /// Conceptions are read from ServerEntities by their own id and converted by the
        /// IConception overload of CreateFrom.
        /// </summary>
        public Organization.IConception TryGetConceptionById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id));
        }

        /// <summary>
        /// Turns a null conception into EntityNotFoundException; any non-null projection is
        /// returned as is, with no further checks.
        /// </summary>
        public Organization.IConception GetConceptionById(Guid id)
        {
            Organization.IConception conception = TryGetConceptionById(id);
            if (conception == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Organization.IConception));
            }
            return conception;
        }
        #endregion

        #region Точки продаж
        /// <summary>
        /// Point-of-sale lookup against ServerEntities, using the same read-then-project steps as
        /// the other Try methods.
        /// </summary>
        public Organization.IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id));
        }

        /// <summary>
        /// The local pos holds the projected point of sale; only a null value triggers the
        /// exception.
        /// </summary>
        public Organization.IPointOfSale GetPointOfSaleById(Guid id)
        {
            Organization.IPointOfSale pos = TryGetPointOfSaleById(id);
            if (pos == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Organization.IPointOfSale));
            }
            return pos;
        }
        #endregion

        #region Типы заказа
        /// <summary>
        /// Order types are reference data held in ServerEntities, not in the front-side order store
        /// used by TryGetOrderById.
        /// </summary>
        public Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id));
        }

        /// <summary>
        /// Throwing form of the order-type lookup; it delegates the read entirely to
        /// TryGetOrderTypeById.
        /// </summary>
        public Organization.IOrderType GetOrderTypeById(Guid id)
        {
            Organization.IOrderType orderType = TryGetOrderTypeById(id);
            if (orderType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Organization.IOrderType));
            }
            return orderType;
        }
        #endregion

        #region Элементы ассортимента
        /// <summary>
        /// The product lookups are all in this region. Each one reads a different server entity
        /// type from ServerEntities and relies on the matching CreateFrom overload.
        /// </summary>
        public Assortment.IProduct TryGetProductById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id));
        }

        /// <summary>
        /// Raises EntityNotFoundException tagged with Assortment.IProduct when no product
        /// projection comes back for the id.
        /// </summary>
        public Assortment.IProduct GetProductById(Guid id)
        {
            Assortment.IProduct product = TryGetProductById(id);
            if (product == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProduct));
            }
            return product;
        }

        /// <summary>
        /// Product groups come from ServerEntities as IProductGroup and are converted one to one by
        /// the projector.
        /// </summary>
        public Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id));
        }

        /// <summary>
        /// Null check and throw for product groups; the exception names Assortment.IProductGroup.
        /// </summary>
        public Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            Assortment.IProductGroup productGroup = TryGetProductGroupById(id);
            if (productGroup == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductGroup));
            }
            return productGroup;
        }

        /// <summary>
        /// Product categories are read from ServerEntities by id; they are a separate entity type
        /// from the item categories below.
        /// </summary>
        public Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id));
        }

        /// <summary>
        /// Converts a missing product category into an exception carrying the requested id.
        /// </summary>
        public Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            Assortment.IProductCategory productCategory = TryGetProductCategoryById(id);
            if (productCategory == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductCategory));
            }
            return productCategory;
        }

        /// <summary>
        /// Item categories use the IProductItemCategory server type, which is distinct from
        /// IProductCategory even though the names are close.
        /// </summary>
        public Assortment.IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id));
        }

        /// <summary>
        /// Fails with Assortment.IProductItemCategory in the exception when the Try lookup yields
        /// null.
        /// </summary>
        public Assortment.IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            Assortment.IProductItemCategory productItemCategory = TryGetProductItemCategoryById(id);
            if (productItemCategory == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductItemCategory));
            }
            return productItemCategory;
        }

        /// <summary>
        /// Product scales are fetched from ServerEntities and projected with the IProductScale
        /// overload.
        /// </summary>
        public Assortment.IProductScale TryGetProductScaleById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id));
        }

        /// <summary>
        /// Throwing wrapper for scales; the id is passed through to the exception unchanged.
        /// </summary>
        public Assortment.IProductScale GetProductScaleById(Guid id)
        {
            Assortment.IProductScale productScale = TryGetProductScaleById(id);
            if (productScale == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductScale));
            }
            return productScale;
        }

        /// <summary>
        /// Product sizes are a separate server entity from scales and are looked up by their own
        /// id.
        /// </summary>
        public Assortment.IProductSize TryGetProductSizeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id));
        }

        /// <summary>
        /// Same null-to-exception rule, reporting Assortment.IProductSize.
        /// </summary>
        public Assortment.IProductSize GetProductSizeById(Guid id)
        {
            Assortment.IProductSize productSize = TryGetProductSizeById(id);
            if (productSize == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductSize));
            }
            return productSize;
        }

        /// <summary>
        /// Product tags are read one at a time by id from ServerEntities.
        /// </summary>
        public Assortment.IProductTag TryGetProductTagById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(id));
        }

        /// <summary>
        /// Missing tags surface as EntityNotFoundException for Assortment.IProductTag.
        /// </summary>
        public Assortment.IProductTag GetProductTagById(Guid id)
        {
            Assortment.IProductTag productTag = TryGetProductTagById(id);
            if (productTag == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductTag));
            }
            return productTag;
        }

        /// <summary>
        /// Tag groups are stored apart from the tags themselves and have their own ids.
        /// </summary>
        public Assortment.IProductTagGroup TryGetProductTagGroupById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(id));
        }

        /// <summary>
        /// Throwing wrapper for tag groups, delegating to TryGetProductTagGroupById.
        /// </summary>
        public Assortment.IProductTagGroup GetProductTagGroupById(Guid id)
        {
            Assortment.IProductTagGroup productTagGroup = TryGetProductTagGroupById(id);
            if (productTagGroup == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.IProductTagGroup));
            }
            return productTagGroup;
        }

        /// <summary>
        /// The API compound item template is backed by the server IModifierSchema entity, so the id
        /// given here must be a modifier schema id.
        /// </summary>
        public Assortment.ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(id));
        }

        /// <summary>
        /// The exception names Assortment.ICompoundItemTemplate, the API type, not IModifierSchema.
        /// </summary>
        public Assortment.ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            Assortment.ICompoundItemTemplate compoundItemTemplate = TryGetCompoundItemTemplateById(id);
            if (compoundItemTemplate == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Assortment.ICompoundItemTemplate));
            }
            return compoundItemTemplate;
        }

        #endregion

        #region Типы удаления блюд

        /// <summary>
        /// Removal types are reference data in ServerEntities, yet they are exposed under the
        /// Orders API namespace.
        /// </summary>
        public Orders.IRemovalType TryGetRemovalTypeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id));
        }

        /// <summary>
        /// Null from the removal-type lookup becomes EntityNotFoundException for
        /// Orders.IRemovalType.
        /// </summary>
        public Orders.IRemovalType GetRemovalTypeById(Guid id)
        {
            Orders.IRemovalType removalType = TryGetRemovalTypeById(id);
            if (removalType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IRemovalType));
            }
            return removalType;
        }
        #endregion

        #region Заказ

        /// <summary>
        /// Orders live in FrontEntities. The lookup asks for the base order entity type, and the
        /// result is projected to the general Orders.IOrder interface.
        /// </summary>
        public Orders.IOrder TryGetOrderById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id));
        }

        /// <summary>
        /// Throwing form of the order lookup; a found order is returned without any check on its
        /// state.
        /// </summary>
        public Orders.IOrder GetOrderById(Guid id)
        {
            Orders.IOrder order = TryGetOrderById(id);
            if (order == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IOrder));
            }
            return order;
        }

        #endregion

        #region Доставка

        /// <summary>
        /// Unlike the other lookups, this CreateFrom overload takes a second argument. The default
        /// value of Maybe&lt;ICustomerEntity&gt; is passed, so this method supplies no customer
        /// entity alongside the delivery order.
        /// </summary>
        public Orders.IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id), default(Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
        }

        /// <summary>
        /// Delivery orders missing from FrontEntities, or projected to null, produce
        /// EntityNotFoundException for Orders.IDeliveryOrder.
        /// </summary>
        public Orders.IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            Orders.IDeliveryOrder deliveryOrder = TryGetDeliveryOrderById(id);
            if (deliveryOrder == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IDeliveryOrder));
            }
            return deliveryOrder;
        }
        #endregion

        #region Кухонные места приготовления

        /// <summary>
        /// Cooking place types are read from ServerEntities, not from the front store that holds
        /// kitchen orders.
        /// </summary>
        public Orders.ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id));
        }

        /// <summary>
        /// Throws with typeof(Orders.ICookingPlaceType) when the Try lookup returns null.
        /// </summary>
        public Orders.ICookingPlaceType GetCookingPlaceTypeById(Guid id)
        {
            Orders.ICookingPlaceType cookingPlaceType = TryGetCookingPlaceTypeById(id);
            if (cookingPlaceType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.ICookingPlaceType));
            }
            return cookingPlaceType;
        }

        #endregion

        #region Ценовые категории
        /// <summary>
        /// The API price category is backed by the server IClientPriceCategory entity, so only ids
        /// of that entity type can be found here.
        /// </summary>
        public Orders.IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(id));
        }

        /// <summary>
        /// Wraps TryGetPriceCategoryById and raises EntityNotFoundException for
        /// Orders.IPriceCategory on null.
        /// </summary>
        public Orders.IPriceCategory GetPriceCategoryById(Guid id)
        {
            Orders.IPriceCategory priceCategory = TryGetPriceCategoryById(id);
            if (priceCategory == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IPriceCategory));
            }
            return priceCategory;
        }
        #endregion

        #region Скидки

        /// <summary>
        /// Discount types are read through the base IBaseDiscountType entity type, so the projector
        /// receives the base-typed reference.
        /// </summary>
        public Orders.IDiscountType TryGetDiscountTypeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id));
        }

        /// <summary>
        /// Null from the discount-type lookup is reported as a missing Orders.IDiscountType.
        /// </summary>
        public Orders.IDiscountType GetDiscountTypeById(Guid id)
        {
            Orders.IDiscountType discountType = TryGetDiscountTypeById(id);
            if (discountType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IDiscountType));
            }
            return discountType;
        }

        #endregion

        #region Дисконтные карты
        /// <summary>
        /// Discount cards are held in ServerEntities and fetched by card entity id.
        /// </summary>
        public Orders.IDiscountCard TryGetDiscountCardById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id));
        }

        /// <summary>
        /// Throwing wrapper for discount cards, using the shared null check.
        /// </summary>
        public Orders.IDiscountCard GetDiscountCardById(Guid id)
        {
            Orders.IDiscountCard discountCard = TryGetDiscountCardById(id);
            if (discountCard == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Orders.IDiscountCard));
            }
            return discountCard;
        }
        #endregion

        #region Кухонный заказ
        /// <summary>
        /// Kitchen orders come from FrontEntities, the same store as guest orders, but as the
        /// separate Kitchen.IKitchenOrder server type.
        /// </summary>
        public Kitchen.IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id));
        }

        /// <summary>
        /// Reports Kitchen.IKitchenOrder in the exception when no kitchen order is found for the
        /// id.
        /// </summary>
        public Kitchen.IKitchenOrder GetKitchenOrderById(Guid id)
        {
            Kitchen.IKitchenOrder kitchenOrder = TryGetKitchenOrderById(id);
            if (kitchenOrder == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Kitchen.IKitchenOrder));
            }
            return kitchenOrder;
        }
        #endregion

        #region Остатки элементов ассортимента

        /// <summary>
        /// The API stocks list is built from a front-side IProductStocksContainer, so the id here
        /// identifies a container.
        /// </summary>
        public ProductStocks.IProductStocksList TryGetProductStocksListById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id));
        }

        /// <summary>
        /// Throws with typeof(ProductStocks.IProductStocksList) when the container lookup yields
        /// null.
        /// </summary>
        public ProductStocks.IProductStocksList GetProductStocksListById(Guid id)
        {
            ProductStocks.IProductStocksList productStocksList = TryGetProductStocksListById(id);
            if (productStocksList == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(ProductStocks.IProductStocksList));
            }
            return productStocksList;
        }
        #endregion

        #region Причины отмены доставки
        /// <summary>
        /// Delivery cancel causes are reference entries in ServerEntities, exposed under the Brd
        /// API namespace.
        /// </summary>
        public Brd.IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id));
        }

        /// <summary>
        /// Missing cancel causes raise EntityNotFoundException carrying the requested id.
        /// </summary>
        public Brd.IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            Brd.IDeliveryCancelCause deliveryCancelCause = TryGetDeliveryCancelCauseById(id);
            if (deliveryCancelCause == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IDeliveryCancelCause));
            }
            return deliveryCancelCause;
        }
        #endregion

        #region Брон

        /// <summary>
        /// Reserves are read as IReserveEntity from FrontEntities, alongside orders, not from the
        /// server reference store.
        /// </summary>
        public Brd.IReserve TryGetReserveById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id));
        }

        /// <summary>
        /// Throwing counterpart for reserves; it reports Brd.IReserve.
        /// </summary>
        public Brd.IReserve GetReserveById(Guid id)
        {
            Brd.IReserve reserve = TryGetReserveById(id);
            if (reserve == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IReserve));
            }
            return reserve;
        }
        #endregion

        #region Регион

        /// <summary>
        /// Regions are read from ServerEntities and projected with the IRegion overload.
        /// </summary>
        public Brd.IRegion TryGetRegionById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id));
        }

        /// <summary>
        /// Null from the region lookup becomes EntityNotFoundException for Brd.IRegion.
        /// </summary>
        public Brd.IRegion GetRegionById(Guid id)
        {
            Brd.IRegion region = TryGetRegionById(id);
            if (region == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IRegion));
            }
            return region;
        }
        #endregion

        #region Город

        /// <summary>
        /// Cities come from ServerEntities, while streets below come from CommonEntities.
        /// </summary>
        public Brd.ICity TryGetCityById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<ICity>(id));
        }

        /// <summary>
        /// Throwing wrapper for cities, delegating the read to TryGetCityById.
        /// </summary>
        public Brd.ICity GetCityById(Guid id)
        {
            Brd.ICity city = TryGetCityById(id);
            if (city == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.ICity));
            }
            return city;
        }
        #endregion

        #region Улица

        /// <summary>
        /// Streets are read from CommonEntities as IStreetEntity, a different store from the cities
        /// and regions.
        /// </summary>
        public Brd.IStreet TryGetStreetById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(id));
        }

        /// <summary>
        /// Missing streets are reported as Brd.IStreet with the given id.
        /// </summary>
        public Brd.IStreet GetStreetById(Guid id)
        {
            Brd.IStreet street = TryGetStreetById(id);
            if (street == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IStreet));
            }
            return street;
        }
        #endregion

        #region Клиент

        /// <summary>
        /// Clients are the ICustomerEntity records in CommonEntities; the API calls them IClient.
        /// </summary>
        public Brd.IClient TryGetClientById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException for Brd.IClient when no customer projection comes back.
        /// </summary>
        public Brd.IClient GetClientById(Guid id)
        {
            Brd.IClient client = TryGetClientById(id);
            if (client == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IClient));
            }
            return client;
        }
        #endregion

        #region Источники Маркетинга        
        /// <summary>
        /// Marketing sources are reference data in ServerEntities.
        /// </summary>
        public Brd.IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(id));
        }

        /// <summary>
        /// Null from the marketing-source lookup becomes an exception naming Brd.IMarketingSource.
        /// </summary>
        public Brd.IMarketingSource GetMarketingSourceById(Guid id)
        {
            Brd.IMarketingSource marketingSourceItem = TryGetMarketingSourceById(id);
            if (marketingSourceItem == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.IMarketingSource));
            }
            return marketingSourceItem;
        }
        #endregion

        #region Справочная информация об элементе опроса

        /// <summary>
        /// Survey items come from the server Survey entity namespace, which is spelled out in full
        /// here to select that type.
        /// </summary>
        public Brd.ISurveyItem TryGetSurveyItemById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id));
        }

        /// <summary>
        /// The local is capitalised like a type name, but it is only the projected survey item that
        /// is null-checked.
        /// </summary>
        public Brd.ISurveyItem GetSurveyItemById(Guid id)
        {
            Brd.ISurveyItem SurveyItem = TryGetSurveyItemById(id);
            if (SurveyItem == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Brd.ISurveyItem));
            }
            return SurveyItem;
        }
        #endregion

        #region Типы Оплаты
        /// <summary>
        /// Payment types are read from ServerEntities and projected to the Payments API interface.
        /// </summary>
        public Payments.IPaymentType TryGetPaymentTypeById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id));
        }


        /// <summary>
        /// Throwing wrapper for payment types, reporting Payments.IPaymentType on a miss.
        /// </summary>
        public Payments.IPaymentType GetPaymentTypeById(Guid id)
        {
            Payments.IPaymentType paymentType = TryGetPaymentTypeById(id);
            if (paymentType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Payments.IPaymentType));
            }
            return paymentType;
        }
        #endregion

        #region Налоговые Категории
        /// <summary>
        /// Tax categories use the unqualified ITaxCategory, resolved through the using directives,
        /// as the server entity type.
        /// </summary>
        public Taxes.ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(id));
        }

        /// <summary>
        /// Raises EntityNotFoundException for Taxes.ITaxCategory when the lookup yields null.
        /// </summary>
        public Taxes.ITaxCategory GetTaxCategoryById(Guid id)
        {
            Taxes.ITaxCategory taxCategory = TryGetTaxCategoryById(id);
            if (taxCategory == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Taxes.ITaxCategory));
            }
            return taxCategory;
        }
        #endregion

        #region Кассовое оборудование

        /// <summary>
        /// Cash register info is projected from the server ICashRegister entity in ServerEntities.
        /// </summary>
        public Device.ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(id));
        }

        /// <summary>
        /// A missing cash register is reported as Device.ICashRegisterInfo, the API info type.
        /// </summary>
        public Device.ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            Device.ICashRegisterInfo cashRegisterInfo = TryGetCashRegisterInfoById(id);
            if (cashRegisterInfo == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Device.ICashRegisterInfo));
            }
            return cashRegisterInfo;
        }
        #endregion

        #region Печатающее оборудование

        /// <summary>
        /// Printing device info is built from the server IPrintingDevice entity.
        /// </summary>
        public Device.IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id));
        }

        /// <summary>
        /// Null from the printing-device lookup becomes EntityNotFoundException with the requested
        /// id.
        /// </summary>
        public Device.IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
        {
            Device.IPrintingDeviceInfo printingDeviceInfo = TryGetPrintingDeviceInfoById(id);
            if (printingDeviceInfo == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Device.IPrintingDeviceInfo));
            }
            return printingDeviceInfo;
        }
        #endregion

        #region Кафе-сессия

        /// <summary>
        /// Cafe sessions are front-side data and are read from FrontEntities.
        /// </summary>
        public Device.ICafeSession TryGetCafeSessionById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(id));
        }

        /// <summary>
        /// Throws with typeof(Device.ICafeSession) when no session is found.
        /// </summary>
        public Device.ICafeSession GetCafeSessionById(Guid id)
        {
            Device.ICafeSession cafeSession = TryGetCafeSessionById(id);
            if (cafeSession == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Device.ICafeSession));
            }
            return cafeSession;
        }
        #endregion

        #region Команда официантов

        /// <summary>
        /// Waiter teams are stored in ServerEntities and projected with the IWaiterTeam overload.
        /// </summary>
        public Device.IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            return new Data.Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(id));
        }

        /// <summary>
        /// Throwing wrapper for waiter teams, sharing the null-to-exception rule.
        /// </summary>
        public Device.IWaiterTeam GetWaiterTeamById(Guid id)
        {
            Device.IWaiterTeam waiterTeam = TryGetWaiterTeamById(id);
            if (waiterTeam == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof(Device.IWaiterTeam));
            }
            return waiterTeam;
        }
        #endregion

        #region Роли

        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IOperationServiceInternal reference. It returns the role interface from the IxteMexApiV8
        /// reference.
        /// </summary>
        IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Security.IRole> IOperationServiceInternal.GetRoles()
        {
            // One projector is created and reused for every role in the list, instead of a new one
            // per element as in the single-item lookups.
            Data.Projector projector = new Data.Projector();
            // ToList runs the projection at once, so the caller gets a finished list and not a
            // deferred query. If no entities are returned, the result is an empty list, never
            // null.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRole>().Select(e => projector.CreateFrom(e)).ToList();
        }
        #endregion

    }
}
