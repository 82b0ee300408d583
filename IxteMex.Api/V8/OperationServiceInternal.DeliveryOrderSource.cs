extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
    using IDeliveryOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder;
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using IxteMexApiV8::IxteMex.Api.Data.Device;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.ProductStocks;
    using IxteMexApiV8::IxteMex.Api.Data.Brd;
    using IxteMexApiV8::IxteMex.Api.Data.Common;
    using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV8::IxteMex.Api.Data.Payments;
    using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
    using IxteMexApiV8::IxteMex.Api.Data.Security;
    using IxteMexApiV8::IxteMex.Api.Data.Taxes;
    using IxteMexApiV8::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;
    using IxteMex.Api.V8.Data;

    /// <summary>
    /// Предоставляет сервис операций.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Maps an interface-side delivery order to its internal entity by id. The interface object
        /// and the internal record must share the same Id for the match to work. Throws on a null
        /// argument and on an unknown id, and never returns null.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }
            // Delivery orders live in FrontEntities, not ServerEntities. Looking in another store
            // would report every order as missing.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            if (source == null)
            {
                // The exception names the interface type, not the internal one, so callers see the
                // type they passed in.
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            }
            return source;
        }

        /// <summary>
        /// Same lookup as GetDeliveryOrderSource, but an unknown id yields null instead of an
        /// exception. A null argument still throws.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            // The null check must come before reading Id. Without it the caller would get a
            // NullReferenceException instead of ArgumentNullException.
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
        }

