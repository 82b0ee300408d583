/*
 * Maps API-side reference objects (cities, streets, clients, marketing sources, survey items,
 * payment and donation types, additional currencies, tax categories, cash registers and printing
 * devices) to the server entities they stand for, looking each one up by its Id in a cache reached
 * through ServiceFactory.Instance. Every method takes the same path: trace the start with the
 * incoming Id, reject a null argument, look the Id up, trace the result, and return it. The Get
 * variants turn a failed lookup into EntityNotFoundException, while the TryGet variants return
 * whatever the lookup gave, null included. Streets and clients are read from CommonEntities and
 * every other kind from ServerEntities, so a new pair must use the store that holds its entity
 * type.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal :
							   DisconnectableMarshalByRefObject, IOperationServiceInternal {

		/// <summary>
		/// Resolves an API city to the server's ICity from ServerEntities; the caller gets either a
		/// non-null entity or an exception, never null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICity GetCitySource(IxteMex.Api.Data.Brd.ICity city) {
			// The conditional with the nullable Guid cast lets the start trace run before the null
			// check, so a null argument is logged with an empty Id instead of failing with
			// NullReferenceException inside the log call.
			Log.Trace("Start method GetCity with " + (city == null ? (Guid? )null : city.Id));

			// A null argument is rejected after it has been logged, and it is never treated as a
			// not-found lookup.
			if (city == null) throw new ArgumentNullException("city");
			// TryGet yields null when no cached city has this Id; the ?? throw turns that into
			// EntityNotFoundException carrying the Id and the API interface type rather than the
			// server type, so the error speaks in the caller's terms.
			Brarovo.CashServer.Services.Data.ICity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id) ?? throw new EntityNotFoundException(city.Id, typeof(IxteMex.Api.Data.Brd.ICity));

			// The trace text drops the Source suffix and reads GetCity, so logs must be searched
			// by that shorter name.
			Log.Trace("End method GetCity with " + cache);

			return cache;
		}

		/// <summary>
		/// Performs the same lookup as GetCitySource, but a missing city yields null; only a null
		/// argument throws, so callers must check the result.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(IxteMex.Api.Data.Brd.ICity city) {
			Log.Trace("Start method TryGetCity with " + (city == null ? (Guid? )null : city.Id));

			if (city == null) throw new ArgumentNullException("city");
			Brarovo.CashServer.Services.Data.ICity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);

			// When the lookup failed, concatenating a null cache appends nothing, so the trace
			// line ends right after "with".
			Log.Trace("End method TryGetCity with " + cache);

			return cache;
		}

		/// <summary>
		/// Streets are looked up in CommonEntities, not ServerEntities as cities are; moving a type
		/// to another store means changing both its Get and its TryGet method.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IxteMex.Api.Data.Brd.IStreet street) {
			Log.Trace("Start method GetStreet with " + (street == null ? (Guid? )null : street.Id));

			if (street == null) throw new ArgumentNullException("street");
			// For example, a street whose Id is absent from CommonEntities makes this line throw
			// EntityNotFoundException(street.Id, typeof(IStreet)), while TryGetStreetSource given
			// the same street returns null.
			Brarovo.CashServer.Services.Data.IStreetEntity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id) ?? throw new EntityNotFoundException(street.Id, typeof(IxteMex.Api.Data.Brd.IStreet));

			Log.Trace("End method GetStreet with " + cache);

			return cache;
		}

		/// <summary>
		/// Null-returning counterpart of GetStreetSource, reading the same CommonEntities store, so
		/// both agree on which streets exist.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IxteMex.Api.Data.Brd.IStreet street) {
			Log.Trace("Start method TryGetStreet with " + (street == null ? (Guid? )null : street.Id));

			if (street == null) throw new ArgumentNullException("street");
			Brarovo.CashServer.Services.Data.IStreetEntity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);

			Log.Trace("End method TryGetStreet with " + cache);

			return cache;
		}

		/// <summary>
		/// An API client maps to the server's ICustomerEntity, which is also held in CommonEntities
		/// rather than ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IxteMex.Api.Data.Brd.IClient client) {
			Log.Trace("Start method GetClient with " + (client == null ? (Guid? )null : client.Id));

			if (client == null) throw new ArgumentNullException("client");
			// The exception reports the API IClient type, not ICustomerEntity, matching the
			// argument the caller passed.
			Brarovo.CashServer.Services.Data.ICustomerEntity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id) ?? throw new EntityNotFoundException(client.Id, typeof(IxteMex.Api.Data.Brd.IClient));

			Log.Trace("End method GetClient with " + cache);

			return cache;
		}

		/// <summary>
		/// Returns null for an unknown client Id instead of throwing; only a null client argument
		/// raises an exception.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IxteMex.Api.Data.Brd.IClient client) {
			Log.Trace("Start method TryGetClient with " + (client == null ? (Guid? )null : client.Id));

			if (client == null) throw new ArgumentNullException("client");
			Brarovo.CashServer.Services.Data.ICustomerEntity cache = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);

			Log.Trace("End method TryGetClient with " + cache);

			return cache;
		}

		/// <summary>
		/// Resolves an API marketing source against ServerEntities, keyed only by its Id; no other
		/// property of the argument is read.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IxteMex.Api.Data.Brd.IMarketingSource marketingSource) {
			Log.Trace("Start method GetMarketingSource with " + (marketingSource == null ? (Guid? )null : marketingSource.Id));

			if (marketingSource == null) throw new ArgumentNullException("marketingSource");
			// The server-side and API-side types share the simple name IMarketingSource, so both
			// are written fully qualified to keep the lookup type and the exception type apart.
			Brarovo.CashServer.Services.Data.IMarketingSource cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id) ?? throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMex.Api.Data.Brd.IMarketingSource));

			Log.Trace("End method GetMarketingSource with " + cache);

			return cache;
		}

		/// <summary>
		/// Null-returning counterpart of GetMarketingSourceSource over the same ServerEntities
		/// store.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IxteMex.Api.Data.Brd.IMarketingSource marketingSource) {
			Log.Trace("Start method TryGetMarketingSource with " + (marketingSource == null ? (Guid? )null : marketingSource.Id));

			if (marketingSource == null) throw new ArgumentNullException("marketingSource");
			Brarovo.CashServer.Services.Data.IMarketingSource cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);

			Log.Trace("End method TryGetMarketingSource with " + cache);

			return cache;
		}

		/// <summary>
		/// The server type for survey items sits in the Survey sub-namespace of the data types, but
		/// its instances are still read from ServerEntities like the other non-address kinds.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMex.Api.Data.Brd.ISurveyItem surveyItem) {
			Log.Trace("Start method GetSurveyItem with " + (surveyItem == null ? (Guid? )null : surveyItem.Id));

			if (surveyItem == null) throw new ArgumentNullException("surveyItem");
			Brarovo.CashServer.Services.Data.Survey.ISurveyItem cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id) ?? throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMex.Api.Data.Brd.ISurveyItem));

			Log.Trace("End method GetSurveyItem with " + cache);

			return cache;
		}

		/// <summary>
		/// Yields null when the survey item Id is not cached; the end trace then logs nothing after
		/// "with".
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMex.Api.Data.Brd.ISurveyItem surveyItem) {
			Log.Trace("Start method TryGetSurveyItem with " + (surveyItem == null ? (Guid? )null : surveyItem.Id));

			if (surveyItem == null) throw new ArgumentNullException("surveyItem");
			Brarovo.CashServer.Services.Data.Survey.ISurveyItem cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);

			Log.Trace("End method TryGetSurveyItem with " + cache);

			return cache;
		}

		/// <summary>
		/// Maps an API payment type to the server's IPaymentType; an unknown Id raises
		/// EntityNotFoundException naming the API IPaymentType.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMex.Api.Data.Payments.IPaymentType paymentType) {
			Log.Trace("Start method GetPaymentType with " + (paymentType == null ? (Guid? )null : paymentType.Id));

			if (paymentType == null) throw new ArgumentNullException("paymentType");
			Brarovo.CashServer.Services.Data.IPaymentType cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id) ?? throw new EntityNotFoundException(paymentType.Id, typeof(IxteMex.Api.Data.Payments.IPaymentType));

			Log.Trace("End method GetPaymentType with " + cache);

			return cache;
		}

		/// <summary>
		/// Same ServerEntities lookup as GetPaymentTypeSource, returning null instead of throwing
		/// when the Id is not found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMex.Api.Data.Payments.IPaymentType paymentType) {
			Log.Trace("Start method TryGetPaymentType with " + (paymentType == null ? (Guid? )null : paymentType.Id));

			if (paymentType == null) throw new ArgumentNullException("paymentType");
			Brarovo.CashServer.Services.Data.IPaymentType cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);

			Log.Trace("End method TryGetPaymentType with " + cache);

			return cache;
		}

		/// <summary>
		/// Resolves an API donation type to the server's IDonationType in ServerEntities, throwing
		/// if the Id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IxteMex.Api.Data.Payments.IDonationType donationType) {
			Log.Trace("Start method GetDonationType with " + (donationType == null ? (Guid? )null : donationType.Id));

			if (donationType == null) throw new ArgumentNullException("donationType");
			Brarovo.CashServer.Services.Data.IDonationType cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id) ?? throw new EntityNotFoundException(donationType.Id, typeof(IxteMex.Api.Data.Payments.IDonationType));

			Log.Trace("End method GetDonationType with " + cache);

			return cache;
		}

		/// <summary>
		/// Null-returning counterpart of GetDonationTypeSource; the argument itself must still be
		/// non-null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IxteMex.Api.Data.Payments.IDonationType donationType) {
			Log.Trace("Start method TryGetDonationType with " + (donationType == null ? (Guid? )null : donationType.Id));

			if (donationType == null) throw new ArgumentNullException("donationType");
			Brarovo.CashServer.Services.Data.IDonationType cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);

			Log.Trace("End method TryGetDonationType with " + cache);

			return cache;
		}

		/// <summary>
		/// Maps an API additional currency to the server's IAdditionalCurrency by Id, with the same
		/// throw-on-missing contract as the other Get methods.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IAdditionalCurrency GetAdditionalCurrencySource(IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
			Log.Trace("Start method GetAdditionalCurrency with " + (additionalCurrency == null ? (Guid? )null : additionalCurrency.Id));

			if (additionalCurrency == null) throw new ArgumentNullException("additionalCurrency");
			Brarovo.CashServer.Services.Data.IAdditionalCurrency cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id) ?? throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMex.Api.Data.Payments.IAdditionalCurrency));

			Log.Trace("End method GetAdditionalCurrency with " + cache);

			return cache;
		}

		/// <summary>
		/// Yields null for an unknown currency Id, leaving the decision about a missing currency to
		/// the caller.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
			Log.Trace("Start method TryGetAdditionalCurrency with " + (additionalCurrency == null ? (Guid? )null : additionalCurrency.Id));

			if (additionalCurrency == null) throw new ArgumentNullException("additionalCurrency");
			Brarovo.CashServer.Services.Data.IAdditionalCurrency cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id);

			Log.Trace("End method TryGetAdditionalCurrency with " + cache);

			return cache;
		}

		/// <summary>
		/// Resolves an API tax category to the server's ITaxCategory in ServerEntities and throws
		/// when the Id is not cached.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(IxteMex.Api.Data.Taxes.ITaxCategory taxCategory) {
			Log.Trace("Start method GetTaxCategory with " + (taxCategory == null ? (Guid? )null : taxCategory.Id));

			if (taxCategory == null) throw new ArgumentNullException("taxCategory");
			Brarovo.CashServer.Services.Data.ITaxCategory cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id) ?? throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMex.Api.Data.Taxes.ITaxCategory));

			Log.Trace("End method GetTaxCategory with " + cache);

			return cache;
		}

		/// <summary>
		/// Null-returning counterpart of GetTaxCategorySource over the same store and the same Id
		/// key.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(IxteMex.Api.Data.Taxes.ITaxCategory taxCategory) {
			Log.Trace("Start method TryGetTaxCategory with " + (taxCategory == null ? (Guid? )null : taxCategory.Id));

			if (taxCategory == null) throw new ArgumentNullException("taxCategory");
			Brarovo.CashServer.Services.Data.ITaxCategory cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);

			Log.Trace("End method TryGetTaxCategory with " + cache);

			return cache;
		}

		/// <summary>
		/// An API ICashRegisterInfo maps to the server's ICashRegister, whose type name differs;
		/// the exception still reports ICashRegisterInfo, the type the caller passed.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
			Log.Trace("Start method GetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid? )null : cashRegisterInfo.Id));

			if (cashRegisterInfo == null) throw new ArgumentNullException("cashRegisterInfo");
			Brarovo.CashServer.Services.Data.ICashRegister cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id) ?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMex.Api.Data.Device.ICashRegisterInfo));

			Log.Trace("End method GetCashRegisterInfo with " + cache);

			return cache;
		}

		/// <summary>
		/// Returns the cached ICashRegister or null; as in the other TryGet methods, only a null
		/// argument throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
			Log.Trace("Start method TryGetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid? )null : cashRegisterInfo.Id));

			if (cashRegisterInfo == null) throw new ArgumentNullException("cashRegisterInfo");
			Brarovo.CashServer.Services.Data.ICashRegister cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);

			Log.Trace("End method TryGetCashRegisterInfo with " + cache);

			return cache;
		}

		/// <summary>
		/// An API IPrintingDeviceInfo resolves to the server's IPrintingDevice in ServerEntities,
		/// and an unknown Id throws EntityNotFoundException naming IPrintingDeviceInfo.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPrintingDevice GetPrintingDeviceInfoSource(IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
			Log.Trace("Start method GetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid? )null : printingDeviceInfo.Id));

			if (printingDeviceInfo == null) throw new ArgumentNullException("printingDeviceInfo");
			// The lookup and the not-found check happen in one expression, so the lines below only
			// run with a non-null device.
			Brarovo.CashServer.Services.Data.IPrintingDevice cache = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id) ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMex.Api.Data.Device.IPrintingDeviceInfo));

			Log.Trace("End method GetPrintingDeviceInfo with " + cache);

			return cache;
		}
	}
}
