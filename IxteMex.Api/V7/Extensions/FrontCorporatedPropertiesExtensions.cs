/*
 * Exposes organization-wide settings to the API as extension methods on
 * IFrontCorporatedProperties. The two enum getters ignore the object they extend: they read the
 * current cafe setup from the ServiceFactory singleton and convert the value through a static
 * lookup table. The legal-address getter instead copies fields from the extended object's
 * DetailedAddress. A value absent from either table makes the lookup throw KeyNotFoundException.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;

using ApiLegalAddress = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.LegalAddress;
using ApiCanDeleteOrdersOutOfCafeSession = IxteMexApiV7::IxteMex.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession;
using ApiOrderTypeFillRequirements = IxteMexApiV7::IxteMex.Api.Data.Organization.OrderTypeFillRequirements;
using CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup = Brarovo.Data.CafeSessionCanDeleteOrdersOutOfSessionSetup;
using CashServerOrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using IFrontCorporatedProperties = Brarovo.CashServer.Services.Data.IFrontCorporatedProperties;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V7.Extensions
{
	internal static class FrontCorporatedPropertiesExtensions
	{
		/// <summary>
		/// Maps the four server fill-requirement values to API values of the same name, except
		/// NotRequired, which becomes NONE.
		/// </summary>
		private static readonly Dictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements
			= new Dictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements>
			{
				{
					CashServerOrderTypeFillRequirements.NotRequired,
					ApiOrderTypeFillRequirements.NONE
				},
				{
					CashServerOrderTypeFillRequirements.X_OR_Z,
					ApiOrderTypeFillRequirements.X_OR_Z
				},
				{
					CashServerOrderTypeFillRequirements.X_AND_Z,
					ApiOrderTypeFillRequirements.X_AND_Z
				},
				{
					CashServerOrderTypeFillRequirements.Z_ONLY,
					ApiOrderTypeFillRequirements.Z_ONLY
				}
			};

		/// <summary>
		/// Maps the three deletion-policy values to the API enum members with the same names.
		/// </summary>
		private static readonly Dictionary<CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup, ApiCanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum
			= new Dictionary<CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup, ApiCanDeleteOrdersOutOfCafeSession>
			{
				{CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, ApiCanDeleteOrdersOutOfCafeSession.NOT_ALLOWED},
				{CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, ApiCanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY},
				{CashServerCafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, ApiCanDeleteOrdersOutOfCafeSession.ALL},
			};

		public static ApiOrderTypeFillRequirements GetApiOrderTypeFillRequirements(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			// The setting comes from the global cafe setup, not from frontCorporatedProperties,
			// which this method does not read.
			var cashServerOrderTypeFillRequirements = ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;

			var orderTypeFillRequirements = CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[cashServerOrderTypeFillRequirements];

			return orderTypeFillRequirements;
		}

		public static ApiCanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			var cafeSetup = ServiceFactory.Instance.Config.CafeSetup.Instance;

			// Any session-setting value not in the table throws KeyNotFoundException.
			var apiOptional = CanDeleteOrdersWithoutSessionToApiEnum[cafeSetup.CafeSessionSettings.CanDeleteOrdersOutOfSession];

			return apiOptional;
		}

		public static ApiLegalAddress GetLegalAddressDetailed(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			// A missing detailed address yields null rather than an empty address object, so
			// callers must handle null.
			if (frontCorporatedProperties.DetailedAddress == null)
			{
				return null;
			}

			// Each of the six address parts is copied as is, including null parts.
			return new ApiLegalAddress
			{
				ZipCode = frontCorporatedProperties.DetailedAddress.ZipCode,
				Country = frontCorporatedProperties.DetailedAddress.Country,
				City = frontCorporatedProperties.DetailedAddress.City,
				Street = frontCorporatedProperties.DetailedAddress.Street,
				House = frontCorporatedProperties.DetailedAddress.House,
				Building = frontCorporatedProperties.DetailedAddress.Building
			};
		}
	}
}