#if REPEAT_OF_OperationServiceInternal_GetCookingPlaceTypeSource // a repeat: OperationServiceInternal.GetCookingPlaceTypeSource is built in OperationServiceInternal.OrderSources.cs
        /// <summary>
        /// Cooking place types are resolved from ServerEntities. Each Get/TryGet pair below follows
        /// one rule: Get throws EntityNotFoundException, TryGet returns null, and both throw
        /// ArgumentNullException for a null argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException("cookingPlaceType");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(cookingPlaceType.Id, typeof(ICookingPlaceType));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCookingPlaceTypeSource // a repeat: OperationServiceInternal.TryGetCookingPlaceTypeSource is built in OperationServiceInternal.OrderSources.cs
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException("cookingPlaceType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPriceCategorySource // a repeat: OperationServiceInternal.GetPriceCategorySource is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException("priceCategory");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPriceCategorySource // a repeat: OperationServiceInternal.TryGetPriceCategorySource is built in OperationServiceInternal.OrderSources.cs
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException("priceCategory");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDiscountTypeSource // a repeat: OperationServiceInternal.GetDiscountTypeSource is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetDiscountTypeSource // a repeat: OperationServiceInternal.TryGetDiscountTypeSource is built in OperationServiceInternal.OrderSources.cs
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDiscountCardSource // a repeat: OperationServiceInternal.GetDiscountCardSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IDiscountCard discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException("discountCard");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(discountCard.Id, typeof(IDiscountCard));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetDiscountCardSource // a repeat: OperationServiceInternal.TryGetDiscountCardSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IDiscountCard discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException("discountCard");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderSource // a repeat: OperationServiceInternal.GetKitchenOrderSource is built in OperationServiceInternal.PermissionsAndButtons.cs
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException("kitchenOrder");
            }
            // Kitchen orders are looked up in FrontEntities, like delivery orders, reserves and
            // cafe sessions. The other reference data in this class comes from ServerEntities.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(kitchenOrder.Id, typeof(IKitchenOrder));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchenOrderSource // a repeat: OperationServiceInternal.TryGetKitchenOrderSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException("kitchenOrder");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductStocksListSource // a repeat: OperationServiceInternal.GetProductStocksListSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal IProductStocksContainer GetProductStocksListSource(IProductStocksList productStocksList)
        {
            if (productStocksList == null)
            {
                throw new ArgumentNullException("productStocksList");
            }
            // The interface-side stocks list is matched to an IProductStocksContainer in
            // FrontEntities by the list's Id. The two types differ, but they share the key.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
            if (source == null)
            {
                // The reported type is IProductStocksList, the type the caller passed, not the
                // container type that was looked up.
                throw new EntityNotFoundException(productStocksList.Id, typeof(IProductStocksList));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductStocksListSource // a repeat: OperationServiceInternal.TryGetProductStocksListSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal IProductStocksContainer TryGetProductStocksListSource(IProductStocksList productStocksList)
        {
            if (productStocksList == null)
            {
                throw new ArgumentNullException("productStocksList");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDeliveryCancelCauseSource // a repeat: OperationServiceInternal.GetDeliveryCancelCauseSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause)
        {
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException("deliveryCancelCause");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IDeliveryCancelCause));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetDeliveryCancelCauseSource // a repeat: OperationServiceInternal.TryGetDeliveryCancelCauseSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause)
        {
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException("deliveryCancelCause");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_GetReserveSource // a repeat: OperationServiceInternal.GetReserveSource is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
        internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IReserve reserve)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }
            // Reserves are front-side entities. Their ids must be present in FrontEntities, not in
            // the server reference data.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveSource // a repeat: OperationServiceInternal.TryGetReserveSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IReserve reserve)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRegionSource // a repeat: OperationServiceInternal.GetRegionSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(region.Id, typeof(IRegion));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRegionSource // a repeat: OperationServiceInternal.TryGetRegionSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCitySource // a repeat: OperationServiceInternal.GetCitySource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.ICity GetCitySource(ICity city)
        {
            if (city == null)
            {
                throw new ArgumentNullException("city");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(city.Id, typeof(ICity));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCitySource // a repeat: OperationServiceInternal.TryGetCitySource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(ICity city)
        {
            if (city == null)
            {
                throw new ArgumentNullException("city");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetStreetSource // a repeat: OperationServiceInternal.GetStreetSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IStreet street)
        {
            if (street == null)
            {
                throw new ArgumentNullException("street");
            }
            // Streets come from CommonEntities. This is the third store, used only for streets and
            // clients in this class.
            var source = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(street.Id, typeof(IStreet));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetStreetSource // a repeat: OperationServiceInternal.TryGetStreetSource is built in OperationServiceInternal.ClientAndAddressSources.cs
        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IStreet street)
        {
            if (street == null)
            {
                throw new ArgumentNullException("street");
            }
            return ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetClientSource // a repeat: OperationServiceInternal.GetClientSource is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            // Clients map to ICustomerEntity in CommonEntities. The exception below still reports
            // IClient.
            var source = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(client.Id, typeof(IClient));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetClientSource // a repeat: OperationServiceInternal.TryGetClientSource is built in ApiObjectsCommon.generated.cs
        /// <summary>
        /// Returns null when no customer has this id. Callers must handle null, unlike with
        /// GetClientSource.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            return ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetMarketingSourceSource // a repeat: OperationServiceInternal.GetMarketingSourceSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IMarketingSource marketingSource)
        {
            if (marketingSource == null)
            {
                throw new ArgumentNullException("marketingSource");
            }
            // Marketing sources are server reference data, looked up by the interface object's Id.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(marketingSource.Id, typeof(IMarketingSource));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetMarketingSourceSource // a repeat: OperationServiceInternal.TryGetMarketingSourceSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IMarketingSource marketingSource)
        {
            if (marketingSource == null)
            {
                throw new ArgumentNullException("marketingSource");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetSurveyItemSource // a repeat: OperationServiceInternal.GetSurveyItemSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(ISurveyItem surveyItem)
        {
            if (surveyItem == null)
            {
                throw new ArgumentNullException("surveyItem");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(surveyItem.Id, typeof(ISurveyItem));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetSurveyItemSource // a repeat: OperationServiceInternal.TryGetSurveyItemSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(ISurveyItem surveyItem)
        {
            if (surveyItem == null)
            {
                throw new ArgumentNullException("surveyItem");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPaymentTypeSource // a repeat: OperationServiceInternal.GetPaymentTypeSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            // Payment types are resolved from ServerEntities. An id unknown to the server makes
            // GetPaymentTypeSource throw rather than fall back.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(paymentType.Id, typeof(IPaymentType));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPaymentTypeSource // a repeat: OperationServiceInternal.TryGetPaymentTypeSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDonationTypeSource // a repeat: OperationServiceInternal.GetDonationTypeSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IDonationType donationType)
        {
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(donationType.Id, typeof(IDonationType));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetDonationTypeSource // a repeat: OperationServiceInternal.TryGetDonationTypeSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IDonationType donationType)
        {
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTaxCategorySource // a repeat: OperationServiceInternal.GetTaxCategorySource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(ITaxCategory taxCategory)
        {
            if (taxCategory == null)
            {
                throw new ArgumentNullException("taxCategory");
            }
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(taxCategory.Id, typeof(ITaxCategory));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTaxCategorySource // a repeat: OperationServiceInternal.TryGetTaxCategorySource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(ITaxCategory taxCategory)
        {
            if (taxCategory == null)
            {
                throw new ArgumentNullException("taxCategory");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterInfoSource // a repeat: OperationServiceInternal.GetCashRegisterInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            if (cashRegisterInfo == null)
            {
                throw new ArgumentNullException("cashRegisterInfo");
            }
            // The cash register info maps to ICashRegister by id. The exception reports
            // ICashRegisterInfo.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(ICashRegisterInfo));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCashRegisterInfoSource // a repeat: OperationServiceInternal.TryGetCashRegisterInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            if (cashRegisterInfo == null)
            {
                throw new ArgumentNullException("cashRegisterInfo");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.GetPrintingDeviceInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPrintingDevice GetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException("printingDeviceInfo");
            }
            // The printing device info maps to IPrintingDevice in ServerEntities by id.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IPrintingDeviceInfo));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.TryGetPrintingDeviceInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException("printingDeviceInfo");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCafeSessionSource // a repeat: OperationServiceInternal.GetCafeSessionSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionSource(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            // Cafe sessions are front-side, so they are read from FrontEntities.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(cafeSession.Id, typeof(ICafeSession));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCafeSessionSource // a repeat: OperationServiceInternal.TryGetCafeSessionSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetOuterEconomicActivityNomenclatureCodeSource // a repeat: OperationServiceInternal.GetOuterEconomicActivityNomenclatureCodeSource is built in OperationServiceInternal.OrganizationLookupsById.cs
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            if (outerEconomicActivityNomenclatureCode == null)
            {
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            }
            // The nomenclature code is looked up by the interface object's Id in ServerEntities.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IOuterEconomicActivityNomenclatureCode));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetOuterEconomicActivityNomenclatureCodeSource // a repeat: OperationServiceInternal.TryGetOuterEconomicActivityNomenclatureCodeSource is built in OperationServiceInternal.OrganizationLookupsById.cs
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            if (outerEconomicActivityNomenclatureCode == null)
            {
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetWaiterTeamSource // a repeat: OperationServiceInternal.GetWaiterTeamSource is built in OperationServiceInternal.OrganizationLookupsById.cs
        internal Brarovo.CashServer.Services.Data.IWaiterTeam GetWaiterTeamSource(IWaiterTeam waiterTeam)
        {
            if (waiterTeam == null)
            {
                throw new ArgumentNullException("waiterTeam");
            }
            // Waiter teams are server reference data. Get throws when the id is unknown, and the
            // Try variant below returns null.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
            if (source == null)
            {
                throw new EntityNotFoundException(waiterTeam.Id, typeof(IWaiterTeam));
            }
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamSource // a repeat: OperationServiceInternal.TryGetWaiterTeamSource is built in OperationServiceInternal.OrganizationLookupsById.cs
        internal Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamSource(IWaiterTeam waiterTeam)
        {
            if (waiterTeam == null)
            {
                throw new ArgumentNullException("waiterTeam");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
        }
#endif

        #region IOperationService Members

#if REPEAT_OF_OperationServiceInternal_TryGetUserById // a repeat: OperationServiceInternal.TryGetUserById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Сотрудник или null.</returns>
        public IUser TryGetUserById(Guid id)
        {
            // The lookup goes straight to the server store and projects the result into the
            // interface type. GetUserById only reports a missing user if this projection yields
            // null when nothing is found, so keep that behaviour if the projection changes.
            var user = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is built on every call, so no projection state is shared between
            // lookups.
            return new Projector().CreateFrom(user);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUserById // a repeat: OperationServiceInternal.GetUserById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Сотрудник.</returns>
        /// <exception cref="EntityNotFoundException">Сущность не найдена.</exception>
        public IUser GetUserById(Guid id)
        {
            // Not-found detection here depends entirely on TryGetUserById returning null. The
            // exception names the interface type IUser, with the id the caller passed in.
            var user = TryGetUserById(id);
            if (user == null)
            {
                throw new EntityNotFoundException(id, typeof(IUser));
            }
            return user;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRoleById // a repeat: OperationServiceInternal.TryGetRoleById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Роль сотрудника или null.</returns>
        public IRole TryGetRoleById(Guid id)
        {
            // Roles are read from ServerEntities and projected in the same way as users.
            // GetRoleById treats a null projection as "role does not exist".
            var role = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            return new Projector().CreateFrom(role);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRoleById // a repeat: OperationServiceInternal.GetRoleById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Роль сотрудника.</returns>
        /// <exception cref="EntityNotFoundException">Сущность не найдена.</exception>
        public IRole GetRoleById(Guid id)
        {
            // This throws only when TryGetRoleById yields null. An id that resolves to a record
            // always comes back as a projected role.
            var role = TryGetRoleById(id);
            if (role == null)
            {
                throw new EntityNotFoundException(id, typeof(IRole));
            }
            return role;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTableById // a repeat: OperationServiceInternal.TryGetTableById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Стол или null.</returns>
        public ITable TryGetTableById(Guid id)
        {
            // Tables come from ServerEntities and are projected per call. GetTableById depends on
            // the projection giving null for an unknown id.
            var table = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            return new Projector().CreateFrom(table);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTableById // a repeat: OperationServiceInternal.GetTableById is built in OperationServiceInternal.OrganizationLookupsById.cs
        /// <summary>
        /// Выполняет поиск сущности по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор сущности.</param>
        /// <returns>Стол.</returns>
        /// <exception cref="EntityNotFoundException">Сущность не найдена.</exception>
        public ITable GetTableById(Guid id)
        {
            // Not-found is decided solely by a null from TryGetTableById. The exception carries
            // the requested id and the interface type ITable.
            var table = TryGetTableById(id);
            if (table == null)
            {
                throw new EntityNotFoundException(id, typeof(ITable));
            }
            return table;
        }
#endif

        #endregion
    }
}
