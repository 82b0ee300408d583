extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using IxteMexApiV6::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;

#endregion

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
    /// <summary>
    /// Сервис для работы с бэк-офисом.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService
    {
        #region IOperationService Members

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        /// <summary>
        /// Looks up a reservation in the front-side store and projects it into the plugin-facing
        /// type. The lookup result goes to the projector without a null check, so an unknown id is
        /// handled only by whatever the projector does with it. Callers that need a hard failure
        /// use GetReserveById.
        /// </summary>
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve TryGetReserveById(Guid id)
        {
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve GetReserveById(Guid id)
        {
            // Every Get*ById method is a thin wrapper over its TryGet counterpart. If the
            // projected result is null, it is turned into EntityNotFoundException, so a Get caller
            // never receives null.
            var entity = TryGetReserveById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion TryGetRegionById(Guid id)
        {
            // Regions come from the server-side store, not the front-side one used for
            // reservations and sessions. The store picked decides which set of records the id is
            // matched against.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion GetRegionById(Guid id)
        {
            var entity = TryGetRegionById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        public IxteMexApiV6::IxteMex.Api.Data.Brd.ICity TryGetCityById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.ICity GetCityById(Guid id)
        {
            var entity = TryGetCityById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.ICity));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IStreet TryGetStreetById(Guid id)
        {
            // Streets and customers are read from CommonEntities, the third store used in this
            // class alongside ServerEntities and FrontEntities.
            var entity = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntitiesById.cs
#if REPEAT_OF_OperationService_2_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IStreet GetStreetById(Guid id)
        {
            var entity = TryGetStreetById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IStreet));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IClient TryGetClientById(Guid id)
        {
            // The entity type is ICustomerEntity, but the API returns IClient. The projector maps
            // one onto the other.
            var entity = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IClient GetClientById(Guid id)
        {
            var entity = TryGetClientById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IClient));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource GetMarketingSourceById(Guid id)
        {
            var entity = TryGetMarketingSourceById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem TryGetSurveyItemById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem GetSurveyItemById(Guid id)
        {
            var entity = TryGetSurveyItemById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem));
            return entity;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType TryGetPaymentTypeById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
            return new Data.Projector().CreateFrom(entity);
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType GetPaymentTypeById(Guid id)
        {
            var entity = TryGetPaymentTypeById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType));
            return entity;
        }
#endif

        public IxteMexApiV6::IxteMex.Api.Data.Taxes.ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
            return new Data.Projector().CreateFrom(entity);
        }

        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Taxes.ITaxCategory GetTaxCategoryById(Guid id)
        {
            var entity = TryGetTaxCategoryById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Taxes.ITaxCategory));
            return entity;
        }

        public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
            return new Data.Projector().CreateFrom(entity);
        }

        /// <inheritdoc />
        public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            var entity = TryGetCashRegisterInfoById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
            return entity;
        }

        public IxteMexApiV6::IxteMex.Api.Data.Device.ICafeSession TryGetCafeSessionById(Guid id)
        {
            // Cafe sessions are looked up in FrontEntities, like reservations, delivery orders,
            // kitchen orders and stock lists.
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
            return new Data.Projector().CreateFrom(entity);
        }

        /// <inheritdoc />
        public IxteMexApiV6::IxteMex.Api.Data.Device.ICafeSession GetCafeSessionById(Guid id)
        {
            var entity = TryGetCafeSessionById(id);
            if (entity == null)
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.Device.ICafeSession));
            return entity;
        }

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Security.IUser> GetUsers()
        {
            // A single projector is created per call and shared by every element of the list.
            var projector = new Data.Projector();
            // GetAllNotDeleted leaves out records flagged as deleted. The cast picks the API
            // element type, so ToList yields a List of the plugin interface, which satisfies
            // IReadOnlyList. ToList also runs the query and projection here, inside this service,
            // before the result is handed back across the remoting boundary. A lazy LINQ sequence
            // would be evaluated later, on the caller's side.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>()
                .Select(e => (IxteMexApiV6::IxteMex.Api.Data.Security.IUser)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.ITable> GetTables()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>()
                .Select(e => (IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.ITable)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<ISectionSchema> GetSectionSchemas()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRestaurantSectionSchema>().Select(e => (ISectionSchema)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.IConception> GetConceptions()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IConception>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Organization.IConception)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.IOrderType> GetOrderTypes()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Organization.IOrderType)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Organization.IOrderType> GetDeletedOrderTypes()
        {
            var projector = new Data.Projector();
            // This is the complement of GetOrderTypes. It reads every order type through GetAll
            // and keeps only those with Deleted set, so the two lists never overlap. Together they
            // cover every order type in the store.
            return ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e => (IxteMexApiV6::IxteMex.Api.Data.Organization.IOrderType) projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup> GetProductGroups()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductCategory> GetProductCategories()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductCategory)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductScale> GetProductScales()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductScale)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize> GetProductSizes()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IModifierSchema>().Select(e => (ICompoundItemTemplate)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders()
        {
            var projector = new Data.Projector();
            // Front-side lists use GetAll with no deleted filter, unlike the server-side reference
            // lists. Every delivery order in the store is returned, whatever its state.
            return ServiceFactory.Instance.FrontEntities.GetAll<IDeliveryOrderEntity>().Select(e => (IDeliveryOrder)projector.CreateFrom((e))).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IPriceCategory> GetPriceCategories()
        {
            var projector = new Data.Projector();
            // Client price categories are exposed to plugins as IPriceCategory.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IClientPriceCategory>()
                .Select(e => (IPriceCategory)projector.CreateFrom((e))).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IDiscountType> GetDiscountTypes()
        {
            var projector = new Data.Projector();
            // All discount kinds are read through their common base type, IBaseDiscountType, so a
            // single list covers every kind.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IBaseDiscountType>()
                .Select(e => (IDiscountType)projector.CreateFrom((e))).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard> GetDiscountCards()
        {
            var projector = new Data.Projector();
            // The result is built in a local before returning. The behaviour is the same as the
            // direct returns in the other list methods.
            var res = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => (IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard)projector.CreateFrom((e))).ToList();
            return res;
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Kitchen.IKitchenOrder> GetKitchenOrders()
        {
            var projector = new Data.Projector();
            // Kitchen orders are read from FrontEntities with GetAll, so no deleted filter is
            // applied.
            return ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(e => (IxteMexApiV6::IxteMex.Api.Data.Kitchen.IKitchenOrder)projector.CreateFrom((e))).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        /// <inheritdoc />
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.ProductStocks.IProductStocksList> GetProductStocksLists()
        {
            var projector = new Data.Projector();
            // Each stock container in the front-side store becomes one IProductStocksList entry.
            return ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>()
                .Select(e => (IxteMexApiV6::IxteMex.Api.Data.ProductStocks.IProductStocksList)projector.CreateFrom((e))).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Brd.IDeliveryCancelCause> GetDeliveryCancelCauses()
        {
            var projector = new Data.Projector();
            // Cancel causes are server-side reference data, so records marked deleted are left
            // out.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IDeliveryCancelCause>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Brd.IDeliveryCancelCause) projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve> GetReserves()
        {
            var projector = new Data.Projector();
            // All reservations in the front-side store are returned, with no deleted filter. This
            // differs from the single-record lookup only in that every record is projected.
            return ServiceFactory.Instance.FrontEntities.GetAll<IReserveEntity>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion> GetRegions()
        {
            var projector = new Data.Projector();
            // Only regions that are not deleted are listed, so an id from this list always
            // resolves through GetRegionById. GetRegionById can also resolve a deleted region if
            // TryGet returns it.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Brd.IRegion)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Brd.ICity> GetCities()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Brd.ICity)projector.CreateFrom(e)).ToList();
        }
#endif

        // a repeat: the built copy stands in OperationService.EntityLists.cs
#if REPEAT_OF_OperationService_3_2
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource> GetMarketingSources()
        {
            var projector = new Data.Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>().Select(e => (IxteMexApiV6::IxteMex.Api.Data.Brd.IMarketingSource)projector.CreateFrom(e)).ToList();
        }
#endif

        #endregion
    }
}
