/*
 * Exposes two cafe-wide settings to the API: which order types must be filled in, and whether
 * orders can be deleted outside a cafe session. Both values are read from the cafe setup held by
 * the shared ServiceFactory instance at call time. Each value is then translated through a fixed
 * lookup table.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using FrontCorporatedProperties = Brarovo.CashServer.Services.Data.IFrontCorporatedProperties;
using ApiData = IxteMexApiV6::IxteMex.Api.Data.Organization;
using CashServerData = Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace IxteMex.Api.V6.Extensions
{
    static class FrontCorporatedPropertiesExtensions
    {
        /// <summary>
        /// Хранит соотвествие между внутренним типом требований к заполнению типа заказа и значением в API.
        /// </summary>
        static readonly Dictionary<CashServerData.OrderTypeFillRequirements, ApiData.OrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements =
            new Dictionary<CashServerData.OrderTypeFillRequirements, ApiData.OrderTypeFillRequirements>
        {
            { CashServerData.OrderTypeFillRequirements.ALL_ORDER_TYPES_MUST_BE_FILLED , ApiData.OrderTypeFillRequirements.ALL_ORDER_TYPES_MUST_BE_FILLED },
            { CashServerData.OrderTypeFillRequirements.BANQUET_ONLY_MUST_BE_FILLED , ApiData.OrderTypeFillRequirements.BANQUET_ONLY_MUST_BE_FILLED },
            { CashServerData.OrderTypeFillRequirements.DELIVERY_ONLY_MUST_BE_FILLED , ApiData.OrderTypeFillRequirements.DELIVERY_ONLY_MUST_BE_FILLED },
            { CashServerData.OrderTypeFillRequirements.NotRequired , ApiData.OrderTypeFillRequirements.NOTHING_MUST_BE_FILLED },
        };
        
        /// <summary>
        /// Translates the setting for deleting orders outside a cafe session. NOT_ALLOWED,
        /// WITHOUT_WRITEOFF_ONLY and ALL keep their names in the API.
        /// </summary>
        static readonly Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, ApiData.CanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum =
            new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, ApiData.CanDeleteOrdersOutOfCafeSession>
        {
            { CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED , ApiData.CanDeleteOrdersOutOfCafeSession.NOT_ALLOWED },
            { CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY , ApiData.CanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY },
            { CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL , ApiData.CanDeleteOrdersOutOfCafeSession.ALL }
        };

        public static ApiData.OrderTypeFillRequirements GetApiOrderTypeFillRequirements(this FrontCorporatedProperties frontCorporatedProperties)
        {
            // NotRequired is the one internal value whose API name differs; it becomes
            // NOTHING_MUST_BE_FILLED. Any value missing from the table throws
            // KeyNotFoundException.
            var requirementsValue = ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements;
            return CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[requirementsValue];
        }

        public static ApiData.CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this FrontCorporatedProperties frontCorporatedProperties)
        {
            // The value comes from the current cafe session settings and is not cached in this
            // class; an unmapped value throws KeyNotFoundException.
            return CanDeleteOrdersWithoutSessionToApiEnum[ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession];
        }
    }
}
