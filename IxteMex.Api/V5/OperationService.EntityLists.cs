extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
namespace IxteMex.Api.V5
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IDeliveryOrder = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.ProductStocks;
    using CashServerDataSurvey = Brarovo.CashServer.Services.Data.Survey;
    using IxteMex.Api.V5.Data;
    using IxteMex.Api.V5.Data.Brd;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
    using IxteMex.Api.V5.Data.Kitchen;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
    using IxteMex.Api.V5.Data.Orders;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
    using IxteMex.Api.V5.Data.Organization;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
    using IxteMex.Api.V5.Data.Organization.Sections;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
    using IxteMex.Api.V5.Data.Assortment;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
    using IxteMex.Api.V5.Data.ProductStocks;
    using IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks;
    using IxteMex.Api.V5.Data.Payments;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
    using IxteMex.Api.V5.Data.Security;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
    using IxteMexApiV5::IxteMex.Api.V5.Exceptions;

    /// <summary>
    /// Object for interacting with operational part of Front.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IOperationService, IDisposable
    {
        #region Getters

        #region OperationProduction

        #region Customers

        /// <summary>
        /// Looks up a customer by id and projects it for plug-ins. The result of
        /// Projector.CreateFrom is handed back unchecked, so a missing customer comes out as
        /// whatever the projector makes of a missing source; GetClientById relies on that being
        /// null.
        /// </summary>
        public IClient TryGetClientById(Guid id)
        {
            // Customers are read from CommonEntities, whereas the other id lookups in this class
            // read ServerEntities.
            var customer = Services.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
            return new Projector().CreateFrom(customer);
        }

        /// <summary>
        /// Throwing counterpart of TryGetClientById: a null result becomes EntityNotFoundException
        /// carrying the id and the plug-in type IClient, not the server entity type.
        /// </summary>
        public IClient GetClientById(Guid id)
        {
            var client = TryGetClientById(id);
            if (client == null)
                throw new EntityNotFoundException(id, typeof(IClient));
            return client;
        }

        #endregion

#if REPEAT_OF_OPERATIONSERVICE_BYIDS // the id lookups of marketing sources, survey items and payment types are built from OperationService.ByIds.cs
        #region MarketingSource

        /// <summary>
        /// Id lookup over ServerEntities; unlike GetMarketingSources, it does not filter on
        /// deletion here, so whether a deleted source is returned depends on TryGet.
        /// </summary>
        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            var marketingSource = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
            return new Projector().CreateFrom(marketingSource);
        }

        /// <summary>
        /// Throws EntityNotFoundException when TryGetMarketingSourceById yields null.
        /// </summary>
        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            var marketingSource = TryGetMarketingSourceById(id);
            if (marketingSource == null)
                throw new EntityNotFoundException(id, typeof(IMarketingSource));
            return marketingSource;
        }

        #endregion

        #region SurveyItem

        /// <summary>
        /// Survey items come from the Survey data namespace, aliased as CashServerDataSurvey to
        /// keep its ISurveyItem apart from the plug-in ISurveyItem.
        /// </summary>
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            var surveyItem = Services.ServerEntities.TryGet<CashServerDataSurvey.ISurveyItem>(id);
            return new Projector().CreateFrom(surveyItem);
        }

        /// <summary>
        /// Throws EntityNotFoundException when TryGetSurveyItemById yields null.
        /// </summary>
        public ISurveyItem GetSurveyItemById(Guid id)
        {
            var surveyItem = TryGetSurveyItemById(id);
            if (surveyItem == null)
                throw new EntityNotFoundException(id, typeof(ISurveyItem));
            return surveyItem;
        }

        #endregion

        #region Payments

        /// <summary>
        /// Id lookup over ServerEntities, projected to the plug-in IPaymentType.
        /// </summary>
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            var paymentType = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
            return new Projector().CreateFrom(paymentType);
        }

        /// <summary>
        /// Throws EntityNotFoundException when TryGetPaymentTypeById yields null.
        /// </summary>
        public IPaymentType GetPaymentTypeById(Guid id)
        {
            var paymentType = TryGetPaymentTypeById(id);
            if (paymentType == null)
                throw new EntityNotFoundException(id, typeof(IPaymentType));
            return paymentType;
        }

        #endregion
