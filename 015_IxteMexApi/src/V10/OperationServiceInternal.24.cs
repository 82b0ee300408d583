/*
 * Translates plugin-facing API data objects (regions, cities, streets, clients, marketing sources,
 * survey items, payment and donation types, additional currencies, tax categories) into the
 * matching server-side entities by looking them up by Id. Methods come in Get/TryGet pairs: the
 * Get form turns a null lookup into EntityNotFoundException, and the TryGet form hands the lookup
 * result back unchanged, null included. Every method follows the same pattern: it reads the trace
 * level once, makes a request id only when tracing, logs a start line, rejects a null argument,
 * does one lookup and logs an end line. Streets and clients come from
 * ServiceFactory.Instance.CommonEntities; all other kinds come from ServerEntities.
 */
#pragma warning disable CS0612 // suppress obsolete C# members call warning (because of call backward api)
using System;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Exceptions;
using Brd = IxteMex.Api.Data.Brd;
using Survey = Brarovo.CashServer.Services.Data.Survey;

#pragma warning disable 0693 // suppress warning "Type parameter has same name as type parameter from outer type" because of base interface
// ReSharper disable HeuristicUnresolvedReference

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves a plugin-side region to the unqualified IRegion that the using directives
        /// select, looked up by Id in ServerEntities. Whatever the lookup yields, including null,
        /// reaches the caller unchanged, so callers must handle a missing region. A null argument
        /// throws ArgumentNullException.
        /// </summary>
        internal IRegion TryGetRegionSource(IxteMex.Api.Data.Brd.IRegion region) {
            // The trace check is cached so that both log calls and the GUID creation are skipped
            // together when tracing is off, keeping the untraced path free of allocation.
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID ties this call's start and end trace lines together when several calls
            // interleave. With tracing off it stays empty because nothing logs it.
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                // The start line is written before the null check, so it uses region?.Id. A null
                // region logs an empty id here and then throws.
                Log.Trace($"Start method TryGetRegionSource from plugin “{plugin.Name}” with region=\"{region?.Id}\" ({requestId})");
            }
            // Because validation follows the start log, a null argument leaves a start entry with
            // no matching end entry for that request id.
            if (region == null) {
                throw new ArgumentNullException(nameof(region));
            }
            
            // Only the Id of the passed region is used. None of its other properties take part in
            // the lookup.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id);

            if (isLogTraceEnabled) {
                // String interpolation prints the result's ToString output, and a null result
                // prints as empty text.
                Log.Trace($"End method TryGetRegionSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Throwing counterpart of TryGetCitySource: the same ServerEntities lookup, but a null
        /// result becomes an exception, so the caller either gets a city or an exception and never
        /// null.
        /// </summary>
        internal ICity GetCitySource(Brd.ICity city) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetCitySource from plugin “{plugin.Name}” with city=\"{city?.Id}\" ({requestId})");
            }
            // A null city throws ArgumentNullException, and this check comes before any lookup.
            if (city == null) {
                throw new ArgumentNullException(nameof(city));
            }
            
            // The exception carries the city Id and the plugin-facing type Brd.ICity, not the
            // server ICity. For example, an Id that the lookup does not resolve throws here, and
            // the end trace line below is never written.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id) ?? throw new EntityNotFoundException(city.Id, typeof(Brd.ICity));

            if (isLogTraceEnabled) {
                // This line is reached only on success, so a traced failure shows a start line
                // without an end line.
                Log.Trace($"End method GetCitySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetCitySource but without the not-found exception. A null result is
        /// returned as is and only appears in the end trace line.
        /// </summary>
        internal ICity TryGetCitySource(Brd.ICity city) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetCitySource from plugin “{plugin.Name}” with city=\"{city?.Id}\" ({requestId})");
            }
            if (city == null) {
                throw new ArgumentNullException(nameof(city));
            }
            
            // A null from the lookup is passed through, so callers choose between this method and
            // GetCitySource depending on whether a missing city is an error for them.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetCitySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Unlike regions and cities, streets are resolved from CommonEntities as IStreetEntity. A
        /// change of store must be made in both street methods to keep the pair consistent.
        /// </summary>
        internal IStreetEntity GetStreetSource(Brd.IStreet street) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetStreetSource from plugin “{plugin.Name}” with street=\"{street?.Id}\" ({requestId})");
            }
            if (street == null) {
                throw new ArgumentNullException(nameof(street));
            }
            
            // A null lookup throws EntityNotFoundException reporting the Id and Brd.IStreet.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id) ?? throw new EntityNotFoundException(street.Id, typeof(Brd.IStreet));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetStreetSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing street lookup against CommonEntities. Null goes back to the caller.
        /// </summary>
        internal IStreetEntity TryGetStreetSource(Brd.IStreet street) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetStreetSource from plugin “{plugin.Name}” with street=\"{street?.Id}\" ({requestId})");
            }
            if (street == null) {
                throw new ArgumentNullException(nameof(street));
            }
            
            var result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetStreetSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Maps a plugin client to the server's ICustomerEntity, found by Id in CommonEntities. The
        /// names differ between the two sides, but the Id is shared.
        /// </summary>
        internal ICustomerEntity GetClientSource(Brd.IClient client) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetClientSource from plugin “{plugin.Name}” with client=\"{client?.Id}\" ({requestId})");
            }
            if (client == null) {
                throw new ArgumentNullException(nameof(client));
            }
            
            // The exception reports Brd.IClient, the type the caller passed in, rather than
            // ICustomerEntity.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id) ?? throw new EntityNotFoundException(client.Id, typeof(Brd.IClient));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetClientSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing client lookup. A null from CommonEntities reaches the caller unchanged.
        /// </summary>
        internal ICustomerEntity TryGetClientSource(Brd.IClient client) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetClientSource from plugin “{plugin.Name}” with client=\"{client?.Id}\" ({requestId})");
            }
            if (client == null) {
                throw new ArgumentNullException(nameof(client));
            }
            
            var result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetClientSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Resolves a marketing source by Id from ServerEntities and throws EntityNotFoundException
        /// with Brd.IMarketingSource when nothing is found.
        /// </summary>
        internal IMarketingSource GetMarketingSourceSource(Brd.IMarketingSource marketingSource) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{marketingSource?.Id}\" ({requestId})");
            }
            if (marketingSource == null) {
                throw new ArgumentNullException(nameof(marketingSource));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id) ?? throw new EntityNotFoundException(marketingSource.Id, typeof(Brd.IMarketingSource));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing marketing source lookup. Null passes through.
        /// </summary>
        internal IMarketingSource TryGetMarketingSourceSource(Brd.IMarketingSource marketingSource) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{marketingSource?.Id}\" ({requestId})");
            }
            if (marketingSource == null) {
                throw new ArgumentNullException(nameof(marketingSource));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// The Survey alias points at the server's Brarovo.CashServer.Services.Data.Survey
        /// namespace, so the result is the server ISurveyItem, distinct from the Brd.ISurveyItem
        /// parameter of the same short name.
        /// </summary>
        internal Survey.ISurveyItem GetSurveyItemSource(Brd.ISurveyItem surveyItem) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{surveyItem?.Id}\" ({requestId})");
            }
            if (surveyItem == null) {
                throw new ArgumentNullException(nameof(surveyItem));
            }
            
            // The lookup is typed with the server interface, and the exception names the Brd
            // interface.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Survey.ISurveyItem>(surveyItem.Id) ?? throw new EntityNotFoundException(surveyItem.Id, typeof(Brd.ISurveyItem));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetSurveyItemSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing survey item lookup from ServerEntities. Null passes through.
        /// </summary>
        internal Survey.ISurveyItem TryGetSurveyItemSource(Brd.ISurveyItem surveyItem) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{surveyItem?.Id}\" ({requestId})");
            }
            if (surveyItem == null) {
                throw new ArgumentNullException(nameof(surveyItem));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Survey.ISurveyItem>(surveyItem.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetSurveyItemSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// The parameter comes from the API's Payments namespace, and the unqualified return type
        /// IPaymentType is the server entity selected by the using directives.
        /// </summary>
        internal IPaymentType GetPaymentTypeSource(Api.Data.Payments.IPaymentType paymentType) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{paymentType?.Id}\" ({requestId})");
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            
            // A missing payment type throws with the API interface type, so the error names what
            // the plugin passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id) ?? throw new EntityNotFoundException(paymentType.Id, typeof(Api.Data.Payments.IPaymentType));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing payment type lookup. A null result is returned for the caller to check.
        /// </summary>
        internal IPaymentType TryGetPaymentTypeSource(Api.Data.Payments.IPaymentType paymentType) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{paymentType?.Id}\" ({requestId})");
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Donation types follow the payment type pattern: an API Payments parameter, a
        /// ServerEntities lookup by Id, and an exception when nothing is found.
        /// </summary>
        internal IDonationType GetDonationTypeSource(Api.Data.Payments.IDonationType donationType) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({requestId})");
            }
            if (donationType == null) {
                throw new ArgumentNullException(nameof(donationType));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id) ?? throw new EntityNotFoundException(donationType.Id, typeof(Api.Data.Payments.IDonationType));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetDonationTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing donation type lookup. Null passes through.
        /// </summary>
        internal IDonationType TryGetDonationTypeSource(Api.Data.Payments.IDonationType donationType) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({requestId})");
            }
            if (donationType == null) {
                throw new ArgumentNullException(nameof(donationType));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetDonationTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Resolves an additional currency by Id from ServerEntities and throws
        /// EntityNotFoundException with the API Payments type when the lookup yields null.
        /// </summary>
        internal IAdditionalCurrency GetAdditionalCurrencySource(Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetAdditionalCurrencySource from plugin “{plugin.Name}” with additionalCurrency=\"{additionalCurrency?.Id}\" ({requestId})");
            }
            if (additionalCurrency == null) {
                throw new ArgumentNullException(nameof(additionalCurrency));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id) ?? throw new EntityNotFoundException(additionalCurrency.Id, typeof(Api.Data.Payments.IAdditionalCurrency));

            if (isLogTraceEnabled) {
                Log.Trace($"End method GetAdditionalCurrencySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Non-throwing additional currency lookup. The caller receives null when the Id is not
        /// resolved.
        /// </summary>
        internal IAdditionalCurrency TryGetAdditionalCurrencySource(Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method TryGetAdditionalCurrencySource from plugin “{plugin.Name}” with additionalCurrency=\"{additionalCurrency?.Id}\" ({requestId})");
            }
            if (additionalCurrency == null) {
                throw new ArgumentNullException(nameof(additionalCurrency));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id);

            if (isLogTraceEnabled) {
                Log.Trace($"End method TryGetAdditionalCurrencySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Tax categories take their parameter type from the API Taxes namespace and resolve from
        /// ServerEntities. A null lookup throws with the API ITaxCategory type.
        /// </summary>
        internal ITaxCategory GetTaxCategorySource(Api.Data.Taxes.ITaxCategory taxCategory) {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogTraceEnabled) {
                Log.Trace($"Start method GetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{taxCategory?.Id}\" ({requestId})");
            }
            if (taxCategory == null) {
                throw new ArgumentNullException(nameof(taxCategory));
            }
            
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id) ?? throw new EntityNotFoundException(taxCategory.Id, typeof(Api.Data.Taxes.ITaxCategory));

            if (isLogTraceEnabled) {
                // As in the other Get methods, this end line is written only when a tax category
                // was found.
                Log.Trace($"End method GetTaxCategorySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }
    }
}
