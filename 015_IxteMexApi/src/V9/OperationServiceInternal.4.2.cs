/*
 * Turns V9 API data objects back into the cash server's own entities by looking up each object's
 * Id in one of three entity stores on ServiceFactory.Instance: ServerEntities, FrontEntities or
 * CommonEntities. Most entity kinds come in pairs. A Get...Source method turns a failed lookup
 * into an EntityNotFoundException, and a TryGet...Source method returns the null to its caller.
 * Every method rejects a null argument with ArgumentNullException and writes a Trace line on entry
 * and on exit, so the log shows the argument and the resolved entity for each call. The methods
 * keep no state of their own; everything they read comes through the factory singleton. The extern
 * alias keeps the V9 contract's IxteMex.Api types apart from same-named types reachable through
 * the global alias.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up the discount card in ServerEntities by Id and returns null when no card with
        /// that Id is stored, so callers must check the result before using it.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            // The entry trace runs before the null check, so a null argument still writes a Start
            // line; concatenating null adds nothing, and the line simply ends after "with ".
            Log.Trace("Start method TryGetDiscountCard with " + discountCard);
            if (discountCard == null) throw new ArgumentNullException("discountCard");

            // Only the API object's Id is read, so any two API objects carrying the same Id
            // resolve to the same stored entity, whatever their other properties hold.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);

            // On a miss the result is null and this exit line also ends after "with ", which is
            // how a failed lookup shows in the log.
            Log.Trace("End method TryGetDiscountCard with " + result);

            return result;
        }

        /// <summary>
        /// Kitchen orders are read from FrontEntities, not ServerEntities; unlike the TryGet
        /// variant, a miss here throws instead of returning null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            Log.Trace("Start method GetKitchenOrder with " + kitchenOrder);
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");

            // The throw expression on the right of ?? runs only when TryGet returns null. The
            // exception carries the requested Id and the V9 interface type rather than the server
            // entity type, so the error is in the API caller's terms.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder));

            Log.Trace("End method GetKitchenOrder with " + result);

            return result;
        }

        /// <summary>
        /// Same store and key as GetKitchenOrderSource but without the throw, for callers that
        /// treat an absent order as a normal case.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            Log.Trace("Start method TryGetKitchenOrder with " + kitchenOrder);
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");

            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);

            Log.Trace("End method TryGetKitchenOrder with " + result);

            return result;
        }

        /// <summary>
        /// The API's product stocks list maps onto a server IProductStocksContainer held in
        /// FrontEntities; the two types share no name, and the only link between them is the Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            Log.Trace("Start method GetProductStocksList with " + productStocksList);
            if (productStocksList == null) throw new ArgumentNullException("productStocksList");

            // For example, if a list's Id has no container in FrontEntities, TryGet returns null
            // and the ?? branch throws EntityNotFoundException with that Id and typeof
            // IProductStocksList.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList));

            Log.Trace("End method GetProductStocksList with " + result);

            return result;
        }

        /// <summary>
        /// Nullable counterpart of GetProductStocksListSource: same store, same key, null on a
        /// miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            Log.Trace("Start method TryGetProductStocksList with " + productStocksList);
            if (productStocksList == null) throw new ArgumentNullException("productStocksList");

            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);

            Log.Trace("End method TryGetProductStocksList with " + result);

            return result;
        }

        /// <summary>
        /// Delivery cancel causes are resolved from ServerEntities; a missing one ends the call
        /// with EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            Log.Trace("Start method GetDeliveryCancelCause with " + deliveryCancelCause);
            if (deliveryCancelCause == null) throw new ArgumentNullException("deliveryCancelCause");

            // The exception names the Brd IDeliveryCancelCause API interface, not the server's
            // IDeliveryCancelCause of the same short name.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause));

            Log.Trace("End method GetDeliveryCancelCause with " + result);

            return result;
        }

        /// <summary>
        /// Returns null instead of throwing when ServerEntities holds no cancel cause with this Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            Log.Trace("Start method TryGetDeliveryCancelCause with " + deliveryCancelCause);
            if (deliveryCancelCause == null) throw new ArgumentNullException("deliveryCancelCause");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);

            Log.Trace("End method TryGetDeliveryCancelCause with " + result);

            return result;
        }

        /// <summary>
        /// Reservations resolve to IReserveEntity from FrontEntities, the same store used for
        /// kitchen orders and product stocks.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            Log.Trace("Start method GetReserve with " + reserve);
            if (reserve == null) throw new ArgumentNullException("reserve");

            // A miss throws with typeof IReserve, the API name, even though the stored type is
            // IReserveEntity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(reserve.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve));

            Log.Trace("End method GetReserve with " + result);

            return result;
        }

        /// <summary>
        /// Nullable counterpart of GetReserveSource, reading the same FrontEntities store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            Log.Trace("Start method TryGetReserve with " + reserve);
            if (reserve == null) throw new ArgumentNullException("reserve");

            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);

            Log.Trace("End method TryGetReserve with " + result);

            return result;
        }

        /// <summary>
        /// Regions come from ServerEntities; the Get form throws when the Id is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion region)
        {
            Log.Trace("Start method GetRegion with " + region);
            if (region == null) throw new ArgumentNullException("region");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(region.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion));

            Log.Trace("End method GetRegion with " + result);

            return result;
        }

        /// <summary>
        /// Same ServerEntities lookup as GetRegionSource, returning null when no region matches.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion region)
        {
            Log.Trace("Start method TryGetRegion with " + region);
            if (region == null) throw new ArgumentNullException("region");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);

            Log.Trace("End method TryGetRegion with " + result);

            return result;
        }

        /// <summary>
        /// Cities, like regions, are read from ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity GetCitySource(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity city)
        {
            Log.Trace("Start method GetCity with " + city);
            if (city == null) throw new ArgumentNullException("city");

            // An unknown city Id raises EntityNotFoundException carrying that Id and typeof ICity.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(city.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity));

            Log.Trace("End method GetCity with " + result);

            return result;
        }

        /// <summary>
        /// Nullable counterpart of GetCitySource.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity city)
        {
            Log.Trace("Start method TryGetCity with " + city);
            if (city == null) throw new ArgumentNullException("city");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);

            Log.Trace("End method TryGetCity with " + result);

            return result;
        }
		
        /// <summary>
        /// Streets are read from CommonEntities, the third store, which the client lookups below
        /// also use.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet street)
        {
            Log.Trace("Start method GetStreet with " + street);
            if (street == null) throw new ArgumentNullException("street");

            // The stored type is IStreetEntity, while the exception reports the API's IStreet type
            // for a miss.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(street.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet));

            Log.Trace("End method GetStreet with " + result);

            return result;
        }

        /// <summary>
        /// Same CommonEntities lookup as GetStreetSource, null on a miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet street)
        {
            Log.Trace("Start method TryGetStreet with " + street);
            if (street == null) throw new ArgumentNullException("street");

            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);

            Log.Trace("End method TryGetStreet with " + result);

            return result;
        }
		
        /// <summary>
        /// An API client resolves to a server ICustomerEntity in CommonEntities; on a miss the
        /// exception still names IClient, the type the caller sent.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient client)
        {
            Log.Trace("Start method GetClient with " + client);
            if (client == null) throw new ArgumentNullException("client");

            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(client.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient));

            Log.Trace("End method GetClient with " + result);

            return result;
        }

        /// <summary>
        /// Nullable counterpart of GetClientSource, for callers that check whether a customer
        /// exists before acting on it.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient client)
        {
            Log.Trace("Start method TryGetClient with " + client);
            if (client == null) throw new ArgumentNullException("client");

            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);

            Log.Trace("End method TryGetClient with " + result);

            return result;
        }
		
        /// <summary>
        /// Marketing sources are resolved from ServerEntities by Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method GetMarketingSource with " + marketingSource);
            if (marketingSource == null) throw new ArgumentNullException("marketingSource");

            // A missing Id raises EntityNotFoundException with typeof the Brd IMarketingSource API
            // interface.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource));

            Log.Trace("End method GetMarketingSource with " + result);

            return result;
        }

        /// <summary>
        /// Returns null rather than throwing when no marketing source has this Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method TryGetMarketingSource with " + marketingSource);
            if (marketingSource == null) throw new ArgumentNullException("marketingSource");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);

            Log.Trace("End method TryGetMarketingSource with " + result);

            return result;
        }
		
        /// <summary>
        /// Survey items live under the server's Survey namespace and are read from ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method GetSurveyItem with " + surveyItem);
            if (surveyItem == null) throw new ArgumentNullException("surveyItem");

            // When the Id has no stored item, the exception carries that Id and typeof the API
            // ISurveyItem.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem));

            Log.Trace("End method GetSurveyItem with " + result);

            return result;
        }

        /// <summary>
        /// Nullable counterpart of GetSurveyItemSource.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method TryGetSurveyItem with " + surveyItem);
            if (surveyItem == null) throw new ArgumentNullException("surveyItem");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);

            Log.Trace("End method TryGetSurveyItem with " + result);

            return result;
        }
		
        /// <summary>
        /// Payment types come from ServerEntities, like the other reference data here such as
        /// regions, cities and cancel causes.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method GetPaymentType with " + paymentType);
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // A missing payment type ends the call with EntityNotFoundException naming the
            // Payments IPaymentType API interface.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType));

            Log.Trace("End method GetPaymentType with " + result);

            return result;
        }

        /// <summary>
        /// Same ServerEntities lookup as GetPaymentTypeSource, returning null on a miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method TryGetPaymentType with " + paymentType);
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);

            Log.Trace("End method TryGetPaymentType with " + result);

            return result;
        }
		
        /// <summary>
        /// Donation types are resolved from ServerEntities, and a miss always throws; this method
        /// has no null-returning counterpart.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            Log.Trace("Start method GetDonationType with " + donationType);
            if (donationType == null) throw new ArgumentNullException("donationType");

            // The exception carries the requested Id and typeof the Payments IDonationType API
            // interface.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id) ??
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.EntityNotFoundException(donationType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType));

            Log.Trace("End method GetDonationType with " + result);

            return result;
        }
    }
}
