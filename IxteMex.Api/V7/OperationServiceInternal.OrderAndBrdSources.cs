/*
 * Resolves API objects and ids to the server's internal entities, and projects internal entities
 * back into API objects. The internal methods take an API object, read its Id and look it up in
 * one of three stores reached through ServiceFactory.Instance: ServerEntities, FrontEntities or
 * CommonEntities, chosen per kind. Each kind has a Get form, which throws EntityNotFoundException
 * when the lookup yields null, and a TryGet form, which returns that null instead. The public
 * Guid-based methods fetch an entity from ServerEntities and pass it to a new Projector, and their
 * Get form calls TryGet and throws on a null projection. The extern alias must come before every
 * using directive, and it fixes which assembly the IxteMexApiV7:: prefix means.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IDiscountCard

        /// <summary>
        /// Resolves an API discount card to the server's own card by looking up its Id in
        /// ServerEntities. It returns the internal entity, not the API object passed in. A miss is
        /// an error here, so callers that must tolerate a missing card use TryGetDiscountCardSource
        /// instead.
        /// </summary>
        internal IDiscountCard GetDiscountCardSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            // A null argument is rejected before any lookup, so no store is queried on null input.
            if (discountCard == null)
                throw new ArgumentNullException(nameof(discountCard));
            // The API object is used only for its Id. Its other properties are neither read nor
            // compared with the stored entity.
            var card = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
            // Example: a card whose Id is not in ServerEntities gives null here. The exception
            // then carries that Id and the API card type, so the caller sees the type it passed
            // rather than the internal one.
            if (card == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard));
            return card;
        }

        /// <summary>
        /// Same lookup as GetDiscountCardSource, but an unknown Id comes back as null instead of an
        /// exception. Callers must check the result before using it.
        /// </summary>
        internal IDiscountCard TryGetDiscountCardSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            // Only the missing-entity case is softened. A null argument still throws, as it does
            // in the Get form.
            if (discountCard == null)
                throw new ArgumentNullException(nameof(discountCard));
            var card = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
            return card;
        }

        #endregion

        #region IKitchenOrder

        /// <summary>
        /// Resolves an API kitchen order by Id. Unlike discount cards, kitchen orders are read from
        /// FrontEntities, so changing the store here changes where every caller finds its orders.
        /// </summary>
        internal IKitchenOrder GetKitchenOrderSource(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            // Null input fails fast with the parameter name, before FrontEntities is touched.
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));
            // The returned object comes from the store and is a different object from the
            // kitchenOrder argument, even when both share the same Id.
            var newKitchenOrder = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
            // An Id that FrontEntities does not hold ends here. The exception reports the API
            // kitchen order type.
            if (newKitchenOrder == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder));
            return newKitchenOrder;
        }

        /// <summary>
        /// Null-returning counterpart of GetKitchenOrderSource. It uses the same store,
        /// FrontEntities, so both forms always agree on whether an order exists.
        /// </summary>
        internal IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            // Rejecting null here keeps both forms consistent: only a missing entity differs
            // between them, never a missing argument.
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));
            var newKitchenOrder = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
            return newKitchenOrder;
        }

        #endregion

        #region IProductStocksList

        /// <summary>
        /// Maps an API product stocks list to the internal IProductStocksContainer with the same
        /// Id. The two types differ, but the shared Id is the only link between them.
        /// </summary>
        internal IProductStocksContainer GetProductStocksListSource(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            // Null check and throw share one line here. The behaviour is the same as the other
            // guards in this file.
            if (productStocksList == null) throw new ArgumentNullException(nameof(productStocksList));
            // The lookup goes to FrontEntities with the container type. An entity stored under
            // this Id with some other type is not what is requested here.
            var container = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
            // The exception names the API list type, not IProductStocksContainer, so the error
            // message matches what the caller supplied.
            if (container == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList));
            return container;
        }

        /// <summary>
        /// Returns the container or null. Unlike the other Try forms, it returns the lookup result
        /// directly without a local variable, with the same effect.
        /// </summary>
        internal IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            // The only exception this method raises itself is for a null argument.
            if (productStocksList == null)
                throw new ArgumentNullException(nameof(productStocksList));
            return ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
        }

        #endregion

        #region IDeliveryCancelCause

        /// <summary>
        /// Resolves an API delivery cancel cause by Id from ServerEntities. The API type sits in
        /// the Brd namespace, while the internal IDeliveryCancelCause comes from the CashServer
        /// data namespaces imported at the top.
        /// </summary>
        internal IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            // Fails before the lookup, so deliveryCancelCause.Id is never read from a null
            // reference.
            if (deliveryCancelCause == null)
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            // Reference data of this kind is looked up in ServerEntities, the same store used for
            // regions, cities and payment types.
            var cause = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);
            // A cause that is not found becomes EntityNotFoundException with the requested Id and
            // the API cause type.
            if (cause == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause));
            return cause;
        }

        /// <summary>
        /// Same lookup as the Get form, but a null result is passed straight through to the caller.
        /// </summary>
        internal IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            // Null input is still an error here, even though a missing entity is not.
            if (deliveryCancelCause == null)
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            var cause = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);
            return cause;
        }

        #endregion

        #region IReserve

        /// <summary>
        /// Maps an API reserve to the internal IReserveEntity held in FrontEntities. The internal
        /// type name differs from the API name, and the Id is what connects the two.
        /// </summary>
        internal IReserveEntity GetReserveSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            // Guard for null input, as in every API-object lookup in this file.
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            // Reserves are looked up in FrontEntities, not ServerEntities. A reserve that exists
            // only in another store is reported as not found.
            var reserveEntity = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);
            // The exception reports the API IReserve type with the requested Id.
            if (reserveEntity == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(reserve.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve));
            return reserveEntity;
        }

        /// <summary>
        /// Try form of GetReserveSource. It uses the same store and type and returns null when
        /// nothing matches.
        /// </summary>
        internal IReserveEntity TryGetReserveSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            // Only a null argument throws here.
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            var reserveEntity = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);
            return reserveEntity;
        }

        #endregion

        #region IRegion

        /// <summary>
        /// Resolves an API region to the internal region with the same Id in ServerEntities.
        /// </summary>
        internal IRegion GetRegionSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion region)
        {
            // Null arguments are rejected before the store is consulted.
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            var newRegion = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id);
            // Example: a region Id that is absent from ServerEntities raises
            // EntityNotFoundException naming the Brd IRegion API type.
            if (newRegion == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(region.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion));
            return newRegion;
        }

        /// <summary>
        /// Null-tolerant variant of GetRegionSource. An unknown Id gives null.
        /// </summary>
        internal IRegion TryGetRegionSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion region)
        {
            // The argument itself must still be non-null.
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            var newRegion = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id);
            return newRegion;
        }

        #endregion

        #region ICity

        /// <summary>
        /// Resolves an API city by Id in ServerEntities, with the same pattern as regions.
        /// </summary>
        internal ICity GetCitySource(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity city)
        {
            // Throws ArgumentNullException with the parameter name city.
            if (city == null)
                throw new ArgumentNullException(nameof(city));
            var newCity = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);
            // A miss is reported with the API ICity type and the Id that was asked for.
            if (newCity == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(city.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity));
            return newCity;
        }

        /// <summary>
        /// Returns the internal city or null. It never throws for an unknown Id.
        /// </summary>
        internal ICity TryGetCitySource(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity city)
        {
            // Guard against a null argument, as in the Get form.
            if (city == null)
                throw new ArgumentNullException(nameof(city));
            var newCity = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);
            return newCity;
        }

        #endregion

        #region IStreet

        /// <summary>
        /// Maps an API street to IStreetEntity from CommonEntities. Streets and clients are the two
        /// kinds in this file read from that third store.
        /// </summary>
        internal IStreetEntity GetStreetSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet street)
        {
            // The guard runs first, so street.Id below is always read from a non-null object.
            if (street == null)
                throw new ArgumentNullException(nameof(street));
            // CommonEntities is queried with the internal entity type. Using ServerEntities or
            // FrontEntities here would not find streets stored in CommonEntities.
            var newStreet = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
            // The exception carries the API IStreet type, not IStreetEntity.
            if (newStreet == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(street.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet));
            return newStreet;
        }

        /// <summary>
        /// Try form for streets. It queries CommonEntities the same way and returns null on a miss.
        /// </summary>
        internal IStreetEntity TryGetStreetSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet street)
        {
            // A null argument still throws.
            if (street == null)
                throw new ArgumentNullException(nameof(street));
            var newStreet = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
            return newStreet;
        }

        #endregion

        #region IClient

        /// <summary>
        /// Maps an API client to the internal ICustomerEntity in CommonEntities. The two share only
        /// the Id, and the internal type has a different name.
        /// </summary>
        internal ICustomerEntity GetClientSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient client)
        {
            // Rejects null before the lookup.
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            // A client is stored as a customer entity in CommonEntities, so the requested type is
            // ICustomerEntity rather than a client type.
            var customer = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
            // The error names the API IClient type so that it matches the caller's view.
            if (customer == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(client.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient));
            return customer;
        }

        /// <summary>
        /// Returns the customer entity, or null when CommonEntities has no match.
        /// </summary>
        internal ICustomerEntity TryGetClientSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient client)
        {
            // Only the missing-entity case returns null. Null input throws.
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            var customer = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
            return customer;
        }

        #endregion

        #region IMarketingSource

        /// <summary>
        /// Resolves an API marketing source to the internal IMarketingSource in ServerEntities. The
        /// doubled Source in the method name comes from the type name plus the suffix that every
        /// method in this group uses.
        /// </summary>
        internal IMarketingSource GetMarketingSourceSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            // Null guard before the store is read.
            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            var newMarketingSource = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
            // Not found leads to EntityNotFoundException with the Brd IMarketingSource API type.
            if (newMarketingSource == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource));
            return newMarketingSource;
        }

        /// <summary>
        /// Null-returning counterpart of GetMarketingSourceSource.
        /// </summary>
        internal IMarketingSource TryGetMarketingSourceSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            // A null argument throws even in the Try form.
            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            var newMarketingSource = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
            return newMarketingSource;
        }

        #endregion

        #region ISurveyItem

        /// <summary>
        /// Resolves an API survey item by Id from ServerEntities. The internal ISurveyItem comes
        /// from the imported Survey data namespace.
        /// </summary>
        internal ISurveyItem GetSurveyItemSource(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            // Fails fast on null input.
            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            var newSurveyItem = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
            // A missing survey item raises EntityNotFoundException with the API type.
            if (newSurveyItem == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem));
            return newSurveyItem;
        }

        /// <summary>
        /// Returns the survey item, or null when the Id is unknown.
        /// </summary>
        internal ISurveyItem TryGetSurveyItemSource(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            // Null argument check, as in the Get form.
            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            var newSurveyItem = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
            return newSurveyItem;
        }

        #endregion

        #region IPaymentType

        /// <summary>
        /// Returns the internal payment type for an API payment type. The return type is spelled
        /// out because both namespaces in scope define an IPaymentType.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            // Rejects null before the Id is read.
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // Fully qualified because IPaymentType exists both in the API and in
            // Brarovo.CashServer.Services.Data. The internal one is the one wanted from the store.
            var pt = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            // A miss reports the API Payments IPaymentType in the exception, while the lookup
            // above used the internal one.
            if (pt == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType));
            return pt;
        }

        /// <summary>
        /// Try form for payment types. It uses the same qualified internal type and returns null on
        /// a miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            // Null input still throws.
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // Same qualified lookup as in GetPaymentTypeSource, so both forms resolve exactly the
            // same entity.
            var pt = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            return pt;
        }

        #endregion

        #region IDonationType

        /// <summary>
        /// Resolves an API donation type by Id from ServerEntities.
        /// </summary>
        internal IDonationType GetDonationTypeSource(IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            // Guard against a null argument.
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            var dt = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);
            // Not found becomes EntityNotFoundException naming the API Payments IDonationType.
            if (dt == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(donationType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType));
            return dt;
        }

        /// <summary>
        /// Returns the donation type, or null when ServerEntities has no match.
        /// </summary>
        internal IDonationType TryGetDonationTypeSource(IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            // A null argument throws here as well.
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            var dt = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);
            return dt;
        }

        #endregion

        #region ITaxCategory

        /// <summary>
        /// Resolves an API tax category to the internal ITaxCategory with the same Id in
        /// ServerEntities.
        /// </summary>
        internal ITaxCategory GetTaxCategorySource(IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            // Null input is rejected before the lookup.
            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));
            var newTaxCategory = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
            // A missing category is reported with the API Taxes ITaxCategory type.
            if (newTaxCategory == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory));
            return newTaxCategory;
        }

        /// <summary>
        /// Null-returning variant of GetTaxCategorySource.
        /// </summary>
        internal ITaxCategory TryGetTaxCategorySource(IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            // Only a missing entity is tolerated. A null argument is not.
            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));
            var newTaxCategory = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
            return newTaxCategory;
        }

        #endregion

        #region ICashRegisterInfo

        /// <summary>
        /// Maps API cash register info to the internal ICashRegister with the same Id. The API info
        /// type and the internal register type are different interfaces, and the Id is the only
        /// link between them.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            // Null guard before the lookup.
            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));
            // The internal ICashRegister is fully qualified and looked up in ServerEntities.
            var cashRegister = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(
                cashRegisterInfo.Id);
            // The exception names the API ICashRegisterInfo type, not ICashRegister, so the
            // message matches the argument's type.
            if (cashRegister == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(cashRegisterInfo.Id,
                    typeof(IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo));
            return cashRegister;
        }

        /// <summary>
        /// Returns the internal cash register, or null when no register has this Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(
            IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            // A null argument still throws in this Try form.
            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));
            // Same qualified lookup as the Get form, so the two never disagree on whether a
            // register exists.
            var cashRegister = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(
                cashRegisterInfo.Id);
            return cashRegister;
        }

        #endregion

        #region ICafeSession

        /// <summary>
        /// Resolves an API cafe session to the internal ICafeSession stored in FrontEntities.
        /// </summary>
        internal ICafeSession GetCafeSessionSource(IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            // Fails before the store is consulted when the argument is null.
            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));
            // Sessions are looked up in FrontEntities, like kitchen orders and reserves, not in
            // ServerEntities.
            var newCafeSession = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);
            // An unknown session Id raises EntityNotFoundException with the API Device
            // ICafeSession type.
            if (newCafeSession == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession));
            return newCafeSession;
        }

        /// <summary>
        /// Returns the session, or null when FrontEntities does not hold it.
        /// </summary>
        internal ICafeSession TryGetCafeSessionSource(IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            // Only null input throws here.
            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));
            var newCafeSession = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);
            return newCafeSession;
        }

        #endregion

        #region IUser

        /// <summary>
        /// Looks up an internal user by Guid in ServerEntities and converts it to the API user
        /// through a new Projector. There is no argument check, because Guid is a value type and
        /// cannot be null. When the lookup finds nothing, null is passed to CreateFrom, and
        /// whatever it returns for that is what the caller gets.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Security.IUser TryGetUserById(Guid id)
        {
            // The internal IUser is fully qualified because the API security namespace also has an
            // IUser.
            var user = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            return new Api.V7.Data.Projector().CreateFrom(user);
        }

        /// <summary>
        /// Throwing variant of TryGetUserById. It reuses that method, so the lookup and the
        /// projection happen in one place.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Security.IUser GetUserById(Guid id)
        {
            // Delegating here means any change to the lookup or projection in TryGetUserById also
            // applies to this method.
            var user = TryGetUserById(id);

            // Throws only when the projected value is null. A non-null projection is returned as
            // it is.
            if (user == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IUser));
            }

            return user;
        }

        #endregion

        #region IRole

        public IxteMexApiV7::IxteMex.Api.Data.Security.IRole TryGetRoleById(Guid id)
        {
            // Fetches the internal role from ServerEntities by Guid and projects it to the API
            // role.
            var role = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            return new Api.V7.Data.Projector().CreateFrom(role);
        }

        /// <summary>
        /// Calls TryGetRoleById and turns a null result into EntityNotFoundException.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Security.IRole GetRoleById(Guid id)
        {
            var role = TryGetRoleById(id);

            // The check tests the projection, not the raw entity, so it depends on CreateFrom
            // yielding null when nothing was found.
            if (role == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IRole));
            }

            return role;
        }

        #endregion

        #region ITable

        public IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable TryGetTableById(Guid id)
        {
            // Internal tables come from ServerEntities and are projected into the API Sections
            // ITable type.
            var table = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            return new Api.V7.Data.Projector().CreateFrom(table);
        }

        /// <summary>
        /// Throws EntityNotFoundException with the requested Guid when TryGetTableById yields null.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable GetTableById(Guid id)
        {
            var table = TryGetTableById(id);

            if (table == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable));
            }

            return table;
        }

        #endregion

        #region IRestaurantSection

        public IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            // Looks up the internal restaurant section by Guid and projects it to the API section.
            var restaurantSection = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            return new Api.V7.Data.Projector().CreateFrom(restaurantSection);
        }

        /// <summary>
        /// Throwing form for restaurant sections, built on TryGetRestaurantSectionById.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            var restaurantSection = TryGetRestaurantSectionById(id);

            if (restaurantSection == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            }

            return restaurantSection;
        }

        #endregion

        #region ITerminalsGroup

        public IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            // The API terminals group is built from the internal IGroup type. The names differ,
            // but this lookup is the mapping between them.
            var terminalsGroup = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            return new Api.V7.Data.Projector().CreateFrom(terminalsGroup);
        }

        /// <summary>
        /// Throwing form for terminals groups. The exception reports the API ITerminalsGroup type.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            var terminalsGroup = TryGetTerminalsGroupById(id);

            if (terminalsGroup == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup));
            }

            return terminalsGroup;
        }

        #endregion

        #region ITerminal

        public IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal TryGetTerminalById(Guid id)
        {
            // Fetches the internal terminal from ServerEntities and projects it to the API
            // Organization ITerminal.
            var terminal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            return new Api.V7.Data.Projector().CreateFrom(terminal);
        }

        /// <summary>
        /// Throws when TryGetTerminalById yields null, otherwise returns its result unchanged.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal GetTerminalById(Guid id)
        {
            var terminal = TryGetTerminalById(id);

            if (terminal == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal));
            }

            return terminal;
        }

        #endregion

        #region IConception

        public IxteMexApiV7::IxteMex.Api.Data.Organization.IConception TryGetConceptionById(Guid id)
        {
            // Looks up the internal conception by Guid and projects it to the API conception.
            var conception = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            return new Api.V7.Data.Projector().CreateFrom(conception);
        }

        /// <summary>
        /// Throwing form for conceptions, using the same null check on the projection.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.IConception GetConceptionById(Guid id)
        {
            var conception = TryGetConceptionById(id);

            if (conception == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IConception));
            }

            return conception;
        }

        #endregion

        #region IPointOfSale

        public IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            // Fetches the internal point of sale and projects it to the API type.
            var pointOfSale = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            return new Api.V7.Data.Projector().CreateFrom(pointOfSale);
        }

        /// <summary>
        /// Raises EntityNotFoundException naming the API IPointOfSale when the projection is null.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale GetPointOfSaleById(Guid id)
        {
            var pointOfSale = TryGetPointOfSaleById(id);

            if (pointOfSale == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale));
            }

            return pointOfSale;
        }

        #endregion

        #region IOrderType

        public IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            // Looks up the internal order type in ServerEntities and projects it.
            var orderType = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            return new Api.V7.Data.Projector().CreateFrom(orderType);
        }

        /// <summary>
        /// Throwing form for order types.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType GetOrderTypeById(Guid id)
        {
            var orderType = TryGetOrderTypeById(id);

            if (orderType == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType));
            }

            return orderType;
        }

        #endregion

        #region IProduct

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct TryGetProductById(Guid id)
        {
            // Fetches the internal product by Guid and projects it to the API Assortment IProduct.
            var product = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            return new Api.V7.Data.Projector().CreateFrom(product);
        }

        /// <summary>
        /// Throws for an unmatched product, reporting the requested Guid and the API product type.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct GetProductById(Guid id)
        {
            var product = TryGetProductById(id);

            if (product == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct));
            }

            return product;
        }

        #endregion

        #region IProductGroup

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            // Looks up the internal product group and projects it to the API type.
            var productGroup = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            return new Api.V7.Data.Projector().CreateFrom(productGroup);
        }

        /// <summary>
        /// Throwing form for product groups.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            var productGroup = TryGetProductGroupById(id);

            if (productGroup == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup));
            }

            return productGroup;
        }

        #endregion

        #region IProductCategory

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            // Fetches the internal product category by Guid and projects it.
            var productCategory = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            return new Api.V7.Data.Projector().CreateFrom(productCategory);
        }

        /// <summary>
        /// Throws when TryGetProductCategoryById yields null.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            var productCategory = TryGetProductCategoryById(id);

            if (productCategory == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory));
            }

            return productCategory;
        }

        #endregion

        #region IProductScale

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale TryGetProductScaleById(Guid id)
        {
            // Looks up the internal product scale in ServerEntities and projects it.
            var productScale = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
            return new Api.V7.Data.Projector().CreateFrom(productScale);
        }

        /// <summary>
        /// Throwing form for product scales.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale GetProductScaleById(Guid id)
        {
            var productScale = TryGetProductScaleById(id);

            if (productScale == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale));
            }

            return productScale;
        }

        #endregion

        #region IProductSize

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize TryGetProductSizeById(Guid id)
        {
            // Fetches the internal product size and projects it to the API Assortment
            // IProductSize.
            var productSize = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
            return new Api.V7.Data.Projector().CreateFrom(productSize);
        }

        /// <summary>
        /// Throws EntityNotFoundException with the API IProductSize type when no size matches.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize GetProductSizeById(Guid id)
        {
            var productSize = TryGetProductSizeById(id);

            if (productSize == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize));
            }

            return productSize;
        }

        #endregion

        #region ICompoundItemTemplate

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            // The API compound item template is built from the internal IModifierSchema. The type
            // names do not match, and this line is where the mapping between them happens.
            var compoundItemTemplate = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
            return new Api.V7.Data.Projector().CreateFrom(compoundItemTemplate);
        }

        /// <summary>
        /// Throwing form for compound item templates. The error names the API
        /// ICompoundItemTemplate, not IModifierSchema.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            var compoundItemTemplate = TryGetCompoundItemTemplateById(id);

            if (compoundItemTemplate == null)
            {
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));
            }

            return compoundItemTemplate;
        }

        #endregion

        #region IRemovalType

        public IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType TryGetRemovalTypeById(Guid id)
        {
            // Removal types have only this Try form in the file. It looks up the internal
            // IRemovalType by Guid and projects it, with no throwing counterpart, so callers must
            // handle a null result themselves.
            var removalType = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
            return new Api.V7.Data.Projector().CreateFrom(removalType);
        }

        #endregion
    }
}