#endif

        #endregion

        #region MetaEntiry

        #region Security

        /// <summary>
        /// Every list getter below builds one Projector, projects each entity and copies the result
        /// with ToList, so the caller gets a list that later changes to the entity store do not
        /// alter. An empty store yields an empty list, never null.
        /// </summary>
        public IReadOnlyList<IUser> GetUsers()
        {
            var projector = new Projector();
            // GetAllNotDeleted leaves out soft-deleted users.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region Organization

        public IReadOnlyList<ITable> GetTables()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<ISectionSchema> GetSectionSchemas()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSectionSchema>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IConception> GetConceptions()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IConception>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IOrderType> GetOrderTypes()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #region RestaurantSection

        /// <summary>
        /// Resolves the server-side section behind the plug-in object and projects its schema. A
        /// null argument throws ArgumentNullException before any lookup; a section that cannot be
        /// resolved is reported by GetRestaurantSectionSource.
        /// </summary>
        public ISectionSchema GetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var projector = new Projector();
            return projector.CreateFrom(restaurantSectionSource.SectionSchema);
        }

        /// <summary>
        /// Same as GetSectionSchemaByRestaurantSection, but an unresolved section returns null
        /// instead of failing. A null argument still throws.
        /// </summary>
        public ISectionSchema TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
            if (restaurantSectionSource == null) return null;
            var projector = new Projector();
            return projector.CreateFrom(restaurantSectionSource.SectionSchema);
        }

        #endregion

        #region OrderType

        /// <summary>
        /// Returns only deleted order types.
        /// </summary>
        /// <returns>List of deleted order types data.</returns>
        public IReadOnlyList<IOrderType> GetDeletedOrderTypes()
        {
            var projector = new Projector();
            // GetAll is used here, not GetAllNotDeleted, because the filter keeps exactly the
            // entities that GetOrderTypes leaves out. Together the two methods cover every order
            // type once.
            return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>()
                .Where(e => e.Deleted)
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #endregion

        #region Assortment

        public IReadOnlyList<IProductGroup> GetProductGroups()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductCategory> GetProductCategories()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductScale> GetProductScales()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductSize> GetProductSizes()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #region Product

        public IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates()
        {
            var projector = new Projector();
            // Compound item templates are projected from the server's modifier schemas.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Resolves the server-side product and projects its parent group. An unresolved product is
        /// reported by GetProductSource; the argument must not be null.
        /// </summary>
        public IProductGroup GetParentByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = GetProductSource(product);
            var projector = new Projector();
            return projector.CreateFrom(productSource.Parent);
        }

        /// <summary>
        /// Null-returning variant: an unresolved product gives null rather than failing. A null
        /// argument still throws.
        /// </summary>
        public IProductGroup TryGetParentByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = TryGetProductSource(product);
            if (productSource == null) return null;
            var projector = new Projector();
            return projector.CreateFrom(productSource.Parent);
        }

        /// <summary>
        /// There is no Try variant; an unresolved product is reported by GetProductSource. A
        /// product with no simple modifiers yields an empty list.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> GetSimpleModifiersByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.SimpleModifiers.Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #endregion

        #region Orders

        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders()
        {
            var projector = new Projector();
            // Delivery orders, kitchen orders, stock lists and reserves come from FrontEntities
            // through GetAll, with no deletion filter, unlike the reference data read from
            // ServerEntities.
            return Services.FrontEntities.GetAll<IDeliveryOrderEntity>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IPriceCategory> GetPriceCategories()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDiscountType> GetDiscountTypes()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDiscountCard> GetDiscountCards()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region Kitchen

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders()
        {
            var projector = new Projector();
            // The server kitchen order type is fully qualified because the plug-in IKitchenOrder
            // from Data.Kitchen has the same name.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region ProductStocks

        public IReadOnlyList<IProductStocksList> GetProductStocksLists()
        {
            var projector = new Projector();
            // Each stock container becomes one plug-in stock list.
            return Services.FrontEntities.GetAll<IProductStocksContainer>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region Brd

        public IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses()
        {
            var projector = new Projector();
            // Only cancel causes that are not deleted are listed.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IReserve> GetReserves()
        {
            var projector = new Projector();
            // Reserves are read unfiltered from FrontEntities.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IReserveEntity>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IRegion> GetRegions()
        {
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IMarketingSource> GetMarketingSources()
        {
            var projector = new Projector();
            // Listing excludes deleted sources, while TryGetMarketingSourceById reads by id
            // without that filter.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<ISurveyItem> GetSurveyItems()
        {
            var projector = new Projector();
            // Listing excludes deleted items, while TryGetSurveyItemById reads by id without that
            // filter.
            return Services.ServerEntities.GetAllNotDeleted<CashServerDataSurvey.ISurveyItem>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region Payments

        public IReadOnlyList<IPaymentType> GetPaymentTypes()
        {
            var projector = new Projector();
            // Listing excludes deleted payment types, while TryGetPaymentTypeById reads by id
            // without that filter.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        #endregion

        #endregion

        #endregion
    }
}
