extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Survey;

internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
{
	// Built from OperationServiceInternal.AddressClientAndPaymentSources (GetCitySource ... GetTaxCategorySource): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ADDRESS_CLIENT_AND_PAYMENT_SOURCES
	/// <summary>
	/// Strict lookup: maps a plugin-facing city reference to the server city with the same Id. A
	/// null argument throws ArgumentNullException; an Id with no server entity throws
	/// EntityNotFoundException naming the plugin-facing type, never the internal one, so callers
	/// see the type they passed in.
	/// </summary>
	internal ICity GetCitySource(IxteMexApiV10::IxteMex.Api.Data.Brd.ICity city)
	{
		// The null-conditional Id keeps this trace line from throwing before the explicit null
		// check below, so a null argument still surfaces as ArgumentNullException.
		Log.Trace("Start method GetCity with " + (city?.Id));
		if (city == null)
			throw new ArgumentNullException("city");
		// The ?? throw form makes the strict variant differ from its tolerant twin by this one
		// clause; keep the pair in step when changing the store or entity type.
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id)
			?? throw new EntityNotFoundException(city.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.ICity));
		// The end trace writes the entity's ToString; in the tolerant variants a missing entity
		// concatenates as an empty string.
		Log.Trace("End method GetCity with " + result);
		return result;
	}
	/// <summary>
	/// Tolerant lookup: same store and key as GetCitySource, but a missing entity returns null
	/// instead of throwing. A null argument still throws, so only absence of the entity is
	/// tolerated.
	/// </summary>
	internal ICity TryGetCitySource(IxteMexApiV10::IxteMex.Api.Data.Brd.ICity city)
	{
		Log.Trace("Start method TryGetCity with " + (city?.Id));
		if (city == null)
			throw new ArgumentNullException("city");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);
		Log.Trace("End method TryGetCity with " + result);
		return result;
	}
	/// <summary>
	/// Streets resolve from CommonEntities, not ServerEntities as cities do; moving one store's
	/// lookup to the other would turn existing Ids into not-found results.
	/// </summary>
	internal IStreetEntity GetStreetSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet street)
	{
		Log.Trace("Start method GetStreet with " + (street?.Id));
		if (street == null)
			throw new ArgumentNullException("street");
		var result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id)
			?? throw new EntityNotFoundException(street.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet));
		Log.Trace("End method GetStreet with " + result);
		return result;
	}
	internal IStreetEntity TryGetStreetSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet street)
	{
		Log.Trace("Start method TryGetStreet with " + (street?.Id));
		if (street == null)
			throw new ArgumentNullException("street");
		var result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
		Log.Trace("End method TryGetStreet with " + result);
		return result;
	}
	/// <summary>
	/// Clients map to ICustomerEntity in CommonEntities. The exception reports IClient, the type
	/// the caller knows.
	/// </summary>
	internal ICustomerEntity GetClientSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IClient client)
	{
		Log.Trace("Start method GetClient with " + (client?.Id));
		if (client == null)
			throw new ArgumentNullException("client");
		var result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id)
			?? throw new EntityNotFoundException(client.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IClient));
		Log.Trace("End method GetClient with " + result);
		return result;
	}
	/// <summary>
	/// Returns null when no customer has this Id; the caller must handle that result.
	/// </summary>
	internal ICustomerEntity TryGetClientSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IClient client)
	{
		Log.Trace("Start method TryGetClient with " + (client?.Id));
		if (client == null)
			throw new ArgumentNullException("client");
		var result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
		Log.Trace("End method TryGetClient with " + result);
		return result;
	}
	/// <summary>
	/// Marketing sources, survey items, payment, donation and currency types, tax categories, cash
	/// registers and printers all resolve from ServerEntities by the plugin reference's Id.
	/// </summary>
	internal IMarketingSource GetMarketingSourceSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
	{
		Log.Trace("Start method GetMarketingSource with " + (marketingSource?.Id));
		if (marketingSource == null)
			throw new ArgumentNullException("marketingSource");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id)
			?? throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource));
		Log.Trace("End method GetMarketingSource with " + result);
		return result;
	}
	internal IMarketingSource TryGetMarketingSourceSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
	{
		Log.Trace("Start method TryGetMarketingSource with " + (marketingSource?.Id));
		if (marketingSource == null)
			throw new ArgumentNullException("marketingSource");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
		Log.Trace("End method TryGetMarketingSource with " + result);
		return result;
	}
	internal ISurveyItem GetSurveyItemSource(IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
	{
		Log.Trace("Start method GetSurveyItem with " + (surveyItem?.Id));
		if (surveyItem == null)
			throw new ArgumentNullException("surveyItem");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id)
			?? throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem));
		Log.Trace("End method GetSurveyItem with " + result);
		return result;
	}
	internal ISurveyItem TryGetSurveyItemSource(IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
	{
		Log.Trace("Start method TryGetSurveyItem with " + (surveyItem?.Id));
		if (surveyItem == null)
			throw new ArgumentNullException("surveyItem");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
		Log.Trace("End method TryGetSurveyItem with " + result);
		return result;
	}
	/// <summary>
	/// Payment, donation and currency lookups take types from the Payments namespace but return
	/// internal entities with the same short names; the namespaces, not the names, tell them apart.
	/// </summary>
	internal IPaymentType GetPaymentTypeSource(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType)
	{
		Log.Trace("Start method GetPaymentType with " + (paymentType?.Id));
		if (paymentType == null)
			throw new ArgumentNullException("paymentType");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id)
			?? throw new EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType));
		Log.Trace("End method GetPaymentType with " + result);
		return result;
	}
	internal IPaymentType TryGetPaymentTypeSource(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType)
	{
		Log.Trace("Start method TryGetPaymentType with " + (paymentType?.Id));
		if (paymentType == null)
			throw new ArgumentNullException("paymentType");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id);
		Log.Trace("End method TryGetPaymentType with " + result);
		return result;
	}
	internal IDonationType GetDonationTypeSource(IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType donationType)
	{
		Log.Trace("Start method GetDonationType with " + (donationType?.Id));
		if (donationType == null)
			throw new ArgumentNullException("donationType");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id)
			?? throw new EntityNotFoundException(donationType.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType));
		Log.Trace("End method GetDonationType with " + result);
		return result;
	}
	internal IDonationType TryGetDonationTypeSource(IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType donationType)
	{
		Log.Trace("Start method TryGetDonationType with " + (donationType?.Id));
		if (donationType == null)
			throw new ArgumentNullException("donationType");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);
		Log.Trace("End method TryGetDonationType with " + result);
		return result;
	}
	internal IAdditionalCurrency GetAdditionalCurrencySource(IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
	{
		Log.Trace("Start method GetAdditionalCurrency with " + (additionalCurrency?.Id));
		if (additionalCurrency == null)
			throw new ArgumentNullException("additionalCurrency");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id)
			?? throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency));
		Log.Trace("End method GetAdditionalCurrency with " + result);
		return result;
	}
	internal IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
	{
		Log.Trace("Start method TryGetAdditionalCurrency with " + (additionalCurrency?.Id));
		if (additionalCurrency == null)
			throw new ArgumentNullException("additionalCurrency");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id);
		Log.Trace("End method TryGetAdditionalCurrency with " + result);
		return result;
	}
	internal ITaxCategory GetTaxCategorySource(IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
	{
		Log.Trace("Start method GetTaxCategory with " + (taxCategory?.Id));
		if (taxCategory == null)
			throw new ArgumentNullException("taxCategory");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id)
			?? throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory));
		Log.Trace("End method GetTaxCategory with " + result);
		return result;
	}
