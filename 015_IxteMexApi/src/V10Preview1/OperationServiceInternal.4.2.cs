/*
 * Turns objects passed in through the V10Preview1 API back into the cash server's own entities by
 * looking each one up by its Id in a ServiceFactory entity store. The methods come in pairs. The
 * Get form throws EntityNotFoundException when the store has no entity for that Id, and the TryGet
 * form returns null instead. Both forms write a start trace, reject a null argument with
 * ArgumentNullException, and write an end trace with the result before returning. Customers are
 * read from CommonEntities, cafe sessions from FrontEntities, and the other kinds in this part
 * from ServerEntities; no state is kept between calls.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Corporate;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Software;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Data.Tax;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Attributes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Server;
using Brarovo.CashServer.Services.Data.Updates;
using Brarovo.CommonLibrary;
using Brarovo.Framework;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.Terminal.Services.Data;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.CashServer.Services.Data.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Only the Id of the API client is read; none of its other members are consulted, so two
        /// API objects with the same Id resolve to the same customer entity. The result is the
        /// server-side ICustomerEntity rather than the API-facing IClient, so callers get the cash
        /// server's full object, not the API view of it.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IxteMex.Api.Data.Brd.IClient client)
        {
            // The cast to Guid? lets a null client produce a null Id instead of a
            // NullReferenceException. Concatenating a null Guid? adds nothing, so the line reads
            // "Start method GetClient with " and the null check below still runs. The trace text
            // says GetClient rather than the method's own name, so log searches must use that
            // text.
            Log.Trace("Start method GetClient with " + (client == null ? (Guid?)null : client.Id));

            // The check comes after the start trace, so a rejected call leaves a start line in the
            // log with no matching end line.
            if(client == null)
                throw new ArgumentNullException(nameof(client));
				
            // A miss in CommonEntities comes back as null, and the null-coalescing throw turns it
            // into EntityNotFoundException carrying the Id and the API interface type. For
            // example, an unknown Id is reported against IClient, not ICustomerEntity.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id) ?? throw new EntityNotFoundException(client.Id, typeof(IxteMex.Api.Data.Brd.IClient));
			
            // This line is only reached with a non-null result, so the end trace always carries
            // the entity's string form.
            Log.Trace("End method GetClient with " + result);
            return result;
        }

        /// <summary>
        /// Performs the same lookup as GetClientSource without the throw, for callers that treat an
        /// unknown client as an ordinary case and test the return for null themselves. A null
        /// argument still throws here.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IxteMex.Api.Data.Brd.IClient client)
        {
            Log.Trace("Start method TryGetClient with " + (client == null ? (Guid?)null : client.Id));

            if(client == null)
                throw new ArgumentNullException(nameof(client));

            var result = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
            // When nothing is found, result is null and string concatenation treats it as empty,
            // so the trace simply ends after "with " and the logging itself does not fail.
            Log.Trace("End method TryGetClient with " + result);
            return result;
        }

        /// <summary>
        /// Both the API and the server define an interface named IMarketingSource, and both
        /// namespaces are imported above. That is why every type in these signatures is written
        /// fully qualified, since the bare name would be ambiguous. Unlike clients, this lookup
        /// reads ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method GetMarketingSource with " + (marketingSource == null ? (Guid?)null : marketingSource.Id));

            if(marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
				
            // An Id absent from ServerEntities raises EntityNotFoundException naming the API
            // IMarketingSource type, which matches the parameter the caller passed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id) ?? throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMex.Api.Data.Brd.IMarketingSource));
			
            Log.Trace("End method GetMarketingSource with " + result);
            return result;
        }

        /// <summary>
        /// This is the non-throwing partner of GetMarketingSourceSource. It reads the same
        /// ServerEntities store, so for any Id the two methods agree, except that this one returns
        /// null where the other throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method TryGetMarketingSource with " + (marketingSource == null ? (Guid?)null : marketingSource.Id));

            if(marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
            Log.Trace("End method TryGetMarketingSource with " + result);
            return result;
        }

        /// <summary>
        /// The server type sits in the Survey namespace while the API type sits in Brd. Both are
        /// called ISurveyItem, so the full names keep the return type and the parameter apart.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method GetSurveyItem with " + (surveyItem == null ? (Guid?)null : surveyItem.Id));

            if(surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
				
            // The exception reports the Brd ISurveyItem type, while the lookup is typed to the
            // Survey ISurveyItem, so the message names the API side of the mapping.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id) ?? throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMex.Api.Data.Brd.ISurveyItem));
			
            Log.Trace("End method GetSurveyItem with " + result);
            return result;
        }

        /// <summary>
        /// Callers that can continue without the survey item should use this form and check for
        /// null, rather than catching EntityNotFoundException from the Get form.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method TryGetSurveyItem with " + (surveyItem == null ? (Guid?)null : surveyItem.Id));

            if(surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
            Log.Trace("End method TryGetSurveyItem with " + result);
            return result;
        }

        /// <summary>
        /// Payment types are resolved from ServerEntities by Id alone. The returned object is the
        /// server IPaymentType from Brarovo.CashServer.Services.Data, not the Payments interface
        /// from the API.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method GetPaymentType with " + (paymentType == null ? (Guid?)null : paymentType.Id));

            if(paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
				
            // A miss throws EntityNotFoundException tagged with the API Payments.IPaymentType.
            // Code catching this exception can use that type to tell which kind of lookup failed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id) ?? throw new EntityNotFoundException(paymentType.Id, typeof(IxteMex.Api.Data.Payments.IPaymentType));
			
            Log.Trace("End method GetPaymentType with " + result);
            return result;
        }

        /// <summary>
        /// Returns null for an unknown payment type Id, and throws only when the argument itself is
        /// null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method TryGetPaymentType with " + (paymentType == null ? (Guid?)null : paymentType.Id));

            if(paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            Log.Trace("End method TryGetPaymentType with " + result);
            return result;
        }

        /// <summary>
        /// Donation types follow the same ServerEntities lookup as payment types. The server
        /// IDonationType is returned for the API object's Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            Log.Trace("Start method GetDonationType with " + (donationType == null ? (Guid?)null : donationType.Id));

            if(donationType == null)
                throw new ArgumentNullException(nameof(donationType));
				
            // An unknown Id raises EntityNotFoundException with the API Payments.IDonationType, so
            // the failure is reported under the Payments group that the parameter comes from.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id) ?? throw new EntityNotFoundException(donationType.Id, typeof(IxteMex.Api.Data.Payments.IDonationType));
			
            Log.Trace("End method GetDonationType with " + result);
            return result;
        }

        /// <summary>
        /// A null return means the Id was not in ServerEntities. A null donationType argument
        /// throws instead of returning null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            Log.Trace("Start method TryGetDonationType with " + (donationType == null ? (Guid?)null : donationType.Id));

            if(donationType == null)
                throw new ArgumentNullException(nameof(donationType));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
            Log.Trace("End method TryGetDonationType with " + result);
            return result;
        }

        /// <summary>
        /// Additional currencies are looked up in ServerEntities, and the server-side
        /// IAdditionalCurrency is returned.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IAdditionalCurrency GetAdditionalCurrencySource(IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            Log.Trace("Start method GetAdditionalCurrency with " + (additionalCurrency == null ? (Guid?)null : additionalCurrency.Id));

            if(additionalCurrency == null)
                throw new ArgumentNullException(nameof(additionalCurrency));
				
            // A missing currency throws EntityNotFoundException naming the API
            // Payments.IAdditionalCurrency together with the Id that was searched for.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id) ?? throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMex.Api.Data.Payments.IAdditionalCurrency));
			
            Log.Trace("End method GetAdditionalCurrency with " + result);
            return result;
        }

        /// <summary>
        /// The non-throwing form. The end trace shows an empty result when the currency is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            Log.Trace("Start method TryGetAdditionalCurrency with " + (additionalCurrency == null ? (Guid?)null : additionalCurrency.Id));

            if(additionalCurrency == null)
                throw new ArgumentNullException(nameof(additionalCurrency));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id);
            Log.Trace("End method TryGetAdditionalCurrency with " + result);
            return result;
        }

        /// <summary>
        /// Tax categories come from ServerEntities, keyed by the Id of the API Taxes.ITaxCategory.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method GetTaxCategory with " + (taxCategory == null ? (Guid?)null : taxCategory.Id));

            if(taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));
				
            // A miss throws EntityNotFoundException tagged with the API Taxes.ITaxCategory type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id) ?? throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMex.Api.Data.Taxes.ITaxCategory));
			
            Log.Trace("End method GetTaxCategory with " + result);
            return result;
        }

        /// <summary>
        /// Returns null rather than throwing when no tax category has this Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method TryGetTaxCategory with " + (taxCategory == null ? (Guid?)null : taxCategory.Id));

            if(taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
            Log.Trace("End method TryGetTaxCategory with " + result);
            return result;
        }

        /// <summary>
        /// The names differ across the mapping: the API ICashRegisterInfo resolves to the server
        /// ICashRegister. Only the Id links them, so the info object must carry the register's
        /// entity Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method GetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid?)null : cashRegisterInfo.Id));

            if(cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));
				
            // The exception names ICashRegisterInfo, the type the caller passed, even though the
            // lookup is for ICashRegister.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id) ?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMex.Api.Data.Device.ICashRegisterInfo));
			
            Log.Trace("End method GetCashRegisterInfo with " + result);
            return result;
        }

        /// <summary>
        /// Unlike the Get form, a missing register returns null here. The start and end traces
        /// still use the CashRegisterInfo wording.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method TryGetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid?)null : cashRegisterInfo.Id));

            if(cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
            Log.Trace("End method TryGetCashRegisterInfo with " + result);
            return result;
        }

        /// <summary>
        /// As with cash registers, the API info type IPrintingDeviceInfo resolves to a differently
        /// named server type, IPrintingDevice, through their shared Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPrintingDevice GetPrintingDeviceInfoSource(IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method GetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id));

            if(printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));
				
            // A miss is reported against IPrintingDeviceInfo, not IPrintingDevice.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id) ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMex.Api.Data.Device.IPrintingDeviceInfo));
			
            Log.Trace("End method GetPrintingDeviceInfo with " + result);
            return result;
        }

        /// <summary>
        /// Returns null for an unknown printing device Id instead of throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method TryGetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id));

            if(printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
            Log.Trace("End method TryGetPrintingDeviceInfo with " + result);
            return result;
        }

        /// <summary>
        /// Cafe sessions are the only kind in this part read from FrontEntities. An Id held only in
        /// ServerEntities or CommonEntities is not consulted by this lookup.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionSource(IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method GetCafeSession with " + (cafeSession == null ? (Guid?)null : cafeSession.Id));

            if(cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));
				
            // A miss in FrontEntities throws EntityNotFoundException naming the API
            // Device.ICafeSession.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id) ?? throw new EntityNotFoundException(cafeSession.Id, typeof(IxteMex.Api.Data.Device.ICafeSession));
			
            Log.Trace("End method GetCafeSession with " + result);
            return result;
        }

        /// <summary>
        /// Uses the same FrontEntities store as GetCafeSessionSource. Changing the store in one of
        /// the pair means changing it in the other for the two to stay in agreement.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method TryGetCafeSession with " + (cafeSession == null ? (Guid?)null : cafeSession.Id));

            if(cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            // A null result here means FrontEntities had no session with this Id.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
            Log.Trace("End method TryGetCafeSession with " + result);
            return result;
        }

        /// <summary>
        /// Nomenclature codes are resolved from ServerEntities, and the server
        /// IOuterEconomicActivityNomenclatureCode is returned for the API object's Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            Log.Trace("Start method GetOuterEconomicActivityNomenclatureCode with " + (outerEconomicActivityNomenclatureCode == null ? (Guid?)null : outerEconomicActivityNomenclatureCode.Id));

            if(outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
				
            // An unknown Id throws EntityNotFoundException carrying the Id and the API
            // Device.IOuterEconomicActivityNomenclatureCode type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id) ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));
			
            // Reached only after a successful lookup, so the trace records the resolved code
            // entity.
            Log.Trace("End method GetOuterEconomicActivityNomenclatureCode with " + result);
            return result;
        }
    }
}
