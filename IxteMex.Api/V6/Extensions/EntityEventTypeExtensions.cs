/*
 * Translates cash server entity event kinds into the API's event types through a fixed lookup
 * table.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using FrontApiData = IxteMexApiV6::IxteMex.Api.Data.Common;
using CashServerServices = Brarovo.CashServer.Services;

namespace IxteMex.Api.V6.Extensions
{
    internal static class EntityEventTypeExtensions
    {
        /// <summary>
        /// Created, Removed and Updated map to INSERT, DELETE and UPDATE respectively.
        /// </summary>
        static readonly Dictionary<CashServerServices.EntityEventType, FrontApiData.EntityEventType> FrontEntityEventTypeToApiEntityEventType = 
            new Dictionary<CashServerServices.EntityEventType, FrontApiData.EntityEventType>
        {
            { CashServerServices.EntityEventType.Created, FrontApiData.EntityEventType.INSERT },
            { CashServerServices.EntityEventType.Removed, FrontApiData.EntityEventType.DELETE },
            { CashServerServices.EntityEventType.Updated, FrontApiData.EntityEventType.UPDATE }
        };

        public static FrontApiData.EntityEventType ToApi(this CashServerServices.EntityEventType entityEventType)
        {
            // A value missing from the table makes the dictionary indexer throw
            // KeyNotFoundException.
            return FrontEntityEventTypeToApiEntityEventType[entityEventType];
        }
    }
}
