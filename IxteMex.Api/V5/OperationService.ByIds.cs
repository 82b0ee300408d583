/*
 * Exposes lookups by Guid for many kinds of cash-server data, each returning an API-side view or a
 * server entity. The extern alias must precede the usings; it lets the file name types from two
 * assemblies that share the IxteMex.Api.V5 namespaces. Each public TryGet…ById reads an entity
 * from one of three stores on ServiceFactory.Instance (ServerEntities, FrontEntities or
 * CommonEntities) and converts it with a new Projector. Its Get…ById twin turns a null result into
 * EntityNotFoundException. The internal …Source helpers go the other way, resolving an API object
 * back to its stored entity by Id.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.V5.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Kitchen;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using IxteMex.Api.V5.Data.ProductStocks;
using IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using CashServerData = Brarovo.CashServer.Services.Data;
using IDeliveryOrder = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V5 {
    partial class OperationService {

        /// <summary>
        /// Reads the user from the server store by id and returns the projected API view, so
        /// callers never receive the server entity itself. GetUserById below treats a null result
        /// here as a missing user.
        /// </summary>
        public IUser TryGetUserById(Guid id) {
            // ServiceFactory.Instance is read on every call rather than kept in a field, so each
            // lookup uses whatever store the factory exposes at that moment.
            var serverUser = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IUser>(id);
            // A fresh Projector is built for every lookup, so no projection state is shared
            // between calls or between entity kinds.
            return new Projector().CreateFrom(serverUser);
        }

        /// <summary>
        /// Throwing counterpart of TryGetUserById, for callers that cannot go on without the user;
        /// callers that can handle absence should use the Try form and check for null.
        /// </summary>
        public IUser GetUserById(Guid id) {
            var user = TryGetUserById(id);
            // Only null counts as not found; any non-null projection is returned as it is.
            if (user == null) {
                // The exception carries both the requested id and the API interface type, so the
                // message names what the caller asked for rather than the server data type.
                throw new EntityNotFoundException(id, typeof(IUser));
            }

            return user;
        }


        /// <summary>
        /// Tables come from the server store and follow the same Try/Get pairing as users.
        /// </summary>
        public ITable TryGetTableById(Guid id) {
            var serverTable = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ITable>(id);
            return new Projector().CreateFrom(serverTable);
        }

        public ITable GetTableById(Guid id) {
            var table = TryGetTableById(id);
            if (table == null) {
                throw new EntityNotFoundException(id, typeof(ITable));
            }

            return table;
        }


        /// <summary>
        /// The API section schema is built from the server's IRestaurantSectionSchema; the two type
        /// names differ, but the id is shared.
        /// </summary>
        public ISectionSchema TryGetSectionSchemaById(Guid id) {
            var serverSectionSchema = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRestaurantSectionSchema>(id);
            return new Projector().CreateFrom(serverSectionSchema);
        }

        public ISectionSchema GetSectionSchemaById(Guid id) {
            var sectionSchema = TryGetSectionSchemaById(id);
            if (sectionSchema == null) {
                throw new EntityNotFoundException(id, typeof(ISectionSchema));
            }

            return sectionSchema;
        }


        /// <summary>
        /// Conceptions are read from the server store and projected into the API IConception.
        /// </summary>
        public IConception TryGetConceptionById(Guid id) {
            var serverConception = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IConception>(id);
            return new Projector().CreateFrom(serverConception);
        }

        public IConception GetConceptionById(Guid id) {
            var conception = TryGetConceptionById(id);
            if (conception == null) {
                throw new EntityNotFoundException(id, typeof(IConception));
            }

            return conception;
        }


        /// <summary>
        /// Order types are read from the server store; the Get form below throws with
        /// typeof(IOrderType).
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id) {
            var serverOrderType = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IOrderType>(id);
            return new Projector().CreateFrom(serverOrderType);
        }

        public IOrderType GetOrderTypeById(Guid id) {
            var orderType = TryGetOrderTypeById(id);
            if (orderType == null) {
                throw new EntityNotFoundException(id, typeof(IOrderType));
            }

            return orderType;
        }


        /// <summary>
        /// Products, and the product groups, categories, scales and sizes that follow, all come
        /// from the server store and differ only in the requested type.
        /// </summary>
        public IProduct TryGetProductById(Guid id) {
            var serverProduct = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProduct>(id);
            return new Projector().CreateFrom(serverProduct);
        }

        public IProduct GetProductById(Guid id) {
            var product = TryGetProductById(id);
            if (product == null) {
                throw new EntityNotFoundException(id, typeof(IProduct));
            }

            return product;
        }


        /// <summary>
        /// Product groups are looked up by id and projected; a missing group gives null here.
        /// </summary>
        public IProductGroup TryGetProductGroupById(Guid id) {
            var serverProductGroup = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductGroup>(id);
            return new Projector().CreateFrom(serverProductGroup);
        }

        public IProductGroup GetProductGroupById(Guid id) {
            var productGroup = TryGetProductGroupById(id);
            if (productGroup == null) {
                throw new EntityNotFoundException(id, typeof(IProductGroup));
            }

            return productGroup;
        }


        /// <summary>
        /// Product categories follow the same pattern against the server store.
        /// </summary>
        public IProductCategory TryGetProductCategoryById(Guid id) {
            var serverProductCategory = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductCategory>(id);
            return new Projector().CreateFrom(serverProductCategory);
        }

        public IProductCategory GetProductCategoryById(Guid id) {
            var productCategory = TryGetProductCategoryById(id);
            if (productCategory == null) {
                throw new EntityNotFoundException(id, typeof(IProductCategory));
            }

            return productCategory;
        }


        /// <summary>
        /// Product scales follow the same pattern against the server store.
        /// </summary>
        public IProductScale TryGetProductScaleById(Guid id) {
            var serverProductScale = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductScale>(id);
            return new Projector().CreateFrom(serverProductScale);
        }

        public IProductScale GetProductScaleById(Guid id) {
            var productScale = TryGetProductScaleById(id);
            if (productScale == null) {
                throw new EntityNotFoundException(id, typeof(IProductScale));
            }

            return productScale;
        }


        /// <summary>
        /// Product sizes follow the same pattern against the server store.
        /// </summary>
        public IProductSize TryGetProductSizeById(Guid id) {
            var serverProductSize = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductSize>(id);
            return new Projector().CreateFrom(serverProductSize);
        }

        public IProductSize GetProductSizeById(Guid id) {
            var productSize = TryGetProductSizeById(id);
            if (productSize == null) {
                throw new EntityNotFoundException(id, typeof(IProductSize));
            }

            return productSize;
        }


        /// <summary>
        /// The API compound item template is built from the server's IModifierSchema, so an id of a
        /// modifier schema is what this method expects.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id) {
            var serverModifierSchema = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IModifierSchema>(id);
            return new Projector().CreateFrom(serverModifierSchema);
        }

        public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id) {
            // Despite its name, this local holds the projected ICompoundItemTemplate, not the
            // server modifier schema.
            var modifierSchema = TryGetCompoundItemTemplateById(id);
            if (modifierSchema == null) {
                // The reported type is the API ICompoundItemTemplate, not IModifierSchema, so an
                // error names the type the caller asked for.
                throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
            }

            return modifierSchema;
        }


        /// <summary>
        /// Removal types come from the server store and follow the same Try/Get pairing.
        /// </summary>
        public IRemovalType TryGetRemovalTypeById(Guid id) {
            var serverRemovalType = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRemovalType>(id);
            return new Projector().CreateFrom(serverRemovalType);
        }

        public IRemovalType GetRemovalTypeById(Guid id) {
            var removalType = TryGetRemovalTypeById(id);
            if (removalType == null) {
                throw new EntityNotFoundException(id, typeof(IRemovalType));
            }

            return removalType;
        }


        /// <summary>
        /// Delivery orders are read from FrontEntities rather than ServerEntities, as
        /// IDeliveryOrderEntity. The IDeliveryOrder return type is the one fixed by the using
        /// alias, taken from the aliased assembly.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById(Guid id) {
            var deliveryOrderEntity = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(id);
            return new Projector().CreateFrom(deliveryOrderEntity);
        }

        /// <summary>
        /// Throws with typeof(IDeliveryOrder), which resolves through the same alias as the return
        /// type.
        /// </summary>
        public IDeliveryOrder GetDeliveryOrderById(Guid id) {
            var deliveryOrder = TryGetDeliveryOrderById(id);
            if (deliveryOrder == null) {
                throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
            }

            return deliveryOrder;
        }


        /// <summary>
        /// API price categories are built from the server's IClientPriceCategory entities.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id) {
            var serverPriceCategory = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IClientPriceCategory>(id);
            return new Projector().CreateFrom(serverPriceCategory);
        }

        public IPriceCategory GetPriceCategoryById(Guid id) {
            var priceCategory = TryGetPriceCategoryById(id);
            if (priceCategory == null) {
                throw new EntityNotFoundException(id, typeof(IPriceCategory));
            }

            return priceCategory;
        }


        /// <summary>
        /// Discount types are requested from the server store as IBaseDiscountType before
        /// projection into the API IDiscountType.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id) {
            var serverDiscountType = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IBaseDiscountType>(id);
            return new Projector().CreateFrom(serverDiscountType);
        }

        public IDiscountType GetDiscountTypeById(Guid id) {
            var discountType = TryGetDiscountTypeById(id);
            if (discountType == null) {
                throw new EntityNotFoundException(id, typeof(IDiscountType));
            }

            return discountType;
        }


        /// <summary>
        /// Discount cards come from the server store and follow the same Try/Get pairing.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id) {
            var serverDiscountCard = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IDiscountCard>(id);
            return new Projector().CreateFrom(serverDiscountCard);
        }

        public IDiscountCard GetDiscountCardById(Guid id) {
            var discountCard = TryGetDiscountCardById(id);
            if (discountCard == null) {
                throw new EntityNotFoundException(id, typeof(IDiscountCard));
            }

            return discountCard;
        }


        /// <summary>
        /// Kitchen orders live in FrontEntities and use the server type from the Kitchen
        /// sub-namespace, not the API IKitchenOrder of the same name.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById(Guid id) {
            var serverKitchenOrder = ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.Kitchen.IKitchenOrder>(id);
            return new Projector().CreateFrom(serverKitchenOrder);
        }

        public IKitchenOrder GetKitchenOrderById(Guid id) {
            var kitchenOrder = TryGetKitchenOrderById(id);
            if (kitchenOrder == null) {
                throw new EntityNotFoundException(id, typeof(IKitchenOrder));
            }

            return kitchenOrder;
        }


        /// <summary>
        /// An API product stocks list is projected from an IProductStocksContainer held in
        /// FrontEntities; the id is that container's id.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id) {
            var serverProductStocksContainer = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(id);
            return new Projector().CreateFrom(serverProductStocksContainer);
        }

        public IProductStocksList GetProductStocksListById(Guid id) {
            var productStocksList = TryGetProductStocksListById(id);
            if (productStocksList == null) {
                throw new EntityNotFoundException(id, typeof(IProductStocksList));
            }

            return productStocksList;
        }


        /// <summary>
        /// Delivery cancel causes are the first kind here that also has Source helpers, which map
        /// an API object back to its server entity.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id) {
            var serverDeliveryCancelCause = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IDeliveryCancelCause>(id);
            return new Projector().CreateFrom(serverDeliveryCancelCause);
        }

        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id) {
            var deliveryCancelCause = TryGetDeliveryCancelCauseById(id);
            if (deliveryCancelCause == null) {
                throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
            }

            return deliveryCancelCause;
        }

        /// <summary>
        /// Reverse of GetDeliveryCancelCauseById: only the Id of the given object is read, and the
        /// entity returned is whatever the server store currently holds for that id. Its other
        /// properties are ignored.
        /// </summary>
        internal CashServerData.IDeliveryCancelCause GetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause) {
            // A null argument is a caller error and raises ArgumentNullException before any store
            // access, in both the Get and Try forms.
            if (deliveryCancelCause == null) {
                throw new ArgumentNullException("deliveryCancelCause");
            }

            // Uses the same store and type as TryGetDeliveryCancelCauseById, so an object obtained
            // there resolves back to its source here while the store still holds it.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IDeliveryCancelCause>(deliveryCancelCause.Id);
            if (source == null) {
                // Reports the API type IDeliveryCancelCause, matching what the public Get method
                // throws for the same id.
                throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IDeliveryCancelCause));
            }

            return source;
        }

        /// <summary>
        /// Same as the Get form, except a missing entity returns null. A null argument still
        /// throws, so only absence in the store is tolerated.
        /// </summary>
        internal CashServerData.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause) {
            if (deliveryCancelCause == null) {
                throw new ArgumentNullException("deliveryCancelCause");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IDeliveryCancelCause>(deliveryCancelCause.Id);
        }


        /// <summary>
        /// Reserves are read from FrontEntities as IReserveEntity and then projected into the API
        /// IReserve.
        /// </summary>
        public IReserve TryGetReserveById(Guid id) {
            var serverReserveEntity = ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.IReserveEntity>(id);
            return new Projector().CreateFrom(serverReserveEntity);
        }

        /// <summary>
        /// Throws EntityNotFoundException with typeof(IReserve) when the projection is null.
        /// </summary>
        public IReserve GetReserveById(Guid id) {
            var reserve = TryGetReserveById(id);
            if (reserve == null) {
                throw new EntityNotFoundException(id, typeof(IReserve));
            }

            return reserve;
        }

        /// <summary>
        /// Resolves an API reserve back to its IReserveEntity in FrontEntities, the same store the
        /// public lookup reads.
        /// </summary>
        internal CashServerData.IReserveEntity GetReserveSource(IReserve reserve) {
            if (reserve == null) {
                throw new ArgumentNullException("reserve");
            }

            var source = ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.IReserveEntity>(reserve.Id);
            if (source == null) {
                // The exception names IReserve, the API type, even though the lookup was for
                // IReserveEntity.
                throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
            }

            return source;
        }

        /// <summary>
        /// Null for a reserve whose id the front store does not hold; a null reserve argument
        /// throws instead.
        /// </summary>
        internal CashServerData.IReserveEntity TryGetReserveSource(IReserve reserve) {
            if (reserve == null) {
                throw new ArgumentNullException("reserve");
            }

            return ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.IReserveEntity>(reserve.Id);
        }


        /// <summary>
        /// Regions come from the server store; they have both public lookups and Source helpers.
        /// </summary>
        public IRegion TryGetRegionById(Guid id) {
            var serverRegion = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRegion>(id);
            return new Projector().CreateFrom(serverRegion);
        }

        public IRegion GetRegionById(Guid id) {
            var region = TryGetRegionById(id);
            if (region == null) {
                throw new EntityNotFoundException(id, typeof(IRegion));
            }

            return region;
        }

        /// <summary>
        /// Returns the server IRegion for the given API region by its Id. For a Guid g the store
        /// returns null for, this throws EntityNotFoundException(g, typeof(IRegion)), while
        /// TryGetRegionSource returns null.
        /// </summary>
        internal CashServerData.IRegion GetRegionSource(IRegion region) {
            if (region == null) {
                throw new ArgumentNullException("region");
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRegion>(region.Id);
            if (source == null) {
                throw new EntityNotFoundException(region.Id, typeof(IRegion));
            }

            return source;
        }

        /// <summary>
        /// Tolerant form of GetRegionSource; callers must check the result for null.
        /// </summary>
        internal CashServerData.IRegion TryGetRegionSource(IRegion region) {
            if (region == null) {
                throw new ArgumentNullException("region");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRegion>(region.Id);
        }


        /// <summary>
        /// Cities come from the server store and follow the same four-method pattern as regions.
        /// </summary>
        public ICity TryGetCityById(Guid id) {
            var serverCity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICity>(id);
            return new Projector().CreateFrom(serverCity);
        }

        public ICity GetCityById(Guid id) {
            var city = TryGetCityById(id);
            if (city == null) {
                throw new EntityNotFoundException(id, typeof(ICity));
            }

            return city;
        }

        /// <summary>
        /// Maps an API city back to the server ICity by Id and throws when the store has none.
        /// </summary>
        internal CashServerData.ICity GetCitySource(ICity city) {
            if (city == null) {
                throw new ArgumentNullException("city");
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICity>(city.Id);
            if (source == null) {
                throw new EntityNotFoundException(city.Id, typeof(ICity));
            }

            return source;
        }

        /// <summary>
        /// Null when the city id is unknown to the server store; a null argument throws.
        /// </summary>
        internal CashServerData.ICity TryGetCitySource(ICity city) {
            if (city == null) {
                throw new ArgumentNullException("city");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICity>(city.Id);
        }


        /// <summary>
        /// Streets are read from CommonEntities, a third store, as IStreetEntity. Source lookups
        /// below must use the same store to find them.
        /// </summary>
        public IStreet TryGetStreetById(Guid id) {
            var serverStreetEntity = ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.IStreetEntity>(id);
            return new Projector().CreateFrom(serverStreetEntity);
        }

        /// <summary>
        /// Throws with typeof(IStreet) when TryGetStreetById yields null.
        /// </summary>
        public IStreet GetStreetById(Guid id) {
            var street = TryGetStreetById(id);
            if (street == null) {
                throw new EntityNotFoundException(id, typeof(IStreet));
            }

            return street;
        }

        /// <summary>
        /// Looks the street up in CommonEntities, matching TryGetStreetById; looking in
        /// ServerEntities would not find these entities.
        /// </summary>
        internal CashServerData.IStreetEntity GetStreetSource(IStreet street) {
            if (street == null) {
                throw new ArgumentNullException("street");
            }

            var source = ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.IStreetEntity>(street.Id);
            if (source == null) {
                throw new EntityNotFoundException(street.Id, typeof(IStreet));
            }

            return source;
        }

        /// <summary>
        /// Tolerant form: null when CommonEntities has no street with that id.
        /// </summary>
        internal CashServerData.IStreetEntity TryGetStreetSource(IStreet street) {
            if (street == null) {
                throw new ArgumentNullException("street");
            }

            return ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.IStreetEntity>(street.Id);
        }


        /// <summary>
        /// Among these methods clients have only Source helpers. The entity is an ICustomerEntity
        /// in CommonEntities, and the error reports the API type IClient.
        /// </summary>
        internal CashServerData.ICustomerEntity GetClientSource(IClient client) {
            if (client == null) {
                throw new ArgumentNullException("client");
            }

            var source = ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.ICustomerEntity>(client.Id);
            if (source == null) {
                throw new EntityNotFoundException(client.Id, typeof(IClient));
            }

            return source;
        }

        /// <summary>
        /// Returns null for an unknown client id; a null client argument throws.
        /// </summary>
        internal CashServerData.ICustomerEntity TryGetClientSource(IClient client) {
            if (client == null) {
                throw new ArgumentNullException("client");
            }

            return ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.ICustomerEntity>(client.Id);
        }


        /// <summary>
        /// Marketing sources come from the server store; the doubled "Source" in the helper names
        /// below comes from the entity name plus the helper suffix.
        /// </summary>
        public IMarketingSource TryGetMarketingSourceById(Guid id) {
            var serverMarketingSource = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IMarketingSource>(id);
            return new Projector().CreateFrom(serverMarketingSource);
        }

        /// <summary>
        /// Throws with typeof(IMarketingSource) when the projection is null.
        /// </summary>
        public IMarketingSource GetMarketingSourceById(Guid id) {
            var marketingSource = TryGetMarketingSourceById(id);
            if (marketingSource == null) {
                throw new EntityNotFoundException(id, typeof(IMarketingSource));
            }

            return marketingSource;
        }

        /// <summary>
        /// Resolves an API marketing source back to the server entity by Id and throws when it is
        /// missing.
        /// </summary>
        internal CashServerData.IMarketingSource GetMarketingSourceSource(IMarketingSource marketingSource) {
            if (marketingSource == null) {
                throw new ArgumentNullException("marketingSource");
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IMarketingSource>(marketingSource.Id);
            if (source == null) {
                throw new EntityNotFoundException(marketingSource.Id, typeof(IMarketingSource));
            }

            return source;
        }

        /// <summary>
        /// Tolerant form: null when the server store has no entity with that id.
        /// </summary>
        internal CashServerData.IMarketingSource TryGetMarketingSourceSource(IMarketingSource marketingSource) {
            if (marketingSource == null) {
                throw new ArgumentNullException("marketingSource");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IMarketingSource>(marketingSource.Id);
        }


        /// <summary>
        /// Survey items use the server type from the Survey sub-namespace and are projected into
        /// the API ISurveyItem.
        /// </summary>
        public ISurveyItem TryGetSurveyItemById(Guid id) {
            var serverSurveyItem = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.Survey.ISurveyItem>(id);
            return new Projector().CreateFrom(serverSurveyItem);
        }

        public ISurveyItem GetSurveyItemById(Guid id) {
            var surveyItem = TryGetSurveyItemById(id);
            if (surveyItem == null) {
                throw new EntityNotFoundException(id, typeof(ISurveyItem));
            }

            return surveyItem;
        }

        /// <summary>
        /// Maps an API survey item back to the server ISurveyItem by Id and throws when it is
        /// missing.
        /// </summary>
        internal CashServerData.Survey.ISurveyItem GetSurveyItemSource(ISurveyItem surveyItem) {
            if (surveyItem == null) {
                throw new ArgumentNullException("surveyItem");
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.Survey.ISurveyItem>(surveyItem.Id);
            if (source == null) {
                throw new EntityNotFoundException(surveyItem.Id, typeof(ISurveyItem));
            }

            return source;
        }

        /// <summary>
        /// Null for an unknown survey item id; a null argument throws.
        /// </summary>
        internal CashServerData.Survey.ISurveyItem TryGetSurveyItemSource(ISurveyItem surveyItem) {
            if (surveyItem == null) {
                throw new ArgumentNullException("surveyItem");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.Survey.ISurveyItem>(surveyItem.Id);
        }


        /// <summary>
        /// Payment types come from the server store; the Source helpers below read the same store
        /// and type.
        /// </summary>
        public IPaymentType TryGetPaymentTypeById(Guid id) {
            var serverPaymentType = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPaymentType>(id);
            return new Projector().CreateFrom(serverPaymentType);
        }

        public IPaymentType GetPaymentTypeById(Guid id) {
            var paymentType = TryGetPaymentTypeById(id);
            if (paymentType == null) {
                throw new EntityNotFoundException(id, typeof(IPaymentType));
            }

            return paymentType;
        }

        /// <summary>
        /// Resolves an API payment type back to the server IPaymentType by Id and throws
        /// EntityNotFoundException when the store has none.
        /// </summary>
        internal CashServerData.IPaymentType GetPaymentTypeSource(IPaymentType paymentType) {
            if (paymentType == null) {
                throw new ArgumentNullException("paymentType");
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPaymentType>(paymentType.Id);
            if (source == null) {
                throw new EntityNotFoundException(paymentType.Id, typeof(IPaymentType));
            }

            return source;
        }

        /// <summary>
        /// Tolerant form: a null argument throws, while an unknown id returns null for the caller
        /// to handle.
        /// </summary>
        internal CashServerData.IPaymentType TryGetPaymentTypeSource(IPaymentType paymentType) {
            if (paymentType == null) {
                throw new ArgumentNullException("paymentType");
            }

            return ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPaymentType>(paymentType.Id);
        }

    }
}
