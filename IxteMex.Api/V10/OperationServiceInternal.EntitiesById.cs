/*
 * Looks up single entities by Guid for the V10 API, with each entity kind served by a Try method
 * and a Get method. Each Try method logs the call, fetches the server-side entity by id from one
 * of three stores on ServiceFactory.Instance (ServerEntities, FrontEntities or CommonEntities),
 * converts it into an API data object with a new Projector, logs the result and returns it. Each
 * Get method calls its Try counterpart and turns a null result into an EntityNotFoundException
 * that carries the id and the requested API interface type. The methods keep no state between
 * calls, so they can be called in any order.
 */
using System;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

using Brarovo.CashServer.Services;
using ServerData = Brarovo.CashServer.Services.Data;

using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns whatever TryGetProductScaleById yields; a null result becomes an
		/// EntityNotFoundException tagged with the id and IProductScale, so callers of this method
		/// never receive null.
		/// </summary>
		public IProductScale GetProductScaleById (Guid id) {
			return TryGetProductScaleById (id) ?? throw new EntityNotFoundException (id, typeof (IProductScale));
		}

		/// <summary>
		/// Reads the measuring unit from ServerEntities and projects it; a null return here is what
		/// GetMeasuringUnitById below treats as a miss.
		/// </summary>
		public IMeasuringUnit TryGetMeasuringUnitById (Guid id) {
			// Concatenating the Guid uses its default string form; in the end trace, a null
			// projected object concatenates as an empty string, so logging never throws on a miss.
			Log.Trace ("Start method TryGetMeasuringUnitById with " + id);

			var measuringUnit = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IMeasuringUnit> (id);
			// A new Projector is built on every call, so no projection state is shared between
			// lookups or between methods of this class.
			var dataMeasuringUnit = new Projector ().CreateFrom (measuringUnit);

			Log.Trace ("End method TryGetMeasuringUnitById with " + dataMeasuringUnit);

			return dataMeasuringUnit;
		}

		public IMeasuringUnit GetMeasuringUnitById (Guid id) {
			// The exception names the API interface type, not the server entity type it was read
			// as, so the error matches what the caller asked for.
			return TryGetMeasuringUnitById (id) ?? throw new EntityNotFoundException (id, typeof (IMeasuringUnit));
		}

		public IProductSize TryGetProductSizeById (Guid id) {
			Log.Trace ("Start method TryGetProductSizeById with " + id);

			// Product sizes come from ServerEntities, the same store as measuring units and tags;
			// the store choice per method decides where an id can be found.
			var productSize = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IProductSize> (id);

			var dataProductSizeData = new Projector ().CreateFrom (productSize);

			Log.Trace ("End method TryGetProductSizeById with " + dataProductSizeData);

			return dataProductSizeData;
		}

		public IProductSize GetProductSizeById (Guid id) {
			return TryGetProductSizeById (id) ?? throw new EntityNotFoundException (id, typeof (IProductSize));
		}

		public IProductTag TryGetProductTagById (Guid id) {
			Log.Trace ("Start method TryGetProductTagById with " + id);

			// A tag id only resolves here if ServerEntities holds it as an IProductTag; a tag
			// group id passed here is not looked up as a group.
			var tag = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IProductTag> (id);

			var dataProductTag = new Projector ().CreateFrom (tag);

			Log.Trace ("End method TryGetProductTagById with " + dataProductTag);

			return dataProductTag;
		}

		public IProductTag GetProductTagById (Guid id) {
			return TryGetProductTagById (id) ?? throw new EntityNotFoundException (id, typeof (IProductTag));
		}

		public IProductTagGroup TryGetProductTagGroupById (Guid id) {
			Log.Trace ("Start method TryGetProductTagGroupById with " + id);

			var group = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IProductTagGroup> (id);

			var dataProductTagGroup = new Projector ().CreateFrom (group);

			Log.Trace ("End method TryGetProductTagGroupById with " + dataProductTagGroup);

			return dataProductTagGroup;
		}

		public IProductTagGroup GetProductTagGroupById (Guid id) {
			return TryGetProductTagGroupById (id) ?? throw new EntityNotFoundException (id, typeof (IProductTagGroup));
		}

		public ICompoundItemTemplate TryGetCompoundItemTemplateById (Guid id) {
			Log.Trace ("Start method TryGetCompoundItemTemplateById with " + id);

			// The template is read as an IModifierSchema, so an id resolves only if it belongs to
			// a modifier schema entity; the projection turns that schema into an
			// ICompoundItemTemplate, which is why the names differ.
			var schema = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IModifierSchema> (id);
			var dataTemplate = new Projector ().CreateFrom (schema);

			Log.Trace ("End method TryGetCompoundItemTemplateById with " + dataTemplate);

			return dataTemplate;
		}

		public ICompoundItemTemplate GetCompoundItemTemplateById (Guid id) {
			return TryGetCompoundItemTemplateById (id) ?? throw new EntityNotFoundException (id, typeof (ICompoundItemTemplate));
		}

		public IRemovalType TryGetRemovalTypeById (Guid id) {
			Log.Trace ("Start method TryGetRemovalTypeById with " + id);

			var type = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRemovalType> (id);

			var dataRemovalType = new Projector ().CreateFrom (type);

			Log.Trace ("End method TryGetRemovalTypeById with " + dataRemovalType);

			return dataRemovalType;
		}

		public IRemovalType GetRemovalTypeById (Guid id) {
			return TryGetRemovalTypeById (id) ?? throw new EntityNotFoundException (id, typeof (IRemovalType));
		}

		public IOrder TryGetOrderById (Guid id) {
			Log.Trace ("Start method TryGetOrderById with " + id);

			// Orders are read from FrontEntities rather than ServerEntities, and the lookup is
			// typed by the base order entity interface, so the id must match an entity exposed
			// through that interface.
			var order = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.Orders.IBaseOrderEntity> (id);

			var dataOrder = new Projector ().CreateFrom (order);

			Log.Trace ("End method TryGetOrderById with " + dataOrder);

			return dataOrder;
		}

		public IOrder GetOrderById (Guid id) {
			return TryGetOrderById (id) ?? throw new EntityNotFoundException (id, typeof (IOrder));
		}

		public IDeliveryOrder TryGetDeliveryOrderById(Guid id) {
			Log.Trace ("Start method TryGetDeliveryOrderById with " + id);

			// The explicit type pins which CreateFrom overload is chosen below, since delivery
			// orders use a two-argument projection.
			ServerData.Deliveries.IDeliveryOrderEntity order = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.Deliveries.IDeliveryOrderEntity> (id);

			// The delivery order projection also takes a customer; the default Maybe value is
			// passed in place of one, so no customer lookup happens in this method.
			var dataOrder = new Projector ().CreateFrom (order, default (Maybe<ServerData.ICustomerEntity>));

			Log.Trace ("End method TryGetDeliveryOrderById with " + dataOrder);

			return dataOrder;
		}

		public IDeliveryOrder GetDeliveryOrderById(Guid id) {
			// A delivery order id that is not found, or that FrontEntities does not hold as an
			// IDeliveryOrderEntity, ends in this exception.
			return TryGetDeliveryOrderById (id) ?? throw new EntityNotFoundException (id, typeof (IDeliveryOrder));
		}

		public ICookingPlaceType TryGetCookingPlaceTypeById (Guid id) {
			Log.Trace ("Start method TryGetCookingPlaceTypeById with " + id);

			var cookingPlaceType = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ICookingPlaceType> (id);

			var dataCookingPlaceType = new Projector ().CreateFrom (cookingPlaceType);

			Log.Trace ("End method TryGetCookingPlaceTypeById with " + dataCookingPlaceType);

			return dataCookingPlaceType;
		}

		public ICookingPlaceType GetCookingPlaceTypeById (Guid id) {
			return TryGetCookingPlaceTypeById (id) ?? throw new EntityNotFoundException (id, typeof (ICookingPlaceType));
		}

		public IPriceCategory TryGetPriceCategoryById (Guid id) {
			Log.Trace ("Start method TryGetPriceCategoryById with " + id);

			// Price categories are read as IClientPriceCategory and exposed as IPriceCategory; the
			// Get variant reports the latter type on a miss.
			var priceCategory = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IClientPriceCategory> (id);

			var dataPriceCategory = new Projector ().CreateFrom (priceCategory);

			Log.Trace ("End method TryGetPriceCategoryById with " + dataPriceCategory);

			return dataPriceCategory;
		}

		public IPriceCategory GetPriceCategoryById (Guid id) {
			return TryGetPriceCategoryById (id) ?? throw new EntityNotFoundException (id, typeof (IPriceCategory));
		}

		public IDiscountType TryGetDiscountTypeById (Guid id)
		{
			Log.Trace ("Start method TryGetDiscountTypeById with " + id);

			// The lookup uses the base discount type interface, so the id only needs to match that
			// interface, and the projection works from the base type.
			var baseDiscountType = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IBaseDiscountType> (id);

			var dataDiscountType = new Projector ().CreateFrom (baseDiscountType);

			Log.Trace ("End method TryGetDiscountTypeById with " + dataDiscountType);

			return dataDiscountType;
		}

		public IDiscountType GetDiscountTypeById (Guid id) {
			return TryGetDiscountTypeById (id) ?? throw new EntityNotFoundException (id, typeof (IDiscountType));
		}

		public IDiscountCard TryGetDiscountCardById (Guid id) {
			Log.Trace ("Start method TryGetDiscountCardById with " + id);

			var discountCard = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IDiscountCard> (id);

			var dataDiscountCard = new Projector ().CreateFrom (discountCard);

			Log.Trace ("End method TryGetDiscountCardById with " + dataDiscountCard);

			return dataDiscountCard;
		}

		public IDiscountCard GetDiscountCardById (Guid id) {
			return TryGetDiscountCardById (id) ?? throw new EntityNotFoundException (id, typeof (IDiscountCard));
		}

		public IKitchenOrder TryGetKitchenOrderById (Guid id) {
			Log.Trace ("Start method TryGetKitchenOrderById with " + id);

			// Kitchen orders come from FrontEntities, like orders and reserves, not from
			// ServerEntities.
			var kitchenOrder = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.Kitchen.IKitchenOrder> (id);

			var dataKitchenOrder = new Projector ().CreateFrom (kitchenOrder);

			Log.Trace ("End method TryGetKitchenOrderById with " + dataKitchenOrder);

			return dataKitchenOrder;
		}

		public IKitchenOrder GetKitchenOrderById (Guid id) {
			return TryGetKitchenOrderById (id) ?? throw new EntityNotFoundException (id, typeof (IKitchenOrder));
		}

		public IProductStocksList TryGetProductStocksListById (Guid id) {
			Log.Trace ("Start method TryGetProductStocksListById with " + id);

			// A stocks list is stored as an IProductStocksContainer in FrontEntities and projected
			// into an IProductStocksList.
			var productStocksList = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.ProductStocks.IProductStocksContainer> (id);

			var dataProductStocksList = new Projector ().CreateFrom (productStocksList);

			Log.Trace ("End method TryGetProductStocksListById with " + dataProductStocksList);

			return dataProductStocksList;
		}

		public IProductStocksList GetProductStocksListById (Guid id) {
			return TryGetProductStocksListById (id) ?? throw new EntityNotFoundException (id, typeof (IProductStocksList));
		}

		public IDeliveryCancelCause TryGetDeliveryCancelCauseById (Guid id) {
			Log.Trace ("Start method TryGetDeliveryCancelCauseById with " + id);

			var cancelCause = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IDeliveryCancelCause> (id);

			var dataCancelCause = new Projector ().CreateFrom (cancelCause);

			Log.Trace ("End method TryGetDeliveryCancelCauseById with " + dataCancelCause);

			return dataCancelCause;
		}

		public IDeliveryCancelCause GetDeliveryCancelCauseById (Guid id) {
			return TryGetDeliveryCancelCauseById (id) ?? throw new EntityNotFoundException (id, typeof (IDeliveryCancelCause));
		}

		public IReserve TryGetReserveById (Guid id)
		{
			Log.Trace ("Start method TryGetReserveById with " + id);

			// Reserves are read from FrontEntities as IReserveEntity.
			var reserveEntity = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.IReserveEntity> (id);

			var dataReserve = new Projector ().CreateFrom (reserveEntity);

			Log.Trace ("End method TryGetReserveById with " + dataReserve);

			return dataReserve;
		}

		public IReserve GetReserveById (Guid id) {
			return TryGetReserveById (id) ?? throw new EntityNotFoundException (id, typeof (IReserve));
		}

		public IRegion TryGetRegionById (Guid id)
		{
			Log.Trace ("Start method TryGetRegionById with " + id);

			// Regions and cities below both come from ServerEntities, while streets come from
			// CommonEntities, so address parts are spread over two stores.
			var region = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRegion> (id);

			var dataRegion = new Projector ().CreateFrom (region);

			Log.Trace ("End method TryGetRegionById with " + dataRegion);

			return dataRegion;
		}

		public IRegion GetRegionById (Guid id) {
			return TryGetRegionById (id) ?? throw new EntityNotFoundException (id, typeof(IRegion));
		}

		public ICity TryGetCityById (Guid id)
		{
			Log.Trace ("Start method TryGetCityById with " + id);

			var city = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ICity> (id);

			var dataCity = new Projector ().CreateFrom (city);

			Log.Trace ("End method TryGetCityById with " + dataCity);

			return dataCity;
		}

		public ICity GetCityById (Guid id) {
			return TryGetCityById (id) ?? throw new EntityNotFoundException (id, typeof (ICity));
		}

		public IStreet TryGetStreetById (Guid id)
		{
			Log.Trace ("Start method TryGetStreetById with " + id);

			// Streets are read from CommonEntities as IStreetEntity.
			var street = ServiceFactory.Instance.CommonEntities.TryGet<ServerData.IStreetEntity> (id);

			var dataStreet = new Projector ().CreateFrom (street);

			Log.Trace ("End method TryGetStreetById with " + dataStreet);

			return dataStreet;
		}

		public IStreet GetStreetById (Guid id) {
			return TryGetStreetById (id) ?? throw new EntityNotFoundException (id, typeof (IStreet));
		}

		public IClient TryGetClientById (Guid id) {
			Log.Trace ("Start method TryGetClientById with " + id);

			// Clients are read as ICustomerEntity from CommonEntities, the same entity type the
			// delivery order projection takes as its customer argument.
			var client = ServiceFactory.Instance.CommonEntities.TryGet<ServerData.ICustomerEntity> (id);
			var dataClient = new Projector ().CreateFrom (client);

			Log.Trace ("End method TryGetClientById with " + dataClient);

			return dataClient;
		}

		public IClient GetClientById (Guid id) {
			return TryGetClientById (id) ?? throw new EntityNotFoundException (id, typeof (IClient));
		}

		public IMarketingSource TryGetMarketingSourceById (Guid id) {
			Log.Trace ("Start method TryGetMarketingSourceById with " + id);

			// Marketing sources are read from ServerEntities.
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IMarketingSource> (id);

			var dataMarketingSource = new Projector ().CreateFrom (source);

			Log.Trace ("End method TryGetMarketingSourceById with " + dataMarketingSource);

			return dataMarketingSource;
		}

		public IMarketingSource GetMarketingSourceById (Guid id) {
			return TryGetMarketingSourceById (id) ?? throw new EntityNotFoundException (id, typeof (IMarketingSource));
		}

		public ISurveyItem TryGetSurveyItemById (Guid id) {
			Log.Trace ("Start method TryGetSurveyItemById with " + id);

			// Survey items use the server type from the Survey sub-namespace, which differs from
			// the API ISurveyItem returned here.
			var item = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.Survey.ISurveyItem> (id);

			var dataSurveyItem = new Projector ().CreateFrom (item);

			Log.Trace ("End method TryGetSurveyItemById with " + dataSurveyItem);

			return dataSurveyItem;
		}

		public ISurveyItem GetSurveyItemById (Guid id) {
			return TryGetSurveyItemById (id) ?? throw new EntityNotFoundException (id, typeof (ISurveyItem));
		}

		public IPaymentType TryGetPaymentTypeById (Guid id) {
			Log.Trace ("Start method TryGetPaymentTypeById with " + id);

			// Payment types are read from ServerEntities and projected into the API IPaymentType.
			var paymentType = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IPaymentType> (id);

			var dataPaymentType = new Projector ().CreateFrom (paymentType);

			Log.Trace ("End method TryGetPaymentTypeById with " + dataPaymentType);

			return dataPaymentType;
		}

		public IPaymentType GetPaymentTypeById (Guid id) {
			// Like every Get method here, this throws only when the Try call returns null; other
			// exceptions from the store or the projection pass through unchanged.
			return TryGetPaymentTypeById (id) ?? throw new EntityNotFoundException (id, typeof (IPaymentType));
		}
	}
}
