extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.V6.Data.Brd;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Kitchen;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V6.Data.Security;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
    sealed internal partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Получение клиента по ID
        /// </summary>
        /// <param name="id"> ID клиента</param>
        /// <returns>Объект клиента</returns>
        public IClient TryGetClientById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.IClient result;
            // Clients are looked up in CommonEntities, while the other lookups by id here use
            // ServerEntities.
            var item = Services.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
            // The projection is returned as is; GetClientById treats a null result as the sign
            // that no client has this id.
            result = new Data.Projector().CreateFrom(item);
            return result;
        }

        public IClient GetClientById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.IClient result = TryGetClientById(id);
            // Turns the nullable Try result into an EntityNotFoundException that names both the id
            // and the IClient type, so callers that require the client never see null.
            if (result == null)
                throw new EntityNotFoundException(id, typeof(IClient));
            return result;
        }

        /// <summary>
        /// Получение источника маркетинга по ID
        /// </summary>
        /// <param name="id"> ID источника маркетинга</param>
        /// <returns>Объект источника маркетинга</returns>
        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource result;
            var item = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
            result = new Data.Projector().CreateFrom(item);
            return result;
        }

        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource result = TryGetMarketingSourceById(id);
            // Same contract as GetClientById: a null from the Try variant becomes
            // EntityNotFoundException for IMarketingSource.
            if (result == null)
                throw new EntityNotFoundException(id, typeof(IMarketingSource));
            return result;
        }

        /// <summary>
        /// Получение записи в анкете по ID
        /// </summary>
        /// <param name="id"> ID записи в анкете</param>
        /// <returns>Объект записи в анкете</returns>
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem result;
            var item = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
            result = new Data.Projector().CreateFrom(item);
            return result;
        }

        public ISurveyItem GetSurveyItemById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem result = TryGetSurveyItemById(id);
            if (result == null)
                throw new EntityNotFoundException(id, typeof(ISurveyItem));
            return result;
        }

        /// <summary>
        /// Получение типа оплаты по ID
        /// </summary>
        /// <param name="id"> ID типа оплаты</param>
        /// <returns>Объект типа оплаты</returns>
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType result;
            var item = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
            result = new Data.Projector().CreateFrom(item);
            return result;
        }

        public IPaymentType GetPaymentTypeById(Guid id)
        {
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType result = TryGetPaymentTypeById(id);
            if (result == null)
                throw new EntityNotFoundException(id, typeof(IPaymentType));
            return result;
        }
        
        public IReadOnlyList<IUser> GetUsers()
        {
            var projector = new Data.Projector();
            // One projector is reused for every item in the call. ToList builds the list at call
            // time, so callers get a fixed snapshot that later changes to the store do not alter.
            // Entities marked deleted are left out.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.ITable> GetTables()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<ISectionSchema> GetSectionSchemas()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSectionSchema>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IConception> GetConceptions()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IConception>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IOrderType> GetOrderTypes()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IOrderType> GetDeletedOrderTypes()
        {
            var projector = new Data.Projector();
            // Reverse of GetOrderTypes: GetAll also returns deleted entries, and only those with
            // Deleted set are kept here, so this list holds exactly the order types that
            // GetOrderTypes leaves out.
            return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).
                Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductGroup> GetProductGroups()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductCategory> GetProductCategories()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductScale> GetProductScales()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductSize> GetProductSizes()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates()
        {
            var projector = new Data.Projector();
            // Compound item templates are built from IModifierSchema entities.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders()
        {
            var projector = new Data.Projector();
            // Front-side entities are read with GetAll, so no deleted filter is applied here,
            // unlike the server-side lists that use GetAllNotDeleted.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IPriceCategory> GetPriceCategories()
        {
            var projector = new Data.Projector();
            // Price categories come from IClientPriceCategory entities.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDiscountType> GetDiscountTypes()
        {
            var projector = new Data.Projector();
            // Discount types are listed through the IBaseDiscountType entity type.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDiscountCard> GetDiscountCards()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders()
        {
            var projector = new Data.Projector();
            // Read with GetAll from FrontEntities like deliveries, so every kitchen order in that
            // store is returned without a deleted check.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IProductStocksList> GetProductStocksLists()
        {
            var projector = new Data.Projector();
            // Stock containers come from FrontEntities with GetAll and are not filtered by a
            // deleted flag.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IReserve> GetReserves()
        {
            var projector = new Data.Projector();
            // Bookings are taken from FrontEntities with GetAll, so no deleted filter applies.
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IReserveEntity>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IRegion> GetRegions()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<ICity> GetCities()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        public IReadOnlyList<IMarketingSource> GetMarketingSources()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        public IReadOnlyList<ISurveyItem> GetSurveyItems()
        {
            var projector = new Data.Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        public IReadOnlyList<IPaymentType> GetPaymentTypes()
        {
            var projector = new Data.Projector();
            // Unlike TryGetPaymentTypeById, which does not filter on a deleted flag, this list
            // leaves out payment types marked deleted.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

        #region Implementation of IOperationService

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        /// <summary>
        /// Получение схемы по секции
        /// </summary>
        /// <param name="restaurantSection">Секция, для которой необходимо получить схему</param>
        /// <returns>Схема</returns>
        public ISectionSchema GetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");
            // SectionSchema is read directly from the resolved source; what happens for an unknown
            // section is decided by GetRestaurantSectionSource.
            var source = GetRestaurantSectionSource(restaurantSection);
            return new Data.Projector().CreateFrom(source.SectionSchema);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        /// <summary>
        /// Получение схемы по секции
        /// </summary>
        /// <param name="restaurantSection">Секция, для которой необходимо получить схему</param>
        /// <returns>Схема</returns>
        public ISectionSchema TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            // A null section is a caller error even in the Try variant; only a section whose
            // source cannot be resolved yields null.
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");
            var source = TryGetRestaurantSectionSource(restaurantSection);
            // No source means the section is unknown, so null is returned before SectionSchema is
            // touched.
            if (source == null)
                return null;
            return new Data.Projector().CreateFrom(source.SectionSchema);
        }
#endif

        #endregion

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        public IProductGroup GetParentByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            // Parent is read directly from the resolved source; lookup failure is left to
            // GetProductSource.
            var source = GetProductSource(product);
            return new Data.Projector().CreateFrom(source.Parent);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityRelations.cs
#if REPEAT_OF_OperationService_2
        public IProductGroup TryGetParentByProduct(IProduct product)
        {
            // As with sections, a null product throws here too; null is returned only when the
            // product's source is not found.
            if (product == null)
                throw new ArgumentNullException("product");
            var source = TryGetProductSource(product);
            if (source == null)
                return null;
            return new Data.Projector().CreateFrom(source.Parent);
        }
#endif

    }
}
