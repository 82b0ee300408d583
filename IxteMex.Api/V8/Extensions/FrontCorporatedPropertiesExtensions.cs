/*
 * Reads cafe-level settings and turns them into API values through extensions on
 * IFrontCorporatedProperties. The two enum methods ignore their receiver: they read the global
 * cafe setup from the server service factory and translate the value through a static lookup
 * table. The address method is the only one that reads the receiver, copying its detailed address
 * into an API LegalAddress. A setting value that is missing from a table makes the dictionary
 * indexer throw KeyNotFoundException.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ServerServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using LegalAddress = IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.LegalAddress;

namespace IxteMex.Api.V8.Extensions
{
	internal static class FrontCorporatedPropertiesExtensions
	{
		/// <summary>
		/// The table alone decides the pairing, not names or numeric values; for example, server
		/// NotRequired becomes API None.
		/// </summary>
		private static readonly Dictionary<OrderTypeFillRequirements, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements = new Dictionary<OrderTypeFillRequirements, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements>
		{
			{OrderTypeFillRequirements.NotRequired, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.None},
			{OrderTypeFillRequirements.Room, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.Room},
			{OrderTypeFillRequirements.Table, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.Table},
			{OrderTypeFillRequirements.Both, IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.Both}
		};

		/// <summary>
		/// The server and API members differ in naming style (NOT_ALLOWED against NotAllowed), so
		/// each one is paired explicitly here, and a server value with no entry throws on lookup.
		/// </summary>
		private static readonly Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum = new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession>
		{
			{ CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, CanDeleteOrdersOutOfCafeSession.NotAllowed },
			{ CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, CanDeleteOrdersOutOfCafeSession.WithoutWriteoffOnly },
			{CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, CanDeleteOrdersOutOfCafeSession.All }
		};

		/// <summary>
		/// The receiver is never used, so every instance gets the same result, taken from the
		/// global cafe setup at the time of the call.
		/// </summary>
		public static IxteMexApiV8::IxteMex.Api.Data.Organization.OrderTypeFillRequirements GetApiOrderTypeFillRequirements(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			var requirements = ServerServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;
			return CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[requirements];
		}

		/// <summary>
		/// Like the method above, this ignores the receiver and maps the global session setting
		/// through the table.
		/// </summary>
		public static CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			return CanDeleteOrdersWithoutSessionToApiEnum[ServerServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession];
		}

		public static LegalAddress GetLegalAddressDetailed(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			// With no detailed address, this returns null instead of an empty LegalAddress, so
			// callers must handle null.
			if(frontCorporatedProperties.DetailedAddress == null)
				return null;
			var serverDetailedAddress = frontCorporatedProperties.DetailedAddress;
			// Only these six address parts are copied into the new API object.
			var apiDetailedAddress = new LegalAddress()
			{
				ZipCode = serverDetailedAddress.ZipCode,
				Country = serverDetailedAddress.Country,
				City = serverDetailedAddress.City,
				Street = serverDetailedAddress.Street,
				House = serverDetailedAddress.House,
				Building = serverDetailedAddress.Building,
			};
			return apiDetailedAddress;
		}
	}
}
