/*
 * Serves id-based lookups for the V10Preview1 API. Each Try method fetches a cash-server entity by
 * Guid from one of three entity stores on ServiceFactory.Instance (ServerEntities, FrontEntities
 * or CommonEntities). It converts that entity to the API contract type with a fresh Data.Projector
 * and writes start and end trace lines around the work. Each Get method calls its Try partner and
 * turns a null result into an EntityNotFoundException carrying the id and the requested API
 * interface type. The methods keep no state of their own, share only the ServiceFactory singleton,
 * and need no particular call order.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <summary>
	/// Every entity kind follows the same Try/Get pair pattern. The contract name often differs
	/// from the cash-server entity it is projected from (for example, ICompoundItemTemplate comes
	/// from IModifierSchema and IClient from ICustomerEntity). When adding a pair, take the store
	/// and entity type from the cash-server side and the return type from the aliased API side.
	/// </summary>
	internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// The store result goes straight to the projector with no null check here, so whatever
		/// CreateFrom yields for a missing entity is what callers receive.
		/// GetCompoundItemTemplateById treats a null from this method as not found.
		/// </summary>
		public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
		{
			// The start line is written before the lookup, so a trace with a Start line but no
			// matching End line means TryGet or CreateFrom threw.
			Log.Trace($"Start method {nameof(TryGetCompoundItemTemplateById)} with {id}");
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			// A null apiResult interpolates as an empty string, so an End line ending in "with "
			// is how a miss appears in the trace.
			Log.Trace($"End method {nameof(TryGetCompoundItemTemplateById)} with {apiResult}");
			return apiResult;
		}

		public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
		{
			// For example, if TryGetCompoundItemTemplateById(x) returns null, this throws
			// EntityNotFoundException(x, typeof(ICompoundItemTemplate)). Any exception from the
			// lookup or projection propagates unchanged.
			return TryGetCompoundItemTemplateById(id) ?? throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
		}
		public IRemovalType TryGetRemovalTypeById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetRemovalTypeById)} with {id}");
			// Removal types come from ServerEntities, the same store used for modifier schemas,
			// price categories, discounts, payment and tax data, and devices.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetRemovalTypeById)} with {apiResult}");
			return apiResult;
		}

		public IRemovalType GetRemovalTypeById(Guid id)
		{
			// This method adds nothing beyond the Try variant except turning null into an
			// exception, so logging happens only once, inside TryGetRemovalTypeById.
			return TryGetRemovalTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IRemovalType));
		}
		public IOrder TryGetOrderById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetOrderById)} with {id}");
			// Orders are read from FrontEntities as IBaseOrderEntity, the base order entity type,
			// and projected to IOrder.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetOrderById)} with {apiResult}");
			return apiResult;
		}

		public IOrder GetOrderById(Guid id)
		{
			// Callers that must distinguish a missing order from other failures can catch
			// EntityNotFoundException, whose type argument here is IOrder.
			return TryGetOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IOrder));
		}
		public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetDeliveryOrderById)} with {id}");
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
			// Unlike the other projections, this CreateFrom overload takes a second argument.
			// Passing default(Maybe<ICustomerEntity>) supplies no looked-up customer, so only the
			// delivery order entity feeds the result.
			var apiResult = new Data.Projector().CreateFrom(result, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
			Log.Trace($"End method {nameof(TryGetDeliveryOrderById)} with {apiResult}");
			return apiResult;
		}

		public IDeliveryOrder GetDeliveryOrderById(Guid id)
		{
			// The exception names IDeliveryOrder, not IOrder, even though a delivery order id
			// could also be passed to GetOrderById.
			return TryGetDeliveryOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
		}
		public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetCookingPlaceTypeById)} with {id}");
			// Cooking place types are read as ICookingPlaceType on the cash-server side, which is
			// a different type from the API ICookingPlaceType returned here despite the shared
			// name.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetCookingPlaceTypeById)} with {apiResult}");
			return apiResult;
		}

		public ICookingPlaceType GetCookingPlaceTypeById(Guid id)
		{
			return TryGetCookingPlaceTypeById(id) ?? throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
		}
		public IPriceCategory TryGetPriceCategoryById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetPriceCategoryById)} with {id}");
			// The cash-server entity is IClientPriceCategory, but the contract exposes it as
			// IPriceCategory.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetPriceCategoryById)} with {apiResult}");
			return apiResult;
		}

		public IPriceCategory GetPriceCategoryById(Guid id)
		{
			return TryGetPriceCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IPriceCategory));
		}
		public IDiscountType TryGetDiscountTypeById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetDiscountTypeById)} with {id}");
			// Discount types are fetched through the IBaseDiscountType entity type and projected
			// to the API IDiscountType.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetDiscountTypeById)} with {apiResult}");
			return apiResult;
		}

		public IDiscountType GetDiscountTypeById(Guid id)
		{
			return TryGetDiscountTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountType));
		}
		public IDiscountCard TryGetDiscountCardById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetDiscountCardById)} with {id}");
			// Discount cards come from ServerEntities rather than the store used for clients, so
			// changing one lookup does not affect the other.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetDiscountCardById)} with {apiResult}");
			return apiResult;
		}

		public IDiscountCard GetDiscountCardById(Guid id)
		{
			return TryGetDiscountCardById(id) ?? throw new EntityNotFoundException(id, typeof(IDiscountCard));
		}
		public IKitchenOrder TryGetKitchenOrderById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetKitchenOrderById)} with {id}");
			// Kitchen orders are read from FrontEntities. The cash-server IKitchenOrder is
			// namespace-qualified because the unqualified name here binds to the API IKitchenOrder
			// returned by this method.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetKitchenOrderById)} with {apiResult}");
			return apiResult;
		}

		public IKitchenOrder GetKitchenOrderById(Guid id)
		{
			return TryGetKitchenOrderById(id) ?? throw new EntityNotFoundException(id, typeof(IKitchenOrder));
		}
		public IProductStocksList TryGetProductStocksListById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetProductStocksListById)} with {id}");
			// The entity is an IProductStocksContainer, exposed through the contract as
			// IProductStocksList.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetProductStocksListById)} with {apiResult}");
			return apiResult;
		}

		public IProductStocksList GetProductStocksListById(Guid id)
		{
			return TryGetProductStocksListById(id) ?? throw new EntityNotFoundException(id, typeof(IProductStocksList));
		}
		public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetDeliveryCancelCauseById)} with {id}");
			// Delivery cancel causes come from ServerEntities, while the delivery orders they
			// relate to come from FrontEntities.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetDeliveryCancelCauseById)} with {apiResult}");
			return apiResult;
		}

		public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
		{
			return TryGetDeliveryCancelCauseById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
		}
		public IReserve TryGetReserveById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetReserveById)} with {id}");
			// Reserves are read from FrontEntities as IReserveEntity and projected to IReserve.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetReserveById)} with {apiResult}");
			return apiResult;
		}

		public IReserve GetReserveById(Guid id)
		{
			return TryGetReserveById(id) ?? throw new EntityNotFoundException(id, typeof(IReserve));
		}
		public IRegion TryGetRegionById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetRegionById)} with {id}");
			// Regions and cities both come from ServerEntities, but streets, looked up below, come
			// from CommonEntities. Keep each store as shown when editing these methods.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetRegionById)} with {apiResult}");
			return apiResult;
		}

		public IRegion GetRegionById(Guid id)
		{
			return TryGetRegionById(id) ?? throw new EntityNotFoundException(id, typeof(IRegion));
		}
		public ICity TryGetCityById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetCityById)} with {id}");
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetCityById)} with {apiResult}");
			return apiResult;
		}

		public ICity GetCityById(Guid id)
		{
			return TryGetCityById(id) ?? throw new EntityNotFoundException(id, typeof(ICity));
		}
		public IStreet TryGetStreetById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetStreetById)} with {id}");
			// Streets use CommonEntities, one of only two lookups in this class that read from
			// that store; the other is clients.
			var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetStreetById)} with {apiResult}");
			return apiResult;
		}

		public IStreet GetStreetById(Guid id)
		{
			return TryGetStreetById(id) ?? throw new EntityNotFoundException(id, typeof(IStreet));
		}
		public IClient TryGetClientById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetClientById)} with {id}");
			// Clients are stored as ICustomerEntity. This is the same entity type that the
			// delivery-order projection accepts as an optional customer but is not given by
			// TryGetDeliveryOrderById.
			var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetClientById)} with {apiResult}");
			return apiResult;
		}

		public IClient GetClientById(Guid id)
		{
			return TryGetClientById(id) ?? throw new EntityNotFoundException(id, typeof(IClient));
		}
		public IMarketingSource TryGetMarketingSourceById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetMarketingSourceById)} with {id}");
			// Marketing sources are fetched from ServerEntities as IMarketingSource and projected
			// to the same-named contract type.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetMarketingSourceById)} with {apiResult}");
			return apiResult;
		}

		public IMarketingSource GetMarketingSourceById(Guid id)
		{
			return TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(id, typeof(IMarketingSource));
		}
		public ISurveyItem TryGetSurveyItemById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetSurveyItemById)} with {id}");
			// Survey items use the Survey sub-namespace entity type ISurveyItem, fully qualified
			// to keep it apart from the API ISurveyItem.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetSurveyItemById)} with {apiResult}");
			return apiResult;
		}

		public ISurveyItem GetSurveyItemById(Guid id)
		{
			return TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof(ISurveyItem));
		}
		public IPaymentType TryGetPaymentTypeById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetPaymentTypeById)} with {id}");
			// Payment types come from ServerEntities. The fully qualified IPaymentType keeps the
			// lookup apart from the API IPaymentType imported from the Payments namespace.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetPaymentTypeById)} with {apiResult}");
			return apiResult;
		}

		public IPaymentType GetPaymentTypeById(Guid id)
		{
			return TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IPaymentType));
		}
		public ITaxCategory TryGetTaxCategoryById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetTaxCategoryById)} with {id}");
			// Tax categories are read from ServerEntities and projected to the API ITaxCategory
			// from the Taxes namespace.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetTaxCategoryById)} with {apiResult}");
			return apiResult;
		}

		public ITaxCategory GetTaxCategoryById(Guid id)
		{
			return TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(ITaxCategory));
		}
		public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetCashRegisterInfoById)} with {id}");
			// The store holds ICashRegister entities, and the contract returns them as
			// ICashRegisterInfo.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetCashRegisterInfoById)} with {apiResult}");
			return apiResult;
		}

		public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
		{
			return TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
		}
		public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetPrintingDeviceInfoById)} with {id}");
			// Printing devices are read as IPrintingDevice and exposed as IPrintingDeviceInfo,
			// matching the cash-register pattern above.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetPrintingDeviceInfoById)} with {apiResult}");
			return apiResult;
		}

		public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
		{
			return TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));
		}
		public ICafeSession TryGetCafeSessionById(Guid id)
		{
			Log.Trace($"Start method {nameof(TryGetCafeSessionById)} with {id}");
			// Cafe sessions come from FrontEntities, the store also used for orders, kitchen
			// orders, product stocks and reserves.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
			var apiResult = new Data.Projector().CreateFrom(result);
			Log.Trace($"End method {nameof(TryGetCafeSessionById)} with {apiResult}");
			return apiResult;
		}

		public ICafeSession GetCafeSessionById(Guid id)
		{
			// This is the last Get wrapper. Like the others, it throws EntityNotFoundException
			// with the id and typeof(ICafeSession) when the Try variant returns null.
			return TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof(ICafeSession));
		}
	}
}
