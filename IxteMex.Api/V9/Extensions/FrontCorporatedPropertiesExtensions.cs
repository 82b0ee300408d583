/*
 * Presents cafe-level corporate settings in API v9 form as extensions on
 * IFrontCorporatedProperties. The two enum getters ignore the receiver. They read the global cafe
 * setup through the ServiceFactory singleton and translate the value with a static lookup table.
 * The address getter copies the receiver's detailed address into a new API object. The lookups
 * throw KeyNotFoundException for any server value that is missing from their table.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using CashServerOrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ApiOrderTypeFillRequirements = IxteMexApiV9::IxteMex.Api.Data.Organization.OrderTypeFillRequirements;
using ApiCanDeleteOrdersOutOfCafeSession = IxteMexApiV9::IxteMex.Api.Data.Organization.CanDeleteOrdersOutOfCafeSession;
using ApiLegalAddress = IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects.LegalAddress;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для работы с <see cref="IFrontCorporatedProperties"/>.
    /// </summary>
    internal static class FrontCorporatedPropertiesExtensions
    {
        /// <summary>
        /// Pairs each of the four server fill-requirement values with its API counterpart. Any
        /// other value has no entry here.
        /// </summary>
        private static readonly IDictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements =
            new Dictionary<CashServerOrderTypeFillRequirements, ApiOrderTypeFillRequirements>
            {
                {CashServerOrderTypeFillRequirements.NotRequired, ApiOrderTypeFillRequirements.NOT_REQUIRED},
                {CashServerOrderTypeFillRequirements.TAB_NAME_FILLING_ONLY, ApiOrderTypeFillRequirements.TAB_NAME_FILLING_ONLY},
                {CashServerOrderTypeFillRequirements.CONTACT_INFO_FILLING_ONLY, ApiOrderTypeFillRequirements.CONTACT_INFO_FILLING_ONLY},
                {CashServerOrderTypeFillRequirements.TAB_NAME_AND_CONTACT_INFO_FILLING, ApiOrderTypeFillRequirements.TAB_NAME_AND_CONTACT_INFO_FILLING},
            };

        /// <summary>
        /// The receiver is never read, so the result is the same for any instance, including null.
        /// It reflects whatever cafe setup is current at the time of the call.
        /// </summary>
        public static ApiOrderTypeFillRequirements GetApiOrderTypeFillRequirements(
            this IFrontCorporatedProperties frontCorporatedProperties)
        {
            var orderTypeFillRequirements = 
                Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;
            return CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[orderTypeFillRequirements];
        }

        /// <summary>
        /// Pairs the three server choices for deleting orders outside a cafe session with the API
        /// values of the same names.
        /// </summary>
        private static readonly IDictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, ApiCanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum =
            new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, ApiCanDeleteOrdersOutOfCafeSession>
            {
                {CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, ApiCanDeleteOrdersOutOfCafeSession.NOT_ALLOWED},
                {CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, ApiCanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY},
                {CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, ApiCanDeleteOrdersOutOfCafeSession.ALL},
            };

        public static ApiCanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this IFrontCorporatedProperties frontCorporatedProperties)
        {
            // Reads the setting from the cafe session settings of the same global setup, not from
            // the receiver.
            var value = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession;
            return CanDeleteOrdersWithoutSessionToApiEnum[value];
        }

        /// <summary>
        /// Returns null when there is no detailed address, so callers must handle a missing legal
        /// address. Otherwise it builds a new API object.
        /// </summary>
        public static ApiLegalAddress GetLegalAddressDetailed(this IFrontCorporatedProperties frontCorporatedProperties)
        {
            if (frontCorporatedProperties.DetailedAddress == null)
            {
                return null;
            }

            // Copies the six address parts field by field, each unchanged. The receiver itself
            // must not be null, because its DetailedAddress is read first.
            var apiLegalAddress = new ApiLegalAddress
            {
                ZipCode = frontCorporatedProperties.DetailedAddress.ZipCode,
                Country = frontCorporatedProperties.DetailedAddress.Country,
                City = frontCorporatedProperties.DetailedAddress.City,
                Street = frontCorporatedProperties.DetailedAddress.Street,
                House = frontCorporatedProperties.DetailedAddress.House,
                Building = frontCorporatedProperties.DetailedAddress.Building,
            };

            return apiLegalAddress;
        }
    }
}
