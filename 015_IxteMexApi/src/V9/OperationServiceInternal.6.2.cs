/*
 * Looks up cash-server entities by Guid and turns them into the V9 API data types that callers of
 * this service receive. Each lookup comes as a pair: the Try method writes a start trace, fetches
 * the entity from the ServiceFactory.Instance singleton (from ServerEntities for reference data,
 * from FrontEntities for orders, kitchen orders and stock lists), converts it with a new
 * Projector, writes an end trace and returns the projection. The matching Get method calls its Try
 * method and throws EntityNotFoundException when the projection is null. The class keeps no state
 * between calls. The extern alias lets the V9 API assembly's namespaces be named apart from
 * identically named types in other referenced assemblies.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

using log4net;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the projected conception, or whatever CreateFrom yields for a missing entity.
        /// The Get method treats a null result as "not found". Both trace lines concatenate with a
        /// string, and C# turns a null operand into an empty string. So a failed lookup logs "End
        /// method TryGetConceptionById with " with nothing after it instead of throwing.
        /// </summary>
        public IConception TryGetConceptionById(Guid id)
        {
            Log.Trace("Start method TryGetConceptionById with " + id);
            // The entity interface is named in full because the V9 API namespaces imported above
            // also declare an IConception. Without the qualification, TryGet would be bound to the
            // API type instead of the server entity.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            // A new Projector is created for every call, so no projection state is carried from
            // one lookup to the next.
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetConceptionById with " + result);
            return result;
        }
        /// <summary>
        /// Because ?? evaluates TryGetConceptionById first, both trace lines are written even when
        /// this method goes on to throw.
        /// </summary>
        public IConception GetConceptionById(Guid id)
        {
            // The exception carries the requested id and the API interface type rather than the
            // server entity type, so callers see the type they asked for.
            return TryGetConceptionById(id) ?? throw new EntityNotFoundException(id, typeof(IConception));
        }
        /// <summary>
        /// Works like the other Try lookups. The point of sale is read from ServerEntities and
        /// projected to the V9 IPointOfSale.
        /// </summary>
        public IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            Log.Trace("Start method TryGetPointOfSaleById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetPointOfSaleById with " + result);
            return result;
        }
        public IPointOfSale GetPointOfSaleById(Guid id)
        {
            return TryGetPointOfSaleById(id) ?? throw new EntityNotFoundException(id, typeof(IPointOfSale));
        }
        /// <summary>
        /// Reads order types from ServerEntities. A caller that must have a value uses
        /// GetOrderTypeById, which turns a null result into EntityNotFoundException.
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id)
        {
            Log.Trace("Start method TryGetOrderTypeById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetOrderTypeById with " + result);
            return result;
        }
        public IOrderType GetOrderTypeById(Guid id)
        {
            return TryGetOrderTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IOrderType));
        }
        /// <summary>
        /// The product lookup follows the same steps: trace, TryGet on ServerEntities,
        /// Projector.CreateFrom, trace, return.
        /// </summary>
        public IProduct TryGetProductById(Guid id)
        {
            Log.Trace("Start method TryGetProductById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductById with " + result);
            return result;
        }
        /// <summary>
        /// Fails with EntityNotFoundException naming IProduct when the id yields no projection.
        /// </summary>
        public IProduct GetProductById(Guid id)
        {
            return TryGetProductById(id) ?? throw new EntityNotFoundException(id, typeof(IProduct));
        }
        public IProductGroup TryGetProductGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductGroupById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductGroupById with " + result);
            return result;
        }
        public IProductGroup GetProductGroupById(Guid id)
        {
            return TryGetProductGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductGroup));
        }
        public IProductCategory TryGetProductCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductCategoryById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductCategoryById with " + result);
            return result;
        }
        public IProductCategory GetProductCategoryById(Guid id)
        {
            return TryGetProductCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IProductCategory));
        }
        /// <summary>
        /// Item categories are fetched separately from product categories, each through its own
        /// server entity interface.
        /// </summary>
        public IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductItemCategoryById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductItemCategoryById with " + result);
            return result;
        }
        public IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            return TryGetProductItemCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IProductItemCategory));
        }
        public IProductScale TryGetProductScaleById(Guid id)
        {
            Log.Trace("Start method TryGetProductScaleById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductScaleById with " + result);
            return result;
        }
        public IProductScale GetProductScaleById(Guid id)
        {
            return TryGetProductScaleById(id) ?? throw new EntityNotFoundException(id, typeof(IProductScale));
        }
        /// <summary>
        /// Measuring units come from ServerEntities like the other assortment reference data.
        /// </summary>
        public IMeasuringUnit TryGetMeasuringUnitById(Guid id)
        {
            Log.Trace("Start method TryGetMeasuringUnitById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetMeasuringUnitById with " + result);
            return result;
        }
        public IMeasuringUnit GetMeasuringUnitById(Guid id)
        {
            return TryGetMeasuringUnitById(id) ?? throw new EntityNotFoundException(id, typeof(IMeasuringUnit));
        }
        public IProductSize TryGetProductSizeById(Guid id)
        {
            Log.Trace("Start method TryGetProductSizeById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductSizeById with " + result);
            return result;
        }
        public IProductSize GetProductSizeById(Guid id)
        {
            return TryGetProductSizeById(id) ?? throw new EntityNotFoundException(id, typeof(IProductSize));
        }
        public IProductTag TryGetProductTagById(Guid id)
        {
            Log.Trace("Start method TryGetProductTagById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductTagById with " + result);
            return result;
        }
        public IProductTag GetProductTagById(Guid id)
        {
            return TryGetProductTagById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTag));
        }
        /// <summary>
        /// Tag groups are read by id on their own, through a separate lookup from individual tags.
        /// </summary>
        public IProductTagGroup TryGetProductTagGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductTagGroupById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductTagGroupById with " + result);
            return result;
        }
        public IProductTagGroup GetProductTagGroupById(Guid id)
        {
            return TryGetProductTagGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductTagGroup));
        }
        /// <summary>
        /// The API type and the server entity type differ in name here. A compound item template is
        /// built from the server's IModifierSchema entity.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            Log.Trace("Start method TryGetCompoundItemTemplateById with " + id);
            // Requests IModifierSchema, not a template type, and the Projector overload for that
            // entity produces the ICompoundItemTemplate.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetCompoundItemTemplateById with " + result);
            return result;
        }
        public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            // The not-found exception reports ICompoundItemTemplate even though the underlying
            // lookup was for an IModifierSchema.
            return TryGetCompoundItemTemplateById(id) ?? throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
        }
        public IRemovalType TryGetRemovalTypeById(Guid id)
        {
            Log.Trace("Start method TryGetRemovalTypeById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetRemovalTypeById with " + result);
            return result;
        }
        public IRemovalType GetRemovalTypeById(Guid id)
        {
            return TryGetRemovalTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IRemovalType));
        }
        /// <summary>
        /// Orders are read from FrontEntities rather than ServerEntities, through the base order
        /// entity interface IBaseOrderEntity.
        /// </summary>
        public IOrder TryGetOrderById(Guid id)
        {
            Log.Trace("Start method TryGetOrderById with " + id);
            // TryGet is asked for the base order entity type, and the Projector overload for
            // IBaseOrderEntity builds the IOrder.
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetOrderById with " + result);
            return result;
        }
        public IOrder GetOrderById(Guid id)
        {
            return TryGetOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IOrder));
        }
        /// <summary>
        /// Delivery orders also come from FrontEntities, as IDeliveryOrderEntity.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            Log.Trace("Start method TryGetDeliveryOrderById with " + id);
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
            // This is the only lookup here that passes a second argument to CreateFrom. It gives
            // default(Maybe<ICustomerEntity>) rather than a customer fetched for the order.
            var result = new Projector().CreateFrom(entity, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
            Log.Trace("End method TryGetDeliveryOrderById with " + result);
            return result;
        }
        public IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            return TryGetDeliveryOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
        }
        /// <summary>
        /// Cooking place types are server reference data, read from ServerEntities.
        /// </summary>
        public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
        {
            Log.Trace("Start method TryGetCookingPlaceTypeById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetCookingPlaceTypeById with " + result);
            return result;
        }
        public ICookingPlaceType GetCookingPlaceTypeById(Guid id)
        {
            return TryGetCookingPlaceTypeById(id) ?? throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
        }
        /// <summary>
        /// The API price category is projected from the server's IClientPriceCategory entity. The
        /// names differ, but the id is passed through unchanged.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetPriceCategoryById with " + id);
            // Looks up IClientPriceCategory. The not-found exception in GetPriceCategoryById still
            // names IPriceCategory.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetPriceCategoryById with " + result);
            return result;
        }
        public IPriceCategory GetPriceCategoryById(Guid id)
        {
            return TryGetPriceCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IPriceCategory));
        }
        /// <summary>
        /// Discount types are fetched through the base entity interface IBaseDiscountType and
        /// projected to IDiscountType.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id)
        {
            Log.Trace("Start method TryGetDiscountTypeById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetDiscountTypeById with " + result);
            return result;
        }
        public IDiscountType GetDiscountTypeById(Guid id)
        {
            return TryGetDiscountTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountType));
        }
        /// <summary>
        /// Discount cards are read from ServerEntities by id and projected like the other reference
        /// entities.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id)
        {
            Log.Trace("Start method TryGetDiscountCardById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetDiscountCardById with " + result);
            return result;
        }
        public IDiscountCard GetDiscountCardById(Guid id)
        {
            return TryGetDiscountCardById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountCard));
        }
        /// <summary>
        /// Kitchen orders come from FrontEntities, using the server's Kitchen.IKitchenOrder entity,
        /// which shares its short name with the V9 API type this method returns.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            Log.Trace("Start method TryGetKitchenOrderById with " + id);
            // The fully qualified entity type is needed because the imported
            // IxteMex.Api.Data.Kitchen namespace also declares an IKitchenOrder.
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetKitchenOrderById with " + result);
            return result;
        }
        public IKitchenOrder GetKitchenOrderById(Guid id)
        {
            return TryGetKitchenOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IKitchenOrder));
        }
        /// <summary>
        /// A product stocks list is projected from the front-side IProductStocksContainer entity,
        /// which FrontEntities holds under the same id.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id)
        {
            Log.Trace("Start method TryGetProductStocksListById with " + id);
            // Reads from FrontEntities, not ServerEntities, like the order lookups above.
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetProductStocksListById with " + result);
            return result;
        }
        public IProductStocksList GetProductStocksListById(Guid id)
        {
            return TryGetProductStocksListById(id) ?? throw new EntityNotFoundException(id, typeof(IProductStocksList));
        }
        /// <summary>
        /// Delivery cancel causes are reference data read from ServerEntities, unlike delivery
        /// orders, which come from FrontEntities.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            Log.Trace("Start method TryGetDeliveryCancelCauseById with " + id);
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);
            var result = new Projector().CreateFrom(entity);
            Log.Trace("End method TryGetDeliveryCancelCauseById with " + result);
            return result;
        }
        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            // As with the other Get methods, a null projection becomes EntityNotFoundException
            // carrying the id and IDeliveryCancelCause.
            return TryGetDeliveryCancelCauseById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
        }
    }
}
