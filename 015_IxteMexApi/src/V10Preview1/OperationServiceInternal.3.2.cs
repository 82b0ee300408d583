/*
 * Resolves entity objects passed in through the V10Preview1 API to the cash server's own entity
 * objects by looking each one up by its Id. The extern alias and the two using directives inside
 * the namespace make the aliased assembly's IxteMex.Api types visible here. Every lookup goes
 * through the shared ServiceFactory.Instance and uses one of three stores: ServerEntities,
 * FrontEntities or CommonEntities, depending on the entity kind. Most kinds come as a pair: a Get
 * form that throws EntityNotFoundException when the lookup yields null, and a TryGet form that
 * returns that null to the caller. Both forms reject a null argument with ArgumentNullException
 * and write a trace line on entry and on exit. No method calls another or keeps state of its own,
 * so they can be called in any order.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>
    /// Операции с заказами
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMex.Api.V10Preview1.IOperationServiceInternal {
        #region Extension members for IFrontApiSinks

        /// <summary>
        /// Resolves a cooking place type to its ServerEntities counterpart by Id. Callers must
        /// handle a null result when no stored entity has that Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType) {
            // The conditional reads Id only for a non-null argument, so the entry trace can run
            // before the null check without a NullReferenceException. The cast to Guid? gives both
            // branches one type.
            Log.Trace("Start method TryGetCookingPlaceType with " + ((cookingPlaceType == null) ? (System.Guid?)null : cookingPlaceType.Id));

            // The guard comes after the entry trace, so a null argument is still logged before
            // ArgumentNullException is raised. The Try form tolerates a missing entity but not a
            // missing argument.
            if(cookingPlaceType == null) {
                throw new System.ArgumentNullException("cookingPlaceType");
            }

            // The lookup is keyed only by Id, and the argument's other members are never read. Any
            // object whose Id matches a stored cooking place type therefore resolves to that
            // stored entity.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);

            // String concatenation calls the result's ToString when it is non-null, so the trace
            // shows the resolved entity's text form.
            Log.Trace("End method TryGetCookingPlaceType with " + result);

            return result;
        }

        /// <summary>
        /// Strict lookup of a price category in ServerEntities. The entity comes back typed as
        /// IClientPriceCategory, the server-side type matched to the API's IPriceCategory.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory) {
            Log.Trace("Start method GetPriceCategory with " + ((priceCategory == null) ? (System.Guid?)null : priceCategory.Id));

            if(priceCategory == null) {
                throw new System.ArgumentNullException("priceCategory");
            }

            // The ?? throw expression turns a null lookup into EntityNotFoundException carrying
            // the requested Id and the API-side interface type. The error therefore names the type
            // the caller passed, not the server type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(priceCategory.Id, typeof(IxteMex.Api.Data.Orders.IPriceCategory));

            Log.Trace("End method GetPriceCategory with " + result);

            return result;
        }

        /// <summary>
        /// Uses the same store and result type as GetPriceCategorySource, but a missing price
        /// category yields null instead of an exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory) {
            Log.Trace("Start method TryGetPriceCategory with " + ((priceCategory == null) ? (System.Guid?)null : priceCategory.Id));

            if(priceCategory == null) {
                throw new System.ArgumentNullException("priceCategory");
            }

            // This query is identical to the one in GetPriceCategorySource, and the two methods
            // differ only in how they handle a missing entity. A change to the lookup belongs in
            // both.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);

            Log.Trace("End method TryGetPriceCategory with " + result);

            return result;
        }

        /// <summary>
        /// Resolves a discount type to an IBaseDiscountType from ServerEntities and throws for an
        /// unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType) {
            Log.Trace("Start method GetDiscountType with " + ((discountType == null) ? (System.Guid?)null : discountType.Id));

            if(discountType == null) {
                throw new System.ArgumentNullException("discountType");
            }

            // Example: if a discount type's Id is absent from ServerEntities,
            // EntityNotFoundException(Id, typeof(IDiscountType)) is thrown and the end trace below
            // is never written.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(discountType.Id, typeof(IxteMex.Api.Data.Orders.IDiscountType));

            Log.Trace("End method GetDiscountType with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant counterpart of GetDiscountTypeSource, using the same ServerEntities query and
        /// the same IBaseDiscountType result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType) {
            Log.Trace("Start method TryGetDiscountType with " + ((discountType == null) ? (System.Guid?)null : discountType.Id));

            if(discountType == null) {
                throw new System.ArgumentNullException("discountType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);

            Log.Trace("End method TryGetDiscountType with " + result);

            return result;
        }

        /// <summary>
        /// Discount cards are also read from ServerEntities, and the card's Id alone selects the
        /// stored IDiscountCard.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            Log.Trace("Start method GetDiscountCard with " + ((discountCard == null) ? (System.Guid?)null : discountCard.Id));

            if(discountCard == null) {
                throw new System.ArgumentNullException("discountCard");
            }

            // An unknown card Id raises EntityNotFoundException tagged with the API's
            // IDiscountCard type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(discountCard.Id, typeof(IxteMex.Api.Data.Orders.IDiscountCard));

            Log.Trace("End method GetDiscountCard with " + result);

            return result;
        }

        /// <summary>
        /// Returns null for an unknown card Id, so callers can test for a card's existence without
        /// catching an exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            Log.Trace("Start method TryGetDiscountCard with " + ((discountCard == null) ? (System.Guid?)null : discountCard.Id));

            if(discountCard == null) {
                throw new System.ArgumentNullException("discountCard");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);

            Log.Trace("End method TryGetDiscountCard with " + result);

            return result;
        }

        /// <summary>
        /// Kitchen orders come from FrontEntities rather than ServerEntities. A method copied from
        /// a neighbour must keep this store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            Log.Trace("Start method GetKitchenOrder with " + ((kitchenOrder == null) ? (System.Guid?)null : kitchenOrder.Id));

            if(kitchenOrder == null) {
                throw new System.ArgumentNullException("kitchenOrder");
            }

            // The exception reports typeof(IxteMex.Api.Data.Kitchen.IKitchenOrder), which shares
            // its simple name with the server's Kitchen.IKitchenOrder result type. The full
            // namespaces tell them apart.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(kitchenOrder.Id, typeof(IxteMex.Api.Data.Kitchen.IKitchenOrder));

            Log.Trace("End method GetKitchenOrder with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant form of the kitchen order lookup, using the same FrontEntities store and
        /// returning null for an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            Log.Trace("Start method TryGetKitchenOrder with " + ((kitchenOrder == null) ? (System.Guid?)null : kitchenOrder.Id));

            if(kitchenOrder == null) {
                throw new System.ArgumentNullException("kitchenOrder");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);

            Log.Trace("End method TryGetKitchenOrder with " + result);

            return result;
        }

        /// <summary>
        /// The API type here is a product stocks list, but the entity fetched from FrontEntities is
        /// an IProductStocksContainer with the same Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            Log.Trace("Start method GetProductStocksList with " + ((productStocksList == null) ? (System.Guid?)null : productStocksList.Id));

            if(productStocksList == null) {
                throw new System.ArgumentNullException("productStocksList");
            }

            // Even though the lookup targets IProductStocksContainer, the thrown exception names
            // IProductStocksList, the type the caller supplied.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(productStocksList.Id, typeof(IxteMex.Api.Data.ProductStocks.IProductStocksList));

            Log.Trace("End method GetProductStocksList with " + result);

            return result;
        }

        /// <summary>
        /// Returns the FrontEntities stocks container, or null when no container has the list's Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            Log.Trace("Start method TryGetProductStocksList with " + ((productStocksList == null) ? (System.Guid?)null : productStocksList.Id));

            if(productStocksList == null) {
                throw new System.ArgumentNullException("productStocksList");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);

            Log.Trace("End method TryGetProductStocksList with " + result);

            return result;
        }

        /// <summary>
        /// Delivery cancel causes are looked up in ServerEntities under the server type of the same
        /// simple name.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            Log.Trace("Start method GetDeliveryCancelCause with " + ((deliveryCancelCause == null) ? (System.Guid?)null : deliveryCancelCause.Id));

            if(deliveryCancelCause == null) {
                throw new System.ArgumentNullException("deliveryCancelCause");
            }

            // A missing cause raises EntityNotFoundException with the cause's Id and the API-side
            // IDeliveryCancelCause type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMex.Api.Data.Brd.IDeliveryCancelCause));

            Log.Trace("End method GetDeliveryCancelCause with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant form of the cancel cause lookup; an unknown Id passes null through to the
        /// caller.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            Log.Trace("Start method TryGetDeliveryCancelCause with " + ((deliveryCancelCause == null) ? (System.Guid?)null : deliveryCancelCause.Id));

            if(deliveryCancelCause == null) {
                throw new System.ArgumentNullException("deliveryCancelCause");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);

            Log.Trace("End method TryGetDeliveryCancelCause with " + result);

            return result;
        }

        /// <summary>
        /// Reserves are read from FrontEntities, and the result type is IReserveEntity rather than
        /// a type named like the API's IReserve.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve) {
            Log.Trace("Start method GetReserve with " + ((reserve == null) ? (System.Guid?)null : reserve.Id));

            if(reserve == null) {
                throw new System.ArgumentNullException("reserve");
            }

            // The error is tagged with the API's IReserve type, so callers see the type they
            // passed in.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(reserve.Id, typeof(IxteMex.Api.Data.Brd.IReserve));

            Log.Trace("End method GetReserve with " + result);

            return result;
        }

        /// <summary>
        /// Same FrontEntities query as GetReserveSource, returning null instead of throwing when
        /// the reserve is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve) {
            Log.Trace("Start method TryGetReserve with " + ((reserve == null) ? (System.Guid?)null : reserve.Id));

            if(reserve == null) {
                throw new System.ArgumentNullException("reserve");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);

            Log.Trace("End method TryGetReserve with " + result);

            return result;
        }

        /// <summary>
        /// Regions come from ServerEntities, and the result type shares its simple name with the
        /// API's IRegion.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMex.Api.Data.Brd.IRegion region) {
            Log.Trace("Start method GetRegion with " + ((region == null) ? (System.Guid?)null : region.Id));

            if(region == null) {
                throw new System.ArgumentNullException("region");
            }

            // An unknown region Id raises EntityNotFoundException; nothing below runs in that
            // case.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(region.Id, typeof(IxteMex.Api.Data.Brd.IRegion));

            Log.Trace("End method GetRegion with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant region lookup that returns null for an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IxteMex.Api.Data.Brd.IRegion region) {
            Log.Trace("Start method TryGetRegion with " + ((region == null) ? (System.Guid?)null : region.Id));

            if(region == null) {
                throw new System.ArgumentNullException("region");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);

            Log.Trace("End method TryGetRegion with " + result);

            return result;
        }

        /// <summary>
        /// Cities are also read from ServerEntities, keyed by the city's Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity GetCitySource(IxteMex.Api.Data.Brd.ICity city) {
            Log.Trace("Start method GetCity with " + ((city == null) ? (System.Guid?)null : city.Id));

            if(city == null) {
                throw new System.ArgumentNullException("city");
            }

            // A missing city raises EntityNotFoundException tagged with the API's ICity type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(city.Id, typeof(IxteMex.Api.Data.Brd.ICity));

            Log.Trace("End method GetCity with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant city lookup; a null result means no stored city has that Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(IxteMex.Api.Data.Brd.ICity city) {
            Log.Trace("Start method TryGetCity with " + ((city == null) ? (System.Guid?)null : city.Id));

            if(city == null) {
                throw new System.ArgumentNullException("city");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);

            Log.Trace("End method TryGetCity with " + result);

            return result;
        }

        /// <summary>
        /// Streets are the only kind here looked up in CommonEntities, and they come back as
        /// IStreetEntity.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IxteMex.Api.Data.Brd.IStreet street) {
            Log.Trace("Start method GetStreet with " + ((street == null) ? (System.Guid?)null : street.Id));

            if(street == null) {
                throw new System.ArgumentNullException("street");
            }

            // An unknown street Id raises EntityNotFoundException carrying that Id and the API's
            // IStreet type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id) ?? throw new IxteMex.Api.Exceptions.EntityNotFoundException(street.Id, typeof(IxteMex.Api.Data.Brd.IStreet));

            Log.Trace("End method GetStreet with " + result);

            return result;
        }

        /// <summary>
        /// Tolerant street lookup against CommonEntities, the same store GetStreetSource uses.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IxteMex.Api.Data.Brd.IStreet street) {
            Log.Trace("Start method TryGetStreet with " + ((street == null) ? (System.Guid?)null : street.Id));

            if(street == null) {
                throw new System.ArgumentNullException("street");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);

            Log.Trace("End method TryGetStreet with " + result);

            // A null result from an unknown Id is returned unchanged, after the end trace has been
            // written.
            return result;
        }

        #endregion
    }
}
