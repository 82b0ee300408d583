/*
 * Resolves objects handed in through the IxteMex.Api interfaces to the backing entities held by
 * the cash server, matching them only by their Id. Each method reads from one of two stores on the
 * ServiceFactory.Instance singleton: orders, delivery orders, kitchen orders, product stock lists
 * and reserves come from FrontEntities, while cooking place types, price categories, discount
 * types, discount cards, delivery cancel causes and regions come from ServerEntities. Every kind
 * except the plain order has a pair of methods: the Get form throws EntityNotFoundException when
 * the store has no match, and the TryGet form hands the null back to the caller. All of them
 * reject a null argument with ArgumentNullException and write a trace line on entry and on a
 * normal return.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.ProductStocks;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IDeliveryCancelCause = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using IDiscountCard = Brarovo.CashServer.Services.Data.IDiscountCard;
using IReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up the order in FrontEntities as IBaseOrderEntity and passes back null when
        /// nothing is found. There is no throwing counterpart for orders here, so every caller must
        /// check the result.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IOrder order)
        {
            // The null-conditional lets the entry trace run before the argument check, so a null
            // order is still logged with an empty id and then rejected.
            Log.Trace("Start method TryGetOrder with " + order?.Id);
            if (order == null)
            { throw new ArgumentNullException("order"); }
            // Only the Id is used. No other field of the API object is compared with the stored
            // entity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            // The result?.ToString() keeps the exit trace from throwing when the lookup returned
            // null.
            Log.Trace("End method TryGetOrder with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Same lookup as the Try form below, but a missing delivery order becomes an exception
        /// instead of a null.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            Log.Trace("Start method GetDeliveryOrder with " + deliveryOrder?.Id);
            if (deliveryOrder == null)
            { throw new ArgumentNullException("deliveryOrder"); }
            // For example, an id with no entity makes TryGet yield null, and the ?? throw raises
            // EntityNotFoundException carrying that id and the API interface type. The exit trace
            // below is then never written.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id)
                         ?? throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            Log.Trace("End method GetDeliveryOrder with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form. Callers get null for an unknown id and must handle it themselves.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            Log.Trace("Start method TryGetDeliveryOrder with " + deliveryOrder?.Id);
            if (deliveryOrder == null)
            { throw new ArgumentNullException("deliveryOrder"); }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            Log.Trace("End method TryGetDeliveryOrder with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Cooking place types live in ServerEntities, not in FrontEntities as orders do. Switching
        /// the store would make every lookup miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            Log.Trace("Start method GetCookingPlaceType with " + cookingPlaceType?.Id);
            if (cookingPlaceType == null)
            { throw new ArgumentNullException("cookingPlaceType"); }
            // The fully qualified names matter here, because both namespaces declare an
            // ICookingPlaceType. The generic argument must be the CashServer one and the exception
            // type must be the IxteMex.Api one.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id)
                     ?? throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMex.Api.Data.Orders.ICookingPlaceType));
            Log.Trace("End method GetCookingPlaceType with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form of the cooking place type lookup, using the same store and the same
        /// qualified types.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            Log.Trace("Start method TryGetCookingPlaceType with " + cookingPlaceType?.Id);
            if (cookingPlaceType == null)
            { throw new ArgumentNullException("cookingPlaceType"); }

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            Log.Trace("End method TryGetCookingPlaceType with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Maps the API price category onto the server's IClientPriceCategory. The exception names
        /// the API type, so error messages describe what the caller passed in.
        /// </summary>
        internal IClientPriceCategory GetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            Log.Trace("Start method GetPriceCategory with " + priceCategory?.Id);
            if (priceCategory == null)
            { throw new ArgumentNullException("priceCategory"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id)
                         ?? throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMex.Api.Data.Orders.IPriceCategory));
            Log.Trace("End method GetPriceCategory with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Returns null instead of throwing when no client price category has this id.
        /// </summary>
        internal IClientPriceCategory TryGetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            Log.Trace("Start method TryGetPriceCategory with " + priceCategory?.Id);
            if (priceCategory == null)
            { throw new ArgumentNullException("priceCategory"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
            Log.Trace("End method TryGetPriceCategory with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The result is typed by the IBaseDiscountType alias, so whatever the store returns must
        /// be usable as that CashServer base type.
        /// </summary>
        internal IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
        {
            Log.Trace("Start method GetDiscountType with " + discountType?.Id);
            if (discountType == null)
            { throw new ArgumentNullException("discountType"); }
            // A discount type id that is missing from ServerEntities ends the call here with
            // EntityNotFoundException.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id)
                         ?? throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
            Log.Trace("End method GetDiscountType with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form of the discount type lookup.
        /// </summary>
        internal IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
        {
            Log.Trace("Start method TryGetDiscountType with " + discountType?.Id);
            if (discountType == null)
            { throw new ArgumentNullException("discountType"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
            Log.Trace("End method TryGetDiscountType with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The parameter is the IxteMex.Api IDiscountCard, while the unqualified return type is the
        /// CashServer IDiscountCard through the using alias.
        /// </summary>
        internal IDiscountCard GetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            Log.Trace("Start method GetDiscountCard with " + discountCard?.Id);
            if (discountCard == null)
            { throw new ArgumentNullException("discountCard"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id)
                         ?? throw new EntityNotFoundException(discountCard.Id, typeof(IxteMex.Api.Data.Orders.IDiscountCard));
            Log.Trace("End method GetDiscountCard with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of GetDiscountCardSource, reading the same aliased CashServer
        /// type from ServerEntities.
        /// </summary>
        internal IDiscountCard TryGetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            Log.Trace("Start method TryGetDiscountCard with " + discountCard?.Id);
            if (discountCard == null)
            { throw new ArgumentNullException("discountCard"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
            Log.Trace("End method TryGetDiscountCard with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The parameter is qualified to the IxteMex.Api kitchen type, while the return type and
        /// the TryGet argument use the unqualified IKitchenOrder. These must stay as written or the
        /// lookup would ask for a different type.
        /// </summary>
        internal IKitchenOrder GetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            Log.Trace("Start method GetKitchenOrder with " + kitchenOrder?.Id);
            if (kitchenOrder == null)
            { throw new ArgumentNullException("kitchenOrder"); }
            // Kitchen orders are read from FrontEntities, like other order data.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id)
                         ?? throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMex.Api.Data.Kitchen.IKitchenOrder));
            Log.Trace("End method GetKitchenOrder with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form. A null result means FrontEntities gave nothing back for this id.
        /// </summary>
        internal IKitchenOrder TryGetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            Log.Trace("Start method TryGetKitchenOrder with " + kitchenOrder?.Id);
            if (kitchenOrder == null)
            { throw new ArgumentNullException("kitchenOrder"); }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
            Log.Trace("End method TryGetKitchenOrder with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The API list object is backed by an IProductStocksContainer entity. The two types share
        /// only the Id used for the lookup.
        /// </summary>
        internal IProductStocksContainer GetProductStocksListSource(IProductStocksList productStocksList)
        {
            Log.Trace("Start method GetProductStocksList with " + productStocksList?.Id);
            if (productStocksList == null)
            { throw new ArgumentNullException("productStocksList"); }
            // The exception reports IProductStocksList, the type the caller sees, rather than the
            // container type that was searched for.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id)
                         ?? throw new EntityNotFoundException(productStocksList.Id, typeof(IProductStocksList));
            Log.Trace("End method GetProductStocksList with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form of the product stocks lookup.
        /// </summary>
        internal IProductStocksContainer TryGetProductStocksListSource(IProductStocksList productStocksList)
        {
            Log.Trace("Start method TryGetProductStocksList with " + productStocksList?.Id);
            if (productStocksList == null)
            { throw new ArgumentNullException("productStocksList"); }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
            Log.Trace("End method TryGetProductStocksList with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The parameter is the Brd namespace type, and the IDeliveryCancelCause alias makes the
        /// return type the CashServer entity.
        /// </summary>
        internal IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            Log.Trace("Start method GetDeliveryCancelCause with " + deliveryCancelCause?.Id);
            if (deliveryCancelCause == null)
            { throw new ArgumentNullException("deliveryCancelCause"); }
            // Cancel causes come from ServerEntities. A missing id throws with the API cancel
            // cause type in the exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id)
                         ?? throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMex.Api.Data.Brd.IDeliveryCancelCause));
            Log.Trace("End method GetDeliveryCancelCause with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form of the delivery cancel cause lookup.
        /// </summary>
        internal IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            Log.Trace("Start method TryGetDeliveryCancelCause with " + deliveryCancelCause?.Id);
            if (deliveryCancelCause == null)
            { throw new ArgumentNullException("deliveryCancelCause"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);
            Log.Trace("End method TryGetDeliveryCancelCause with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Reserves are read from FrontEntities as IReserveEntity, which the using alias takes from
        /// Brarovo.CashServer.Services.Data.
        /// </summary>
        internal IReserveEntity GetReserveSource(IReserve reserve)
        {
            // As in every method here, the entry trace is written before the null check.
            Log.Trace("Start method GetReserve with " + reserve?.Id);
            if (reserve == null)
            { throw new ArgumentNullException("reserve"); }
            // Reserves are read from FrontEntities. An unknown id throws and names IReserve as the
            // type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id)
                         ?? throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
            Log.Trace("End method GetReserve with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form. The caller receives null for an unknown reserve id.
        /// </summary>
        internal IReserveEntity TryGetReserveSource(IReserve reserve)
        {
            Log.Trace("Start method TryGetReserve with " + reserve?.Id);
            if (reserve == null)
            { throw new ArgumentNullException("reserve"); }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);
            Log.Trace("End method TryGetReserve with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// The unqualified IRegion is the parameter type from the IxteMex.Api namespaces. The return
        /// type is qualified to the CashServer one.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IRegion region)
        {
            Log.Trace("Start method GetRegion with " + region?.Id);
            if (region == null)
            { throw new ArgumentNullException("region"); }
            // Regions come from ServerEntities. The generic argument must be the qualified
            // CashServer IRegion, because the unqualified name here is the API parameter type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id)
                         ?? throw new EntityNotFoundException(region.Id, typeof(IRegion));
            Log.Trace("End method GetRegion with " + result?.ToString());
            return result;
        }

        /// <summary>
        /// Non-throwing form of the region lookup, using the same qualified CashServer type as its
        /// generic argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IRegion region)
        {
            Log.Trace("Start method TryGetRegion with " + region?.Id);
            if (region == null)
            { throw new ArgumentNullException("region"); }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
            Log.Trace("End method TryGetRegion with " + result?.ToString());
            return result;
        }
    }
}
