/*
 * Derives V10 API organization values from cafe settings. The order-type fill requirement and the
 * out-of-session order deletion setting are read from the global ServiceFactory configuration and
 * translated through static dictionaries. The detailed legal address is copied from the properties
 * object that is passed in.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using CanDeleteOrdersOutOfCafeSession = IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.CanDeleteOrdersOutOfCafeSession;
using LegalAddressDetailed = IxteMexApiV10::IxteMex.Api.Data.Organization.LegalAddress;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using OrderTypeFillRequirementsDto = IxteMexApiV10::IxteMex.Api.Data.Organization.OrderTypeFillRequirements;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class FrontCorporatedPropertiesExtensions
	{
		/// <summary>
		/// Server order-type groups map to the DESKTOP_* values, as in V10's table (Hall to DESKTOP_INSIDE).
		/// </summary>
		private static readonly IDictionary<OrderTypeFillRequirements, OrderTypeFillRequirementsDto> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements =
			new Dictionary<OrderTypeFillRequirements, OrderTypeFillRequirementsDto>
			{
				{OrderTypeFillRequirements.Deliveries, OrderTypeFillRequirementsDto.DESKTOP_HOME_DELIVERY},
				{OrderTypeFillRequirements.Hall, OrderTypeFillRequirementsDto.DESKTOP_INSIDE},
				{OrderTypeFillRequirements.Outside, OrderTypeFillRequirementsDto.DESKTOP_OUTSIDE},
				{OrderTypeFillRequirements.TakeOut, OrderTypeFillRequirementsDto.DESKTOP_TAKEOUT},
			};

		/// <summary>
		/// The three deletion policies map to API values of the same name. A setting not listed
		/// here makes GetCanDeleteOrdersOutOfSession throw KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession> 
			CanDeleteOrdersWithoutSessionToApiEnum = new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession>
			{
				{ CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, CanDeleteOrdersOutOfCafeSession.NOT_ALLOWED},
				{ CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, CanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY},
				{ CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, CanDeleteOrdersOutOfCafeSession.ALL}
			};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="OrderTypeFillRequirements"/> enum.</exception>
		public static OrderTypeFillRequirementsDto GetApiOrderTypeFillRequirements(this IFrontCorporatedProperties frontCorporatedProperties)
		{
            // The value comes from ServiceFactory.Instance.Config.CafeSetup.Instance, so the
            // result follows the cafe setup at the time of the call. For example, a TakeOut
            // setting returns DESKTOP_TAKEOUT.
            OrderTypeFillRequirements orderTypeFillRequirementsCashServer = ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;
            return CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[orderTypeFillRequirementsCashServer];
		}

		public static CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this IFrontCorporatedProperties frontCorporatedProperties)
		{
            // Reads the deletion setting from the session settings of the same cafe setup and
            // looks it up in the table above.
            return CanDeleteOrdersWithoutSessionToApiEnum[ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession];
		}
		public static LegalAddressDetailed GetLegalAddressDetailed(this IFrontCorporatedProperties frontCorporatedProperties)
		{
			// A missing detailed address yields null, not an empty address object, so callers must
			// check the result. A null properties object throws NullReferenceException here.
			if (frontCorporatedProperties.DetailedAddress == null)
			{
				return null;
			}
			// Copies the six address parts one to one; House and Building stay separate.
			var result = new LegalAddressDetailed
			{
				ZipCode = frontCorporatedProperties.DetailedAddress.ZipCode,
				Country = frontCorporatedProperties.DetailedAddress.Country,
				City = frontCorporatedProperties.DetailedAddress.City,
				Street = frontCorporatedProperties.DetailedAddress.Street,
				House = frontCorporatedProperties.DetailedAddress.House,
				Building = frontCorporatedProperties.DetailedAddress.Building
			};
			return result;
		}
	}
}
