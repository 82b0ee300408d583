/*
 * Maps the reference objects that plugins pass through the V10 API (regions, cities, streets,
 * clients, marketing sources, survey items, payment and donation types, additional currencies, tax
 * categories) to the matching server-side entities, by looking up each object's Id in one of two
 * entity caches reached through ServiceFactory.Instance. Where a Get and a TryGet method exist for
 * the same kind, they differ only on a miss: Get throws EntityNotFoundException, while TryGet
 * returns the lookup result as is, null included. Every method rejects a null argument with
 * ArgumentNullException. When log4net Trace is enabled, each call is bracketed by Start and End
 * trace lines that share one fresh Guid and name the calling plugin from the class's plugin field.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Linq;
using System.Runtime.Remoting;
using AdvancedRpcLib;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CrossPlatformUtils.Extensions;
using Brarovo.Data.CommonEntityCache.SharedCache;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9;

#pragma warning disable 612,618
namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns the server IRegion whose Id matches the API region, or null when ServerEntities
		/// has no such entry. Only a null argument makes it throw; a missing region does not.
		/// </summary>
		internal IRegion TryGetRegionSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IRegion region ) {
			// The level is read once and reused for both trace calls, so the Guid and the
			// interpolated strings are built only when Trace output would actually be written.
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			// The Guid ties the Start and End lines of one call together when several plugins
			// trace at once; it stays empty when tracing is off, because it is never printed then.
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				// This runs before the null check, so a null region is still traced: region?.Id
				// gives null, which interpolates as empty text, and the Start line is followed by
				// the exception instead of an End line.
				Log.Trace( $"Start method {nameof(TryGetRegionSource)} from plugin “{plugin.Name }” with region=\"{region?.Id}\" ({traceId })" );
			}
			if ( region == null ) {
				throw new ArgumentNullException( nameof(region) );
			}
			// The lookup goes by Id alone; the API object serves only as a carrier for that key.
			IRegion result = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>( region.Id );
			if ( isTraceEnabled ) {
				// The result is interpolated through its ToString, so a miss appears as an empty
				// value after "with".
				Log.Trace( $"End method {nameof(TryGetRegionSource) } from plugin “{plugin.Name }” with {result} ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Strict counterpart of TryGetCitySource: it uses the same ServerEntities lookup but
		/// refuses to return null.
		/// </summary>
		internal ICity GetCitySource( IxteMexApiV10::IxteMex.Api.Data.Brd.ICity city ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetCitySource) } from plugin “{plugin.Name }” with city=\"{city?.Id}\" ({traceId })" );
			}
			if ( city == null ) {
				throw new ArgumentNullException( nameof(city) );
			}
			// If the lookup yields null, the throw expression fires before the End trace. The
			// exception names the API ICity type the plugin knows, not the server-side ICity that
			// was searched for.
			ICity result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>( city.Id ) ?? throw new EntityNotFoundException( city.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Brd.ICity ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetCitySource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Returns the server ICity for the given city's Id, or null on a miss, so callers can test
		/// for existence without catching EntityNotFoundException.
		/// </summary>
		internal ICity TryGetCitySource( IxteMexApiV10::IxteMex.Api.Data.Brd.ICity city ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetCitySource) } from plugin “{plugin.Name }” with city=\"{city?.Id}\" ({traceId })" );
			}
			if ( city == null ) {
				throw new ArgumentNullException( nameof(city) );
			}
			// Same cache and key as in GetCitySource; only the missing-entity handling differs.
			ICity result = ServiceFactory.Instance.ServerEntities.TryGet<ICity>( city.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetCitySource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API street to an IStreetEntity. Unlike regions and cities, streets come from
		/// the CommonEntities cache, so a street that exists only in ServerEntities is not found
		/// here.
		/// </summary>
		internal IStreetEntity GetStreetSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet street ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetStreetSource) } from plugin “{plugin.Name }” with street=\"{street?.Id}\" ({traceId })" );
			}
			if ( street == null ) {
				throw new ArgumentNullException( nameof(street) );
			}
			// On a miss, the exception reports the API IStreet type together with the street's Id,
			// which keeps the error meaningful to the plugin that supplied it.
			IStreetEntity result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>( street.Id ) ?? throw new EntityNotFoundException( street.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetStreetSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Lenient street lookup in CommonEntities that returns null instead of throwing when the
		/// Id is unknown.
		/// </summary>
		internal IStreetEntity TryGetStreetSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet street ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetStreetSource) } from plugin “{plugin.Name }” with street=\"{street?.Id}\" ({traceId })" );
			}
			if ( street == null ) {
				throw new ArgumentNullException( nameof(street) );
			}
			// Must stay on CommonEntities to match GetStreetSource; otherwise the two methods
			// would disagree about whether a street exists.
			IStreetEntity result = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>( street.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetStreetSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API client to the server's ICustomerEntity, which is a differently named
		/// type held in CommonEntities; a missing customer throws.
		/// </summary>
		internal ICustomerEntity GetClientSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IClient client ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetClientSource) } from plugin “{plugin.Name }” with client=\"{client?.Id}\" ({traceId })" );
			}
			if ( client == null ) {
				throw new ArgumentNullException( nameof(client) );
			}
			// The exception carries the API IClient type rather than ICustomerEntity, so the
			// message uses the plugin's term for the entity.
			ICustomerEntity result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>( client.Id ) ?? throw new EntityNotFoundException( client.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Brd.IClient ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetClientSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Returns the ICustomerEntity for the client's Id from CommonEntities, or null when no
		/// customer has that Id.
		/// </summary>
		internal ICustomerEntity TryGetClientSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IClient client ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetClientSource) } from plugin “{plugin.Name }” with client=\"{client?.Id}\" ({traceId })" );
			}
			if ( client == null ) {
				throw new ArgumentNullException( nameof(client) );
			}
			// Same lookup as GetClientSource; a null result here means "not found" and is passed
			// back unchanged.
			ICustomerEntity result = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>( client.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetClientSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API marketing source to the server IMarketingSource through ServerEntities
		/// and throws when none has that Id.
		/// </summary>
		internal IMarketingSource GetMarketingSourceSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource marketingSource ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetMarketingSourceSource) } from plugin “{plugin.Name }” with marketingSource=\"{marketingSource?.Id}\" ({traceId })" );
			}
			if ( marketingSource == null ) {
				throw new ArgumentNullException( nameof(marketingSource) );
			}
			// Example: a marketing source whose Id is absent from ServerEntities gives null, and
			// the ?? operator turns that null into EntityNotFoundException(Id, API
			// IMarketingSource type).
			IMarketingSource result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>( marketingSource.Id ) ?? throw new EntityNotFoundException( marketingSource.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetMarketingSourceSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Null-returning variant of GetMarketingSourceSource over the same ServerEntities lookup.
		/// </summary>
		internal IMarketingSource TryGetMarketingSourceSource( IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource marketingSource ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetMarketingSourceSource) } from plugin “{plugin.Name }” with marketingSource=\"{marketingSource?.Id}\" ({traceId })" );
			}
			if ( marketingSource == null ) {
				throw new ArgumentNullException( nameof(marketingSource) );
			}
			IMarketingSource result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>( marketingSource.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetMarketingSourceSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API survey item to the server ISurveyItem through ServerEntities and throws
		/// on a miss.
		/// </summary>
		internal ISurveyItem GetSurveyItemSource( IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem surveyItem ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetSurveyItemSource) } from plugin “{plugin.Name }” with surveyItem=\"{surveyItem?.Id}\" ({traceId })" );
			}
			if ( surveyItem == null ) {
				throw new ArgumentNullException( nameof(surveyItem) );
			}
			// The server ISurveyItem is looked up by the API item's Id; the exception type
			// argument names the API interface.
			ISurveyItem result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>( surveyItem.Id ) ?? throw new EntityNotFoundException( surveyItem.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetSurveyItemSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Returns the server ISurveyItem for the given Id, or null when the cache has none.
		/// </summary>
		internal ISurveyItem TryGetSurveyItemSource( IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem surveyItem ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetSurveyItemSource) } from plugin “{plugin.Name }” with surveyItem=\"{surveyItem?.Id}\" ({traceId })" );
			}
			if ( surveyItem == null ) {
				throw new ArgumentNullException( nameof(surveyItem) );
			}
			ISurveyItem result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>( surveyItem.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetSurveyItemSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API payment type, from the Payments namespace, to the server IPaymentType
		/// held in ServerEntities, and throws when it is missing.
		/// </summary>
		internal IPaymentType GetPaymentTypeSource( IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetPaymentTypeSource) } from plugin “{plugin.Name }” with paymentType=\"{paymentType?.Id}\" ({traceId })" );
			}
			if ( paymentType == null ) {
				throw new ArgumentNullException( nameof(paymentType) );
			}
			// A missing payment type is an error here; callers that can proceed without one should
			// use TryGetPaymentTypeSource instead.
			IPaymentType result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>( paymentType.Id ) ?? throw new EntityNotFoundException( paymentType.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetPaymentTypeSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Returns the server IPaymentType for the payment type's Id, or null on a miss.
		/// </summary>
		internal IPaymentType TryGetPaymentTypeSource( IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetPaymentTypeSource) } from plugin “{plugin.Name }” with paymentType=\"{paymentType?.Id}\" ({traceId })" );
			}
			if ( paymentType == null ) {
				throw new ArgumentNullException( nameof(paymentType) );
			}
			IPaymentType result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>( paymentType.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetPaymentTypeSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}
    
		/// <summary>
		/// Resolves an API donation type to the server IDonationType through ServerEntities and
		/// throws when none matches.
		/// </summary>
		internal IDonationType GetDonationTypeSource( IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType donationType ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetDonationTypeSource) } from plugin “{plugin.Name }” with donationType=\"{donationType?.Id}\" ({traceId })" );
			}
			if ( donationType == null ) {
				throw new ArgumentNullException( nameof(donationType) );
			}
			// The exception names the API Payments.IDonationType, matching the parameter type
			// rather than the server entity.
			IDonationType result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>( donationType.Id ) ?? throw new EntityNotFoundException( donationType.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetDonationTypeSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Null-returning donation type lookup over the same ServerEntities cache as
		/// GetDonationTypeSource.
		/// </summary>
		internal IDonationType TryGetDonationTypeSource( IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType donationType ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetDonationTypeSource) } from plugin “{plugin.Name }” with donationType=\"{donationType?.Id}\" ({traceId })" );
			}
			if ( donationType == null ) {
				throw new ArgumentNullException( nameof(donationType) );
			}
			IDonationType result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>( donationType.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetDonationTypeSource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}
    
		/// <summary>
		/// Resolves an API additional currency to the server IAdditionalCurrency held in
		/// ServerEntities and throws on a miss.
		/// </summary>
		internal IAdditionalCurrency GetAdditionalCurrencySource( IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetAdditionalCurrencySource) } from plugin “{plugin.Name }” with additionalCurrency=\"{additionalCurrency?.Id}\" ({traceId })" );
			}
			if ( additionalCurrency == null ) {
				throw new ArgumentNullException( nameof(additionalCurrency) );
			}
			// A null lookup result becomes EntityNotFoundException carrying the Id and the API
			// IAdditionalCurrency type.
			IAdditionalCurrency result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>( additionalCurrency.Id ) ?? throw new EntityNotFoundException( additionalCurrency.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetAdditionalCurrencySource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Returns the server IAdditionalCurrency for the given Id, or null when the cache has
		/// none.
		/// </summary>
		internal IAdditionalCurrency TryGetAdditionalCurrencySource( IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(TryGetAdditionalCurrencySource) } from plugin “{plugin.Name }” with additionalCurrency=\"{additionalCurrency?.Id}\" ({traceId })" );
			}
			if ( additionalCurrency == null ) {
				throw new ArgumentNullException( nameof(additionalCurrency) );
			}
			IAdditionalCurrency result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>( additionalCurrency.Id );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(TryGetAdditionalCurrencySource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}

		/// <summary>
		/// Resolves an API tax category, from the Taxes namespace, to the server ITaxCategory
		/// through ServerEntities; this strict form throws when no category has that Id.
		/// </summary>
		internal ITaxCategory GetTaxCategorySource( IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory ) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			string traceId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if ( isTraceEnabled ) {
				Log.Trace( $"Start method {nameof(GetTaxCategorySource) } from plugin “{plugin.Name }” with taxCategory=\"{taxCategory?.Id}\" ({traceId })" );
			}
			if ( taxCategory == null ) {
				throw new ArgumentNullException( nameof(taxCategory) );
			}
			// As with the other strict lookups, the End trace is skipped when this throws, so a
			// Start line with no matching End line for the same Guid marks a failed lookup.
			ITaxCategory result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>( taxCategory.Id ) ?? throw new EntityNotFoundException( taxCategory.Id, typeof( IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory ) );
			if ( isTraceEnabled ) {
				Log.Trace( $"End method {nameof(GetTaxCategorySource) } from plugin “{plugin.Name }” with {result } ({traceId })" );
			}
			return result;
		}  
	}
}
#pragma warning restore
