/*
 * Resolves API-side data objects (orders, delivery orders, kitchen orders, stock lists, reserves,
 * cooking place types, price categories, discount types and cards, delivery cancel causes and
 * regions) to their backing entities by matching Id. Most kinds come in a pair: a Get method that
 * throws EntityNotFoundException when the lookup yields null, and a TryGet method that hands the
 * null back to the caller. Every method rejects a null argument with ArgumentNullException before
 * any lookup, and writes a start and an end trace around the work. Order-like, kitchen, stock and
 * reserve entities are read from ServiceFactory.Instance.FrontEntities; the reference kinds are
 * read from ServerEntities.
 */
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves an order to its IBaseOrderEntity in FrontEntities by Id. A missing entity comes
        /// back as null rather than an exception, so callers must check the result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IxteMex.Api.Data.Orders.IOrder order) {
            // The cast to Guid? lets both branches of the conditional share one type. With a null
            // order the trace still runs, and the null concatenates as empty text, so the line
            // ends after "with ".
            Log.Trace("Start method TryGetOrder with " + ((order == null) ? null : ((System.Guid?)order.Id)));

            // The check comes after the start trace, so a null argument leaves a start trace with
            // no matching end trace before the exception escapes.
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }

            // TryGet returns null when no entity matches the Id; that null is passed through
            // unchanged.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);

            // The entity is rendered through string concatenation, so a null result logs as
            // nothing after "with ".
            Log.Trace("End method TryGetOrder with " + res);
            return res;
        }

        /// <summary>
        /// Strict lookup of a delivery order in FrontEntities. Use it where a missing entity is an
        /// error; the Try variant below returns null instead.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder) {
            Log.Trace("Start method GetDeliveryOrder with " + ((deliveryOrder == null) ? null : ((System.Guid?)deliveryOrder.Id)));

            if (deliveryOrder == null) {
                throw new System.ArgumentNullException("deliveryOrder");
            }

            // The null-coalescing throw turns a failed lookup into EntityNotFoundException. It
            // carries the requested Id and the API interface type rather than the entity type, so
            // the error names what the caller passed in.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(deliveryOrder.Id, typeof(IxteMex.Api.Data.Orders.IDeliveryOrder));

            Log.Trace("End method GetDeliveryOrder with " + res);
            return res;
        }

        /// <summary>
        /// Same FrontEntities lookup as GetDeliveryOrderSource, but a missing entity yields null.
        /// Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder) {
            Log.Trace("Start method TryGetDeliveryOrder with " + ((deliveryOrder == null) ? null : ((System.Guid?)deliveryOrder.Id)));

            if (deliveryOrder == null) {
                throw new System.ArgumentNullException("deliveryOrder");
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

            Log.Trace("End method TryGetDeliveryOrder with " + res);
            return res;
        }

        /// <summary>
        /// Cooking place types are read from ServerEntities, not FrontEntities. A null lookup
        /// result raises EntityNotFoundException tagged with the API ICookingPlaceType type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType) {
            Log.Trace("Start method GetCookingPlaceType with " + ((cookingPlaceType == null) ? null : ((System.Guid?)cookingPlaceType.Id)));

            if (cookingPlaceType == null) {
                throw new System.ArgumentNullException("cookingPlaceType");
            }

            // The requested entity type is ICookingPlaceType from the services data namespace,
            // which differs from the API interface of the same name used in the exception.
            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMex.Api.Data.Orders.ICookingPlaceType));

            Log.Trace("End method GetCookingPlaceType with " + res);
            return res;
        }

        /// <summary>
        /// Returns the ServerEntities cooking place type or null; it throws only when the argument
        /// itself is null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType) {
            Log.Trace("Start method TryGetCookingPlaceType with " + ((cookingPlaceType == null) ? null : ((System.Guid?)cookingPlaceType.Id)));

            if (cookingPlaceType == null) {
                throw new System.ArgumentNullException("cookingPlaceType");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);

            Log.Trace("End method TryGetCookingPlaceType with " + res);
            return res;
        }

        /// <summary>
        /// Maps an API price category to the services-side IClientPriceCategory in ServerEntities.
        /// A missing entity throws EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory) {
            Log.Trace("Start method GetPriceCategory with " + ((priceCategory == null) ? null : ((System.Guid?)priceCategory.Id)));

            if (priceCategory == null) {
                throw new System.ArgumentNullException("priceCategory");
            }

            // The exception is tagged with IPriceCategory, the API type, even though the lookup
            // asks for IClientPriceCategory.
            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(priceCategory.Id, typeof(IxteMex.Api.Data.Orders.IPriceCategory));

            Log.Trace("End method GetPriceCategory with " + res);
            return res;
        }

        /// <summary>
        /// Null-returning counterpart of GetPriceCategorySource, against the same ServerEntities
        /// store and entity type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory) {
            Log.Trace("Start method TryGetPriceCategory with " + ((priceCategory == null) ? null : ((System.Guid?)priceCategory.Id)));

            if (priceCategory == null) {
                throw new System.ArgumentNullException("priceCategory");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);

            Log.Trace("End method TryGetPriceCategory with " + res);
            return res;
        }

        /// <summary>
        /// Resolves a discount type to IBaseDiscountType in ServerEntities. A null lookup result
        /// throws EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType) {
            Log.Trace("Start method GetDiscountType with " + ((discountType == null) ? null : ((System.Guid?)discountType.Id)));

            if (discountType == null) {
                throw new System.ArgumentNullException("discountType");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(discountType.Id, typeof(IxteMex.Api.Data.Orders.IDiscountType));

            Log.Trace("End method GetDiscountType with " + res);
            return res;
        }

        /// <summary>
        /// Same lookup as GetDiscountTypeSource, but a missing entity is returned as null for the
        /// caller to handle.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType) {
            Log.Trace("Start method TryGetDiscountType with " + ((discountType == null) ? null : ((System.Guid?)discountType.Id)));

            if (discountType == null) {
                throw new System.ArgumentNullException("discountType");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);

            Log.Trace("End method TryGetDiscountType with " + res);
            return res;
        }

        /// <summary>
        /// Resolves a discount card by Id in ServerEntities. A missing card raises
        /// EntityNotFoundException with the card's Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            Log.Trace("Start method GetDiscountCard with " + ((discountCard == null) ? null : ((System.Guid?)discountCard.Id)));

            if (discountCard == null) {
                throw new System.ArgumentNullException("discountCard");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(discountCard.Id, typeof(IxteMex.Api.Data.Orders.IDiscountCard));

            Log.Trace("End method GetDiscountCard with " + res);
            return res;
        }

        /// <summary>
        /// Null-returning form of the discount card lookup; only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            Log.Trace("Start method TryGetDiscountCard with " + ((discountCard == null) ? null : ((System.Guid?)discountCard.Id)));

            if (discountCard == null) {
                throw new System.ArgumentNullException("discountCard");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);

            Log.Trace("End method TryGetDiscountCard with " + res);
            return res;
        }

        /// <summary>
        /// Kitchen orders, unlike the other reference kinds, are read from FrontEntities. A missing
        /// one throws EntityNotFoundException tagged with the API IKitchenOrder type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            Log.Trace("Start method GetKitchenOrder with " + ((kitchenOrder == null) ? null : ((System.Guid?)kitchenOrder.Id)));

            if (kitchenOrder == null) {
                throw new System.ArgumentNullException("kitchenOrder");
            }

            // Both sides are named IKitchenOrder, but they come from different namespaces: the
            // type argument is the services entity and typeof names the API interface.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(kitchenOrder.Id, typeof(IxteMex.Api.Data.Kitchen.IKitchenOrder));

            Log.Trace("End method GetKitchenOrder with " + res);
            return res;
        }

        /// <summary>
        /// Returns the FrontEntities kitchen order or null; no exception for an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            Log.Trace("Start method TryGetKitchenOrder with " + ((kitchenOrder == null) ? null : ((System.Guid?)kitchenOrder.Id)));

            if (kitchenOrder == null) {
                throw new System.ArgumentNullException("kitchenOrder");
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);

            Log.Trace("End method TryGetKitchenOrder with " + res);
            return res;
        }

        /// <summary>
        /// An API product stocks list resolves to an IProductStocksContainer entity in
        /// FrontEntities, keyed by the list's Id. A missing container throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            Log.Trace("Start method GetProductStocksList with " + ((productStocksList == null) ? null : ((System.Guid?)productStocksList.Id)));

            if (productStocksList == null) {
                throw new System.ArgumentNullException("productStocksList");
            }

            // The exception names IProductStocksList, the type the caller supplied, rather than
            // the container type that was looked up.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(productStocksList.Id, typeof(IxteMex.Api.Data.ProductStocks.IProductStocksList));

            Log.Trace("End method GetProductStocksList with " + res);
            return res;
        }

        /// <summary>
        /// Null-returning variant of the stocks container lookup, against the same store and type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            Log.Trace("Start method TryGetProductStocksList with " + ((productStocksList == null) ? null : ((System.Guid?)productStocksList.Id)));

            if (productStocksList == null) {
                throw new System.ArgumentNullException("productStocksList");
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);

            Log.Trace("End method TryGetProductStocksList with " + res);
            return res;
        }

        /// <summary>
        /// Resolves a delivery cancel cause in ServerEntities; an unknown Id throws
        /// EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            Log.Trace("Start method GetDeliveryCancelCause with " + ((deliveryCancelCause == null) ? null : ((System.Guid?)deliveryCancelCause.Id)));

            if (deliveryCancelCause == null) {
                throw new System.ArgumentNullException("deliveryCancelCause");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMex.Api.Data.Brd.IDeliveryCancelCause));

            Log.Trace("End method GetDeliveryCancelCause with " + res);
            return res;
        }

        /// <summary>
        /// Same ServerEntities lookup as GetDeliveryCancelCauseSource, returning null when nothing
        /// matches.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            Log.Trace("Start method TryGetDeliveryCancelCause with " + ((deliveryCancelCause == null) ? null : ((System.Guid?)deliveryCancelCause.Id)));

            if (deliveryCancelCause == null) {
                throw new System.ArgumentNullException("deliveryCancelCause");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);

            Log.Trace("End method TryGetDeliveryCancelCause with " + res);
            return res;
        }

        /// <summary>
        /// Reserves map to IReserveEntity in FrontEntities. A missing reserve throws
        /// EntityNotFoundException with the reserve's Id and the API IReserve type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve) {
            Log.Trace("Start method GetReserve with " + ((reserve == null) ? null : ((System.Guid?)reserve.Id)));

            if (reserve == null) {
                throw new System.ArgumentNullException("reserve");
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(reserve.Id, typeof(IxteMex.Api.Data.Brd.IReserve));

            Log.Trace("End method GetReserve with " + res);
            return res;
        }

        /// <summary>
        /// Returns the FrontEntities reserve entity or null; it throws only when the argument is
        /// null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve) {
            Log.Trace("Start method TryGetReserve with " + ((reserve == null) ? null : ((System.Guid?)reserve.Id)));

            if (reserve == null) {
                throw new System.ArgumentNullException("reserve");
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);

            Log.Trace("End method TryGetReserve with " + res);
            return res;
        }

        /// <summary>
        /// Resolves a region in ServerEntities by Id. A null lookup result becomes
        /// EntityNotFoundException tagged with the API IRegion type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMex.Api.Data.Brd.IRegion region) {
            Log.Trace("Start method GetRegion with " + ((region == null) ? null : ((System.Guid?)region.Id)));

            if (region == null) {
                throw new System.ArgumentNullException("region");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id)
                ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(region.Id, typeof(IxteMex.Api.Data.Brd.IRegion));

            Log.Trace("End method GetRegion with " + res);
            return res;
        }

        /// <summary>
        /// Null-returning counterpart of GetRegionSource, using the same ServerEntities store and
        /// IRegion entity type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IxteMex.Api.Data.Brd.IRegion region) {
            Log.Trace("Start method TryGetRegion with " + ((region == null) ? null : ((System.Guid?)region.Id)));

            if (region == null) {
                throw new System.ArgumentNullException("region");
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);

            Log.Trace("End method TryGetRegion with " + res);
            return res;
        }
    }
}
