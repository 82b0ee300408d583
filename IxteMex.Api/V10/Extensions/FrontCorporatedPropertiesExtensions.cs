/*
 * Supplies organization settings to the API: two methods read the order-type fill requirement and
 * the out-of-session order deletion setting from the cafe setup in ServiceFactory's config and
 * translate them through lookup tables, and a third copies the detailed legal address into the API
 * shape. The table lookups throw KeyNotFoundException for a value outside their entries.
 */
using System.Collections.Generic;
using CashServerOrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ApiOrderTypeFillRequirements = IxteMex.Api.Data.Organization.OrderTypeFillRequirements;
using Brarovo.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Organization;
using LegalAddress = IxteMex.Api.Data.Organization.LegalAddress;

namespace IxteMex.Api.V10.Extensions
{
    internal static class FrontCorporatedPropertiesExtensions
    {
        public static ApiOrderTypeFillRequirements GetApiOrderTypeFillRequirements(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
        {
            // The setting is read from the cafe setup held by ServiceFactory.Instance.Config at
            // call time, then translated by the first table below.
            var orderTypeFillRequirements = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;
            return CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[orderTypeFillRequirements];
        }

        public static CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
        {
            // Reads CanDeleteOrdersOutOfSession from the cafe session settings at call time and
            // translates it through the second table.
            return CanDeleteOrdersWithoutSessionToApiEnum[Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession];
        }

        public static LegalAddress GetLegalAddressDetailed(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
        {
            // No detailed address yields null rather than an empty LegalAddress, so callers must
            // handle null.
            if (frontCorporatedProperties.DetailedAddress == null)
            {
                return null;
            }

            var apiLegalAddress = new LegalAddress();

            // Six parts are copied one to one: zip code, country, city, street, house and
            // building.
            apiLegalAddress.ZipCode = frontCorporatedProperties.DetailedAddress.ZipCode;
            apiLegalAddress.Country = frontCorporatedProperties.DetailedAddress.Country;
            apiLegalAddress.City = frontCorporatedProperties.DetailedAddress.City;
            apiLegalAddress.Street = frontCorporatedProperties.DetailedAddress.Street;
            apiLegalAddress.House = frontCorporatedProperties.DetailedAddress.House;
            apiLegalAddress.Building = frontCorporatedProperties.DetailedAddress.Building;

            return apiLegalAddress;
        }

        /// <summary>
        /// Server order types map to API values with a DESKTOP_ prefix and partly different names:
        /// Deliveries to DESKTOP_HOME_DELIVERY, Hall to DESKTOP_INSIDE, Outside to DESKTOP_OUTSIDE
        /// and TakeOut to DESKTOP_TAKEOUT.
        /// </summary>
        private static readonly IDictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements
            = new Dictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements>
            {
                {CashServerOrderTypeFillRequirements.Deliveries, ApiOrderTypeFillRequirements.DESKTOP_HOME_DELIVERY},
                {CashServerOrderTypeFillRequirements.Hall, ApiOrderTypeFillRequirements.DESKTOP_INSIDE},
                {CashServerOrderTypeFillRequirements.Outside, ApiOrderTypeFillRequirements.DESKTOP_OUTSIDE},
                {CashServerOrderTypeFillRequirements.TakeOut, ApiOrderTypeFillRequirements.DESKTOP_TAKEOUT}
            };

        /// <summary>
        /// The three deletion policies, not allowed, without write-off only, and all, keep their
        /// names in both enums.
        /// </summary>
        private static readonly IDictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum =
            new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession>
            {
                { CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, CanDeleteOrdersOutOfCafeSession.NOT_ALLOWED },
                { CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, CanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY },
                { CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, CanDeleteOrdersOutOfCafeSession.ALL }
            };
    }
}
