/*
 * Maps entities that plugins receive through the V10Preview1 API back to the cash server's own
 * data objects by looking each one up by its Id. Every method follows one pattern: decide once
 * whether to trace, log a start line, reject a null argument, query the ServerEntities or
 * CommonEntities store of ServiceFactory.Instance with TryGet, then log an end line and return.
 * Most entity kinds have a Get variant, which turns a missed lookup into EntityNotFoundException,
 * and a TryGet variant, which hands back null. The extern alias has to stay ahead of every using
 * directive, as C# requires, and lets the API types be named from the assembly referenced under
 * that alias.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Survey;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>Расширяет <see cref="IOperationServiceInternal" /> вспомогательными методами.</summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "Наличие явных спецификаторов пространств имён позволяет полноценно полагаться на автодополнение в IDE.")]
    [SuppressMessage("ReSharper", "UnusedTypeParameter", Justification = "Кодогенерация.")]
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart", Justification = "Кодогенерация.")]
    [SuppressMessage("ReSharper", "ConvertConditionalTernaryToNullCoalescing", Justification = "Кодогенерация.")]
    [SuppressMessage("ReSharper", "InvokeAsExtensionMethod", Justification = "Кодогенерация.")]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolves a plugin-side city to the server city with the same Id from ServerEntities and
        /// returns null when no such city is registered. A null argument still throws
        /// ArgumentNullException rather than returning null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity city)
        {
            // The trace flag is read once, so the start and end messages of one call follow the
            // same decision even if the log level changes while the call runs.
            var trace = Log.Logger.IsTraceEnabled();
            // A fresh GUID pairs the start and end lines of one call in the log when calls from
            // several plugins interleave. With tracing off, an empty string is used and no GUID is
            // generated.
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            // The start line is written before the null check, so a call with a null argument is
            // still traced before it throws. The conditional access turns the missing id into an
            // empty value in the message instead of throwing NullReferenceException from inside
            // the log call.
            if (trace)
                Log.Trace($"Start method TryGetCitySource from plugin “{plugin.Name}” with city=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)city)?.Id}\" ({traceId})");
            // Even the TryGet variants reject null here, so a null result can only mean that the
            // lookup missed, never that no argument was given.
            if (city == null)
                throw new ArgumentNullException(nameof(city));
            // The lookup uses the Id alone and ignores every other property of the passed city. An
            // API object with stale or partial data still resolves as long as its Id matches a
            // stored city.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
            // When an exception leaves a method, its end line is never written, so a start line
            // without a matching end line marks a failed call. A null result prints as an empty
            // value because string interpolation renders null as empty.
            if (trace)
                Log.Trace($"End method TryGetCitySource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Street lookups go to CommonEntities rather than ServerEntities. TryGetStreetSource
        /// queries the same store, so both methods agree on which streets exist.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet street)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetStreetSource from plugin “{plugin.Name}” with street=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)street)?.Id}\" ({traceId})");
            if (street == null)
                throw new ArgumentNullException(nameof(street));
            // The server type is IStreetEntity, not a type named after the API's IStreet, so the
            // generic argument and the parameter type differ by more than their namespace.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
            // A missed lookup becomes EntityNotFoundException carrying the requested Id and the
            // API interface type, so the error names the type the plugin passed in. For example, a
            // street whose Id is not in CommonEntities throws here and never reaches the end
            // trace.
            if (result == null)
                throw new EntityNotFoundException(street.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet));
            if (trace)
                Log.Trace($"End method GetStreetSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Runs the same CommonEntities lookup as GetStreetSource but returns null on a miss, so a
        /// caller can test for absence without catching an exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet street)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetStreetSource from plugin “{plugin.Name}” with street=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)street)?.Id}\" ({traceId})");
            if (street == null)
                throw new ArgumentNullException(nameof(street));
            // A null result goes straight back to the caller, so callers must check for it before
            // using the street.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
            if (trace)
                Log.Trace($"End method TryGetStreetSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Turns an API client into the server's ICustomerEntity, looked up in CommonEntities. The
        /// shared Id is the only link between the client and customer types that this code relies
        /// on.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient client)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetClientSource from plugin “{plugin.Name}” with client=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)client)?.Id}\" ({traceId})");
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
            // The exception reports typeof IClient, not ICustomerEntity, so the message speaks in
            // terms of the plugin-facing type.
            if (result == null)
                throw new EntityNotFoundException(client.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient));
            if (trace)
                Log.Trace($"End method GetClientSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown client instead of throwing. It uses the same CommonEntities
        /// store and the same ICustomerEntity type as GetClientSource.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient client)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetClientSource from plugin “{plugin.Name}” with client=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)client)?.Id}\" ({traceId})");
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
            if (trace)
                Log.Trace($"End method TryGetClientSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Marketing sources are resolved from ServerEntities. The doubled word in the name comes
        /// from adding the Source suffix to the entity name, the same Get-entity-Source pattern
        /// every method here follows.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)marketingSource)?.Id}\" ({traceId})");
            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
            // Throws when ServerEntities has no marketing source with this Id. The end trace is
            // then skipped.
            if (result == null)
                throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource));
            if (trace)
                Log.Trace($"End method GetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown marketing source and otherwise gives the same result as
        /// GetMarketingSourceSource.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)marketingSource)?.Id}\" ({traceId})");
            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
            if (trace)
                Log.Trace($"End method TryGetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Survey items come from the Survey sub-namespace of the server data, still through
        /// ServerEntities. The fully qualified names keep the result apart from the API's
        /// Brd.ISurveyItem, which has the same simple name.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)surveyItem)?.Id}\" ({traceId})");
            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
            // A missed survey item throws EntityNotFoundException tagged with the API ISurveyItem
            // type.
            if (result == null)
                throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem));
            if (trace)
                Log.Trace($"End method GetSurveyItemSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown survey item. The argument must still be non-null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)surveyItem)?.Id}\" ({traceId})");
            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
            if (trace)
                Log.Trace($"End method TryGetSurveyItemSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// IPaymentType exists on both sides: this method takes Payments.IPaymentType from the API
        /// and returns Data.IPaymentType from the server. Only the namespace tells the two apart,
        /// which is why every type in this file is spelled out in full.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)paymentType)?.Id}\" ({traceId})");
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            // A missed lookup throws with the API Payments.IPaymentType, so the exception and the
            // parameter refer to the same type.
            if (result == null)
                throw new EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType));
            if (trace)
                Log.Trace($"End method GetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for a payment type Id that ServerEntities does not hold.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)paymentType)?.Id}\" ({traceId})");
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            if (trace)
                Log.Trace($"End method TryGetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Donation types are resolved from ServerEntities by Id. Like the other Get variants, this
        /// method never returns null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)donationType)?.Id}\" ({traceId})");
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
            // Throws when no server donation type has this Id.
            if (result == null)
                throw new EntityNotFoundException(donationType.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType));
            if (trace)
                Log.Trace($"End method GetDonationTypeSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown donation type instead of throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)donationType)?.Id}\" ({traceId})");
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
            if (trace)
                Log.Trace($"End method TryGetDonationTypeSource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Additional currencies are looked up in ServerEntities. The server and API interfaces
        /// share the simple name IAdditionalCurrency and differ only by namespace.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IAdditionalCurrency GetAdditionalCurrencySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetAdditionalCurrencySource from plugin “{plugin.Name}” with additionalCurrency=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)additionalCurrency)?.Id}\" ({traceId})");
            if (additionalCurrency == null)
                throw new ArgumentNullException(nameof(additionalCurrency));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id);
            // A missed currency throws EntityNotFoundException with the requested Id and the API
            // type.
            if (result == null)
                throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency));
            if (trace)
                Log.Trace($"End method GetAdditionalCurrencySource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown additional currency, so callers can branch on absence.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetAdditionalCurrencySource from plugin “{plugin.Name}” with additionalCurrency=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)additionalCurrency)?.Id}\" ({traceId})");
            if (additionalCurrency == null)
                throw new ArgumentNullException(nameof(additionalCurrency));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(additionalCurrency.Id);
            if (trace)
                Log.Trace($"End method TryGetAdditionalCurrencySource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Tax categories are resolved from ServerEntities. The API type lives under Taxes, while
        /// the server type sits directly in Data.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)taxCategory)?.Id}\" ({traceId})");
            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
            // Throws when the tax category Id has no match in ServerEntities.
            if (result == null)
                throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory));
            if (trace)
                Log.Trace($"End method GetTaxCategorySource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown tax category. A null argument still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method TryGetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)taxCategory)?.Id}\" ({traceId})");
            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
            if (trace)
                Log.Trace($"End method TryGetTaxCategorySource from plugin “{plugin.Name}” with {result} ({traceId})");
            return result;
        }

        /// <summary>
        /// Maps device information for a cash register to the server's ICashRegister in
        /// ServerEntities. The API side calls it ICashRegisterInfo, but the shared Id is the only
        /// link this lookup uses.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            var trace = Log.Logger.IsTraceEnabled();
            var traceId = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace)
                Log.Trace($"Start method GetCashRegisterInfoSource from plugin “{plugin.Name}” with cashRegisterInfo=\"{((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)cashRegisterInfo)?.Id}\" ({traceId})");
            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
            // The exception names ICashRegisterInfo, the type the caller passed, even though the
            // lookup searched for ICashRegister.
            if (result == null)
                throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICashRegisterInfo));
            if (trace)
                Log.Trace($"End method GetCashRegisterInfoSource from plugin “{plugin.Name}” with {result} ({traceId})");
            // By this point the result is non-null, because a miss has already thrown, so callers
            // need no null check.
            return result;
        }
    }
}