#endif
	internal ITaxCategory TryGetTaxCategorySource(IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
	{
		Log.Trace("Start method TryGetTaxCategory with " + (taxCategory?.Id));
		if (taxCategory == null)
			throw new ArgumentNullException("taxCategory");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
		Log.Trace("End method TryGetTaxCategory with " + result);
		return result;
	}
	/// <summary>
	/// The plugin type ICashRegisterInfo maps to the internal ICashRegister; the Info suffix exists
	/// only on the plugin side.
	/// </summary>
	internal ICashRegister GetCashRegisterInfoSource(IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
	{
		Log.Trace("Start method GetCashRegisterInfo with " + (cashRegisterInfo?.Id));
		if (cashRegisterInfo == null)
			throw new ArgumentNullException("cashRegisterInfo");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id)
			?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo));
		Log.Trace("End method GetCashRegisterInfo with " + result);
		return result;
	}
	/// <summary>
	/// Returns null for an unknown register Id, unlike GetCashRegisterInfoSource, which throws.
	/// </summary>
	internal ICashRegister TryGetCashRegisterInfoSource(IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
	{
		Log.Trace("Start method TryGetCashRegisterInfo with " + (cashRegisterInfo?.Id));
		if (cashRegisterInfo == null)
			throw new ArgumentNullException("cashRegisterInfo");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id);
		Log.Trace("End method TryGetCashRegisterInfo with " + result);
		return result;
	}
	/// <summary>
	/// Printers map from IPrintingDeviceInfo to IPrintingDevice and exist only in the strict form
	/// here, so an unknown Id always throws EntityNotFoundException.
	/// </summary>
	internal IPrintingDevice GetPrintingDeviceInfoSource(IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
	{
		Log.Trace("Start method GetPrintingDeviceInfo with " + (printingDeviceInfo?.Id));
		if (printingDeviceInfo == null)
			throw new ArgumentNullException("printingDeviceInfo");
		var result = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id)
			?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo));
		Log.Trace("End method GetPrintingDeviceInfo with " + result);
		return result;
	}
}
}
