/*
 * Converts between the V6 API's entity objects and the cash server's own entities, matching them
 * by Guid id. Internal Get…Source and TryGet…Source methods take an API object, reject null with
 * ArgumentNullException, and look up its Id in one of three server stores (ServerEntities,
 * CommonEntities or FrontEntities), chosen per entity type. The Get form throws
 * EntityNotFoundException tagged with the API interface type, while the Try form returns null.
 * Public TryGet…ById methods read a server entity by Guid from the matching store and pass it to a
 * new Projector to build the API view. Each Get…ById calls its Try sibling and turns a null result
 * into EntityNotFoundException.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using ServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using Projector = IxteMex.Api.V6.Data.Projector;
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
    #region Service

    /// <summary>
    /// Инфраструктурная компонента, в которую выделим все, что связано с преобразованием
    /// данных из Api в Сервер и обратно, доступ к серверу
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region BrdData

        /// <summary>
        /// Resolves an API delivery cancel cause to the server entity with the same Id in
        /// ServerEntities. Like every Get…Source here, it throws when the entity is absent; its Try
        /// sibling below returns null instead.
        /// </summary>
        internal ServerData.IDeliveryCancelCause GetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause)
        {
            // The null check comes before any lookup, so a null argument surfaces as
            // ArgumentNullException rather than a NullReferenceException when reading Id.
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            // Only the Id of the API object takes part in the lookup. Its other properties are not
            // compared with the server entity.
            var result = Services.ServerEntities.TryGet<ServerData.IDeliveryCancelCause>(deliveryCancelCause.Id);
            if (result == null)
            {
                // The exception names the API interface type, not the server type, so it reports
                // the kind of object the caller passed in.
                throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IDeliveryCancelCause));
            }
            return result;
        }

        /// <summary>
        /// CanBeNull covers only the result for an unknown id. A null argument still throws,
        /// exactly as in the Get form.
        /// </summary>
        [CanBeNull]
        internal ServerData.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause)
        {
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            // Same store and server type as GetDeliveryCancelCauseSource, without the not-found
            // check.
            return Services.ServerEntities.TryGet<ServerData.IDeliveryCancelCause>(deliveryCancelCause.Id);
        }

        /// <summary>
        /// Reserves are read from FrontEntities, unlike the cancel causes, regions and cities,
        /// which use ServerEntities. TryGetReserveById further down uses the same store and type.
        /// </summary>
        internal ServerData.IReserveEntity GetReserveSource(IReserve reserve)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            var result = Services.FrontEntities.TryGet<ServerData.IReserveEntity>(reserve.Id);
            if (result == null)
            {
                // Reported as IReserve, the API type, although the lookup asks for IReserveEntity.
                throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
            }
            return result;
        }

        /// <summary>
        /// Returns null for an unknown id; throws only when the reserve argument itself is null.
        /// </summary>
        [CanBeNull]
        internal ServerData.IReserveEntity TryGetReserveSource(IReserve reserve)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            return Services.FrontEntities.TryGet<ServerData.IReserveEntity>(reserve.Id);
        }

        /// <summary>
        /// Regions come from ServerEntities. Example: given a region whose Id G has no entry there,
        /// this method throws EntityNotFoundException(G, typeof(IRegion)), while TryGetRegionSource
        /// returns null for the same input.
        /// </summary>
        internal ServerData.IRegion GetRegionSource(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            var result = Services.ServerEntities.TryGet<ServerData.IRegion>(region.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(region.Id, typeof(IRegion));
            }
            return result;
        }

        [CanBeNull]
        internal ServerData.IRegion TryGetRegionSource(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            return Services.ServerEntities.TryGet<ServerData.IRegion>(region.Id);
        }

        /// <summary>
        /// Cities follow the same pattern as regions and also use ServerEntities.
        /// </summary>
        internal ServerData.ICity GetCitySource(ICity city)
        {
            if (city == null)
            {
                throw new ArgumentNullException(nameof(city));
            }
            var result = Services.ServerEntities.TryGet<ServerData.ICity>(city.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(city.Id, typeof(ICity));
            }
            return result;
        }

        [CanBeNull]
        internal ServerData.ICity TryGetCitySource(ICity city)
        {
            if (city == null)
            {
                throw new ArgumentNullException(nameof(city));
            }
            return Services.ServerEntities.TryGet<ServerData.ICity>(city.Id);
        }

        /// <summary>
        /// Streets are looked up in CommonEntities as IStreetEntity. TryGetStreetById below reads
        /// the same store, so changing one without the other would make the two disagree about
        /// which streets exist.
        /// </summary>
        internal ServerData.IStreetEntity GetStreetSource(IStreet street)
        {
            if (street == null)
            {
                throw new ArgumentNullException(nameof(street));
            }
            var result = Services.CommonEntities.TryGet<ServerData.IStreetEntity>(street.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(street.Id, typeof(IStreet));
            }
            return result;
        }

        /// <summary>
        /// Null-returning counterpart of GetStreetSource, reading the same CommonEntities store.
        /// </summary>
        [CanBeNull]
        internal ServerData.IStreetEntity TryGetStreetSource(IStreet street)
        {
            if (street == null)
            {
                throw new ArgumentNullException(nameof(street));
            }
            return Services.CommonEntities.TryGet<ServerData.IStreetEntity>(street.Id);
        }

        #endregion

        #region CommonData

        /// <summary>
        /// An API client maps to a server ICustomerEntity held in CommonEntities. The not-found
        /// exception still reports IClient.
        /// </summary>
        internal ServerData.ICustomerEntity GetClientSource(IClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            var result = Services.CommonEntities.TryGet<ServerData.ICustomerEntity>(client.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(client.Id, typeof(IClient));
            }
            return result;
        }

        /// <summary>
        /// Same CommonEntities lookup as GetClientSource; an unknown client id yields null instead
        /// of an exception.
        /// </summary>
        [CanBeNull]
        internal ServerData.ICustomerEntity TryGetClientSource(IClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            return Services.CommonEntities.TryGet<ServerData.ICustomerEntity>(client.Id);
        }

        /// <summary>
        /// The doubled "Source" in the name comes from applying the Get…Source pattern to
        /// IMarketingSource. The lookup is in ServerEntities.
        /// </summary>
        internal ServerData.IMarketingSource GetMarketingSourceSource(IMarketingSource marketingSource)
        {
            if (marketingSource == null)
            {
                throw new ArgumentNullException(nameof(marketingSource));
            }
            var result = Services.ServerEntities.TryGet<ServerData.IMarketingSource>(marketingSource.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(marketingSource.Id, typeof(IMarketingSource));
            }
            return result;
        }

        [CanBeNull]
        internal ServerData.IMarketingSource TryGetMarketingSourceSource(IMarketingSource marketingSource)
        {
            if (marketingSource == null)
            {
                throw new ArgumentNullException(nameof(marketingSource));
            }
            return Services.ServerEntities.TryGet<ServerData.IMarketingSource>(marketingSource.Id);
        }

        /// <summary>
        /// Survey items resolve to the server type in the Survey sub-namespace, stored in
        /// ServerEntities.
        /// </summary>
        internal ServerData.Survey.ISurveyItem GetSurveyItemSource(ISurveyItem surveyItem)
        {
            if (surveyItem == null)
            {
                throw new ArgumentNullException(nameof(surveyItem));
            }
            var result = Services.ServerEntities.TryGet<ServerData.Survey.ISurveyItem>(surveyItem.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(surveyItem.Id, typeof(ISurveyItem));
            }
            return result;
        }

        [CanBeNull]
        internal ServerData.Survey.ISurveyItem TryGetSurveyItemSource(ISurveyItem surveyItem)
        {
            if (surveyItem == null)
            {
                throw new ArgumentNullException(nameof(surveyItem));
            }
            return Services.ServerEntities.TryGet<ServerData.Survey.ISurveyItem>(surveyItem.Id);
        }

        #endregion

        #region PaymentData

        /// <summary>
        /// Payment types resolve through ServerEntities; a missing id throws, reported as
        /// IPaymentType.
        /// </summary>
        internal ServerData.IPaymentType GetPaymentTypeSource(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            var result = Services.ServerEntities.TryGet<ServerData.IPaymentType>(paymentType.Id);
            if (result == null)
            {
                throw new EntityNotFoundException(paymentType.Id, typeof(IPaymentType));
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetPaymentTypeSource, returning null for an unknown id.
        /// </summary>
        [CanBeNull]
        internal ServerData.IPaymentType TryGetPaymentTypeSource(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            return Services.ServerEntities.TryGet<ServerData.IPaymentType>(paymentType.Id);
        }

        #endregion

        #region IDonationType, ICashRegisterInfo

        /// <summary>
        /// As V7's: donation types and cash registers are read from ServerEntities by the API
        /// entity's id; a missing id throws.
        /// </summary>
        internal ServerData.IDonationType GetDonationTypeSource(IDonationType donationType)
        {
            // Unbraced form, but the same null guard as the methods above.
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            var result = Services.ServerEntities.TryGet<ServerData.IDonationType>(donationType.Id);
            if (result == null)
                throw new EntityNotFoundException(donationType.Id, typeof(IDonationType));
            return result;
        }

        /// <summary>
        /// The parameter type is written in full through the V6 alias because the Device namespace
        /// is not among the imports. The API cash register info maps to the server ICashRegister.
        /// </summary>
        internal ServerData.ICashRegister GetCashRegisterInfoSource(IxteMexApiV6::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));
            var result = Services.ServerEntities.TryGet<ServerData.ICashRegister>(cashRegisterInfo.Id);
            // The exception type argument repeats the full alias path so that it names the V6 API
            // interface.
            if (result == null)
                throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMexApiV6::IxteMex.Api.Data.Device.ICashRegisterInfo));
            return result;
        }

        #endregion

        #region Interface implementation

        #region Security

        /// <summary>
        /// For an unknown id, the server lookup result goes to CreateFrom without a null check, so
        /// the projection itself decides what comes back. A new Projector is created on each call.
        /// </summary>
        public IUser TryGetUserById(Guid id)
        {
            var user = Services.ServerEntities.TryGet<ServerData.IUser>(id);
            return new Projector().CreateFrom(user);
        }

        /// <summary>
        /// Builds on TryGetUserById, so a change to its store or projection also changes this
        /// method. A null projection becomes EntityNotFoundException with typeof(IUser).
        /// </summary>
        public IUser GetUserById(Guid id)
        {
            var user = TryGetUserById(id);
            if (user == null)
            {
                throw new EntityNotFoundException(id, typeof(IUser));
            }
            return user;
        }

        #endregion

        #region Organization

        /// <summary>
        /// Tables are read from ServerEntities and projected; a null projection is left to
        /// GetTableById to handle.
        /// </summary>
        public ITable TryGetTableById(Guid id)
        {
            var table = Services.ServerEntities.TryGet<ServerData.ITable>(id);
            return new Projector().CreateFrom(table);
        }

        public ITable GetTableById(Guid id)
        {
            var table = TryGetTableById(id);
            if (table == null)
            {
                throw new EntityNotFoundException(id, typeof(ITable));
            }
            return table;
        }

        /// <summary>
        /// The API section schema is projected from the server IRestaurantSectionSchema, so an id
        /// must belong to a restaurant section schema to be found.
        /// </summary>
        public ISectionSchema TryGetSectionSchemaById(Guid id)
        {
            var sectionSchema = Services.ServerEntities.TryGet<ServerData.IRestaurantSectionSchema>(id);
            return new Projector().CreateFrom(sectionSchema);
        }

        /// <summary>
        /// Throws with typeof(ISectionSchema), the API name, not the server
        /// IRestaurantSectionSchema.
        /// </summary>
        public ISectionSchema GetSectionSchemaById(Guid id)
        {
            var sectionSchema = TryGetSectionSchemaById(id);
            if (sectionSchema == null)
            {
                throw new EntityNotFoundException(id, typeof(ISectionSchema));
            }
            return sectionSchema;
        }

        /// <summary>
        /// Conceptions come from ServerEntities; the result is whatever the projector builds,
        /// possibly null.
        /// </summary>
        public IConception TryGetConceptionById(Guid id)
        {
            var conception = Services.ServerEntities.TryGet<ServerData.IConception>(id);
            return new Projector().CreateFrom(conception);
        }

        public IConception GetConceptionById(Guid id)
        {
            var conception = TryGetConceptionById(id);
            if (conception == null)
            {
                throw new EntityNotFoundException(id, typeof(IConception));
            }
            return conception;
        }

        /// <summary>
        /// Order types are read from ServerEntities and projected in the same way.
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id)
        {
            var orderType = Services.ServerEntities.TryGet<ServerData.IOrderType>(id);
            return new Projector().CreateFrom(orderType);
        }

        public IOrderType GetOrderTypeById(Guid id)
        {
            var orderType = TryGetOrderTypeById(id);
            if (orderType == null)
            {
                throw new EntityNotFoundException(id, typeof(IOrderType));
            }
            return orderType;
        }

        #endregion

        #region Assortment

        /// <summary>
        /// Products, like all of the assortment lookups below, come from ServerEntities.
        /// </summary>
        public IProduct TryGetProductById(Guid id)
        {
            var product = Services.ServerEntities.TryGet<ServerData.IProduct>(id);
            return new Projector().CreateFrom(product);
        }

        public IProduct GetProductById(Guid id)
        {
            var product = TryGetProductById(id);
            if (product == null)
            {
                throw new EntityNotFoundException(id, typeof(IProduct));
            }
            return product;
        }

        /// <summary>
        /// Product groups are read by id and projected; the Get form throws for a null result.
        /// </summary>
        public IProductGroup TryGetProductGroupById(Guid id)
        {
            var productGroup = Services.ServerEntities.TryGet<ServerData.IProductGroup>(id);
            return new Projector().CreateFrom(productGroup);
        }

        public IProductGroup GetProductGroupById(Guid id)
        {
            var productGroup = TryGetProductGroupById(id);
            if (productGroup == null)
            {
                throw new EntityNotFoundException(id, typeof(IProductGroup));
            }
            return productGroup;
        }

        /// <summary>
        /// Product categories follow the same Try/Get pairing as products.
        /// </summary>
        public IProductCategory TryGetProductCategoryById(Guid id)
        {
            var productCategory = Services.ServerEntities.TryGet<ServerData.IProductCategory>(id);
            return new Projector().CreateFrom(productCategory);
        }

        public IProductCategory GetProductCategoryById(Guid id)
        {
            var productCategory = TryGetProductCategoryById(id);
            if (productCategory == null)
            {
                throw new EntityNotFoundException(id, typeof(IProductCategory));
            }
            return productCategory;
        }

        /// <summary>
        /// Product scales use the same read-then-project path.
        /// </summary>
        public IProductScale TryGetProductScaleById(Guid id)
        {
            var productScale = Services.ServerEntities.TryGet<ServerData.IProductScale>(id);
            return new Projector().CreateFrom(productScale);
        }

        public IProductScale GetProductScaleById(Guid id)
        {
            var productScale = TryGetProductScaleById(id);
            if (productScale == null)
            {
                throw new EntityNotFoundException(id, typeof(IProductScale));
            }
            return productScale;
        }

        /// <summary>
        /// Product sizes use the same path, read from ServerEntities.
        /// </summary>
        public IProductSize TryGetProductSizeById(Guid id)
        {
            var productSize = Services.ServerEntities.TryGet<ServerData.IProductSize>(id);
            return new Projector().CreateFrom(productSize);
        }

        public IProductSize GetProductSizeById(Guid id)
        {
            var productSize = TryGetProductSizeById(id);
            if (productSize == null)
            {
                throw new EntityNotFoundException(id, typeof(IProductSize));
            }
            return productSize;
        }
        /// <summary>
        /// A compound item template is projected from the server IModifierSchema with the same id.
        /// There is no separate template store.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            var modifierSchema = Services.ServerEntities.TryGet<ServerData.IModifierSchema>(id);
            return new Projector().CreateFrom(modifierSchema);
        }

        /// <summary>
        /// Reports ICompoundItemTemplate in the exception, although the lookup is for
        /// IModifierSchema.
        /// </summary>
        public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            var compoundItemTemplate = TryGetCompoundItemTemplateById(id);
            if (compoundItemTemplate == null)
            {
                throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
            }
            return compoundItemTemplate;
        }

        #endregion

        #region Orders

        /// <summary>
        /// Removal types are read from ServerEntities; a null projection passes through to the Get
        /// form below.
        /// </summary>
        public IRemovalType TryGetRemovalTypeById(Guid id)
        {
            var removalType = Services.ServerEntities.TryGet<ServerData.IRemovalType>(id);
            return new Projector().CreateFrom(removalType);
        }

        public IRemovalType GetRemovalTypeById(Guid id)
        {
            var removalType = TryGetRemovalTypeById(id);
            if (removalType == null)
            {
                throw new EntityNotFoundException(id, typeof(IRemovalType));
            }
            return removalType;
        }

        /// <summary>
        /// Delivery orders are read from FrontEntities as IDeliveryOrderEntity in the Deliveries
        /// sub-namespace, not from ServerEntities.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            var delivery = Services.FrontEntities.TryGet<ServerData.Deliveries.IDeliveryOrderEntity>(id);
            return new Projector().CreateFrom(delivery);
        }

        /// <summary>
        /// Throws with typeof(IDeliveryOrder) when the Try form returns null.
        /// </summary>
        public IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            var delivery = TryGetDeliveryOrderById(id);
            if (delivery == null)
            {
                throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
            }
            return delivery;
        }

        /// <summary>
        /// The API price category is projected from the server IClientPriceCategory.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            var priceCategory = Services.ServerEntities.TryGet<ServerData.IClientPriceCategory>(id);
            return new Projector().CreateFrom(priceCategory);
        }

        public IPriceCategory GetPriceCategoryById(Guid id)
        {
            var priceCategory = TryGetPriceCategoryById(id);
            if (priceCategory == null)
            {
                throw new EntityNotFoundException(id, typeof(IPriceCategory));
            }
            return priceCategory;
        }

        /// <summary>
        /// Discount types are queried as the server base interface IBaseDiscountType.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id)
        {
            var discountType = Services.ServerEntities.TryGet<ServerData.IBaseDiscountType>(id);
            return new Projector().CreateFrom(discountType);
        }

        public IDiscountType GetDiscountTypeById(Guid id)
        {
            var discountType = TryGetDiscountTypeById(id);
            if (discountType == null)
            {
                throw new EntityNotFoundException(id, typeof(IDiscountType));
            }
            return discountType;
        }

        /// <summary>
        /// Discount cards are read from ServerEntities and projected to IDiscountCard.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id)
        {
            var discountCard = Services.ServerEntities.TryGet<ServerData.IDiscountCard>(id);
            return new Projector().CreateFrom(discountCard);
        }

        public IDiscountCard GetDiscountCardById(Guid id)
        {
            var discountCard = TryGetDiscountCardById(id);
            if (discountCard == null)
            {
                throw new EntityNotFoundException(id, typeof(IDiscountCard));
            }
            return discountCard;
        }

        #endregion

        #region Kitchen

        /// <summary>
        /// Kitchen orders come from FrontEntities, typed as the server Kitchen.IKitchenOrder; the
        /// projector maps that to the API IKitchenOrder of the same short name.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            var kitchenOrder = Services.FrontEntities.TryGet<ServerData.Kitchen.IKitchenOrder>(id);
            return new Projector().CreateFrom(kitchenOrder);
        }

        /// <summary>
        /// Throws with the API IKitchenOrder type imported from the V6 Kitchen namespace.
        /// </summary>
        public IKitchenOrder GetKitchenOrderById(Guid id)
        {
            var kitchenOrder = TryGetKitchenOrderById(id);
            if (kitchenOrder == null)
            {
                throw new EntityNotFoundException(id, typeof(IKitchenOrder));
            }
            return kitchenOrder;
        }

        #endregion

        #region ProductStocks

        /// <summary>
        /// The API product stocks list is projected from a server IProductStocksContainer in
        /// FrontEntities.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id)
        {
            var productStocksContainer = Services.FrontEntities.TryGet<ServerData.ProductStocks.IProductStocksContainer>(id);
            return new Projector().CreateFrom(productStocksContainer);
        }

        public IProductStocksList GetProductStocksListById(Guid id)
        {
            var productStocksList = TryGetProductStocksListById(id);
            if (productStocksList == null)
            {
                throw new EntityNotFoundException(id, typeof(IProductStocksList));
            }
            return productStocksList;
        }

        #endregion

        #region BrdData

        /// <summary>
        /// These public lookups use the same stores and server types as the internal Source methods
        /// at the top: cancel causes, regions and cities from ServerEntities, reserves from
        /// FrontEntities, and streets from CommonEntities.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            var deliveryCancelCause = Services.ServerEntities.TryGet<ServerData.IDeliveryCancelCause>(id);
            return new Projector().CreateFrom(deliveryCancelCause);
        }

        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            var deliveryCancelCause = TryGetDeliveryCancelCauseById(id);
            if (deliveryCancelCause == null)
            {
                throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
            }
            return deliveryCancelCause;
        }

        /// <summary>
        /// Reads IReserveEntity from FrontEntities, the same store GetReserveSource uses.
        /// </summary>
        public IReserve TryGetReserveById(Guid id)
        {
            var reserve = Services.FrontEntities.TryGet<ServerData.IReserveEntity>(id);
            return new Projector().CreateFrom(reserve);
        }

        public IReserve GetReserveById(Guid id)
        {
            var reserve = TryGetReserveById(id);
            if (reserve == null)
            {
                throw new EntityNotFoundException(id, typeof(IReserve));
            }
            return reserve;
        }

        /// <summary>
        /// Regions are read from ServerEntities, as in GetRegionSource.
        /// </summary>
        public IRegion TryGetRegionById(Guid id)
        {
            var region = Services.ServerEntities.TryGet<ServerData.IRegion>(id);
            return new Projector().CreateFrom(region);
        }

        public IRegion GetRegionById(Guid id)
        {
            var region = TryGetRegionById(id);
            if (region == null)
            {
                throw new EntityNotFoundException(id, typeof(IRegion));
            }
            return region;
        }

        /// <summary>
        /// Cities are read from ServerEntities, as in GetCitySource.
        /// </summary>
        public ICity TryGetCityById(Guid id)
        {
            var city = Services.ServerEntities.TryGet<ServerData.ICity>(id);
            return new Projector().CreateFrom(city);
        }

        public ICity GetCityById(Guid id)
        {
            var city = TryGetCityById(id);
            if (city == null)
            {
                throw new EntityNotFoundException(id, typeof(ICity));
            }
            return city;
        }

        /// <summary>
        /// Streets are read from CommonEntities as IStreetEntity, as in GetStreetSource.
        /// </summary>
        public IStreet TryGetStreetById(Guid id)
        {
            var street = Services.CommonEntities.TryGet<ServerData.IStreetEntity>(id);
            return new Projector().CreateFrom(street);
        }

        /// <summary>
        /// Throws with typeof(IStreet) when the projection is null.
        /// </summary>
        public IStreet GetStreetById(Guid id)
        {
            var street = TryGetStreetById(id);
            if (street == null)
            {
                throw new EntityNotFoundException(id, typeof(IStreet));
            }
            return street;
        }

        #endregion

        #endregion
    }

    #endregion
}
