extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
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
    internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Maps an interface-side delivery order to its internal entity by id. The interface object
        /// and the internal record must share the same Id for the match to work. Throws on a null
        /// argument and on an unknown id, and never returns null.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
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
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            // The null check must come before reading Id. Without it the caller would get a
            // NullReferenceException instead of ArgumentNullException.
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(ICookingPlaceType cookingPlaceType)
        {
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException("cookingPlaceType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
        {
            if (priceCategory == null)
            {
                throw new ArgumentNullException("priceCategory");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
        {
            if (discountType == null)
            {
                throw new ArgumentNullException("discountType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IDiscountCard discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException("discountCard");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException("kitchenOrder");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
        }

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

        internal IProductStocksContainer TryGetProductStocksListSource(IProductStocksList productStocksList)
        {
            if (productStocksList == null)
            {
                throw new ArgumentNullException("productStocksList");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause)
        {
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException("deliveryCancelCause");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
        }
        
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

        internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IReserve reserve)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException("reserve");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(ICity city)
        {
            if (city == null)
            {
                throw new ArgumentNullException("city");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IStreet street)
        {
            if (street == null)
            {
                throw new ArgumentNullException("street");
            }
            return ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IMarketingSource marketingSource)
        {
            if (marketingSource == null)
            {
                throw new ArgumentNullException("marketingSource");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(ISurveyItem surveyItem)
        {
            if (surveyItem == null)
            {
                throw new ArgumentNullException("surveyItem");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IDonationType donationType)
        {
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(ITaxCategory taxCategory)
        {
            if (taxCategory == null)
            {
                throw new ArgumentNullException("taxCategory");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            if (cashRegisterInfo == null)
            {
                throw new ArgumentNullException("cashRegisterInfo");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException("printingDeviceInfo");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            if (outerEconomicActivityNomenclatureCode == null)
            {
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
        }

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

        internal Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamSource(IWaiterTeam waiterTeam)
        {
            if (waiterTeam == null)
            {
                throw new ArgumentNullException("waiterTeam");
            }
            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
        }

        #region IOperationService Members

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

        #endregion
    }
}
