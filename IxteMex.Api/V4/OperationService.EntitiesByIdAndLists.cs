/*
 * Exposes the cash server's entities through the V4 API interfaces by looking them up in one of
 * three stores on the class's Services member (ServerEntities, FrontEntities or CommonEntities)
 * and converting each with Projector.CreateFrom. Lookups by id come in pairs: each TryGet method
 * fetches the server-side entity for a Guid and projects it, and the matching Get method calls it
 * and turns a null result into an EntityNotFoundException. List methods read a whole store,
 * project every entity and return a new List. The two section-schema methods take an API
 * restaurant section, resolve its server-side counterpart through helper methods and project that
 * section's SectionSchema.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMex.Api.V4.Data.Kitchen;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.ProductStocks;
using IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

using Server = Brarovo.CashServer.Services.Data.Survey;

using IDiscountCard = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard;
using IKitchenOrder = IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder;
using IDeliveryCancelCause = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause;
using IRegion = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion;
using ICity = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity;
using IMarketingSource = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource;
using IPaymentType = IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType;
using IUser = IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser;
using ITable = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable;
using IConception = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception;
using IOrderType = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType;
using IProductGroup = IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup;
using IProductCategory = IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory;
using IRestaurantSection = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.IRestaurantSection;
using IReserve = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve;
using IStreet = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet;
using IDeliveryOrder = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V4
{
	using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region Обертки для получения сущностей по id

        /// <summary>
        /// The server-side type is IClientPriceCategory, not a type named IPriceCategory.
        /// CreateFrom receives whatever TryGet returns, so the result for an unknown id is whatever
        /// the projector yields for that input.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<IClientPriceCategory>(id));
        }

        /// <summary>
        /// This is the shape every Get method in this region follows: call the TryGet method,
        /// return any non-null result and otherwise throw. The exception carries the requested id
        /// and the API interface type, so callers see IPriceCategory rather than
        /// IClientPriceCategory.
        /// </summary>
        public IPriceCategory GetPriceCategoryById(Guid id)
        {
            IPriceCategory result = TryGetPriceCategoryById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof (IPriceCategory));
        }        
        
        /// <summary>
        /// Discount types are stored under the server type IBaseDiscountType and are projected to
        /// the API IDiscountType.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<IBaseDiscountType>(id));
        }

        public IDiscountType GetDiscountTypeById(Guid id)
        {
            IDiscountType result = TryGetDiscountTypeById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IDiscountType));
        }   

        /// <summary>
        /// The server type is written out in full because the IDiscountCard alias at the top of the
        /// file already names the API interface, and both interfaces share that simple name.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id));
        }

        public IDiscountCard GetDiscountCardById(Guid id)
        {
            IDiscountCard result = TryGetDiscountCardById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IDiscountCard));
        }

        /// <summary>
        /// Kitchen orders are read from FrontEntities, not ServerEntities. The server type is fully
        /// qualified because the IKitchenOrder alias refers to the API interface.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            return Projector.CreateFrom(Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id));
        }

        public IKitchenOrder GetKitchenOrderById(Guid id)
        {
            IKitchenOrder result = TryGetKitchenOrderById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IKitchenOrder));
        }

        /// <summary>
        /// An IProductStocksContainer from FrontEntities becomes an API IProductStocksList, so the
        /// two names differ for the same data.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id)
        {
            return Projector.CreateFrom(Services.FrontEntities.TryGet<IProductStocksContainer>(id));
        }

        public IProductStocksList GetProductStocksListById(Guid id)
        {
            IProductStocksList result = TryGetProductStocksListById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IProductStocksList));
        }

        /// <summary>
        /// The fully qualified server type avoids a clash with the IDeliveryCancelCause alias,
        /// which names the API interface.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id));
        }

        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            IDeliveryCancelCause result = TryGetDeliveryCancelCauseById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
        }

        /// <summary>
        /// Reserves are stored as IReserveEntity in FrontEntities, while the API exposes them as
        /// IReserve.
        /// </summary>
        public IReserve TryGetReserveById(Guid id)
        {
            return Projector.CreateFrom(Services.FrontEntities.TryGet<IReserveEntity>(id));
        }

        public IReserve GetReserveById(Guid id)
        {
            IReserve result = TryGetReserveById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IReserve));
        }

        /// <summary>
        /// Regions and cities both come from ServerEntities. Each server type is fully qualified
        /// because the IRegion and ICity aliases point at the API interfaces.
        /// </summary>
        public IRegion TryGetRegionById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id));
        }

        public IRegion GetRegionById(Guid id)
        {
            IRegion result = TryGetRegionById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IRegion));
        }

        public ICity TryGetCityById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id));
        }

        public ICity GetCityById(Guid id)
        {
            ICity result = TryGetCityById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(ICity));
        }

        /// <summary>
        /// Streets, like clients, come from CommonEntities, the third store used in this file.
        /// </summary>
        public IStreet TryGetStreetById(Guid id)
        {
            return Projector.CreateFrom(Services.CommonEntities.TryGet<IStreetEntity>(id));
        }

        public IStreet GetStreetById(Guid id)
        {
            IStreet result = TryGetStreetById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IStreet));
        }

        /// <summary>
        /// A client is stored as ICustomerEntity and exposed through the API as IClient.
        /// </summary>
        public IClient TryGetClientById(Guid id)
        {
            return Projector.CreateFrom(Services.CommonEntities.TryGet<ICustomerEntity>(id));
        }

        public IClient GetClientById(Guid id)
        {
            IClient result = TryGetClientById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IClient));
        }

        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id));
        }

        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            IMarketingSource result = TryGetMarketingSourceById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IMarketingSource));
        }

        /// <summary>
        /// Server is an alias for the Survey namespace, so Server.ISurveyItem is the server-side
        /// survey item and ISurveyItem alone is the API type.
        /// </summary>
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Server.ISurveyItem>(id));
        }

        public ISurveyItem GetSurveyItemById(Guid id)
        {
            ISurveyItem result = TryGetSurveyItemById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(ISurveyItem));
        }

        /// <summary>
        /// The pattern matches the other lookups: a fully qualified server type in ServerEntities,
        /// projected to the aliased API IPaymentType.
        /// </summary>
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            return Projector.CreateFrom(Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id));
        }

        public IPaymentType GetPaymentTypeById(Guid id)
        {
            IPaymentType result = TryGetPaymentTypeById(id);

            if (result != null)
            {
                return result;
            }

            throw new EntityNotFoundException(id, typeof(IPaymentType));
        }

        #endregion

        /// <summary>
        /// Each call enumerates the store again, projects every entity and returns a new list.
        /// ToList runs all the projections before returning, and an empty store yields an empty
        /// list rather than null.
        /// </summary>
        public List<IUser> GetUsers()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Tables are returned as projected from ServerEntities, with no grouping by section. Use
        /// GetSectionSchemaByRestaurantSection below to reach a section's schema.
        /// </summary>
        public List<ITable> GetTables()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Server-side IRestaurantSectionSchema entities are projected to the API ISectionSchema.
        /// </summary>
        public List<ISectionSchema> GetSectionSchemas()
        {
            return Services.ServerEntities.GetAllNotDeleted<IRestaurantSectionSchema>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IConception> GetConceptions()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IConception>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IOrderType> GetOrderTypes()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Unlike the other list methods, this one reads every order type with GetAll and keeps
        /// only those whose Deleted flag is true. It gives callers a way to reach order types that
        /// GetAllNotDeleted would not return.
        /// </summary>
        public List<IOrderType> GetDeletedOrderTypes()
        {
            return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IProductGroup> GetProductGroups()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IProductCategory> GetProductCategories()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The lists read from FrontEntities (delivery orders, kitchen orders, product stock lists
        /// and reserves) call GetAll with no deletion filter, so every entity the store returns is
        /// projected.
        /// </summary>
        public List<IDeliveryOrder> GetDeliveryOrders()
        {
            return Services.FrontEntities.GetAll<IDeliveryOrderEntity>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Price categories, discount types and discount cards use the same server-side types as
        /// their TryGet lookups above. An id taken from one of these lists can therefore be passed
        /// to the matching Get method.
        /// </summary>
        public List<IPriceCategory> GetPriceCategories()
        {
            return Services.ServerEntities.GetAllNotDeleted<IClientPriceCategory>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IDiscountType> GetDiscountTypes()
        {
            return Services.ServerEntities.GetAllNotDeleted<IBaseDiscountType>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IDiscountCard> GetDiscountCards()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// This reads the same store and type as TryGetKitchenOrderById, with no filter applied.
        /// </summary>
        public List<IKitchenOrder> GetKitchenOrders()
        {
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// This reads the same store and type as TryGetProductStocksListById, with no filter
        /// applied.
        /// </summary>
        public List<IProductStocksList> GetProductStocksLists()
        {
            return Services.FrontEntities.GetAll<IProductStocksContainer>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IDeliveryCancelCause> GetDeliveryCancelCauses()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Reserves are returned unfiltered from FrontEntities, as IReserveEntity values projected
        /// to IReserve.
        /// </summary>
        public List<IReserve> GetReserves()
        {
            return Services.FrontEntities.GetAll<IReserveEntity>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Only regions are listed here; cities and streets have id lookups in this file but no
        /// list method.
        /// </summary>
        public List<IRegion> GetRegions()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IMarketingSource> GetMarketingSources()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The Server alias selects the survey namespace's ISurveyItem as the stored type.
        /// </summary>
        public List<ISurveyItem> GetSurveyItems()
        {
            return Services.ServerEntities.GetAllNotDeleted<Server.ISurveyItem>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        public List<IPaymentType> GetPaymentTypes()
        {
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>().Select(
                e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// A null section is rejected at once with ArgumentNullException. Any other failure, such
        /// as a section that cannot be resolved, comes from GetRestaurantSectionSource.
        /// </summary>
        public ISectionSchema GetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            // The API section is first mapped back to the server-side section, and only that
            // entity's SectionSchema is projected.
            return Projector.CreateFrom(GetRestaurantSectionSource(restaurantSection).SectionSchema);
        }

        /// <summary>
        /// A null argument still throws here. Only a section that TryGetRestaurantSectionSource
        /// cannot resolve leads to a null return.
        /// </summary>
        public ISectionSchema TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource =
                TryGetRestaurantSectionSource(restaurantSection);

            // Returning null before reading SectionSchema keeps an unresolved section from
            // throwing a NullReferenceException.
            if (restaurantSectionSource == null)
            {
                return null;
            }

            // When a source section is found, its schema is projected the same way as in the
            // throwing variant above.
            return Projector.CreateFrom(restaurantSectionSource.SectionSchema);
        }
    }
}
