/*
 * Maps the front's entity event types to V8 API event types through a fixed table, with Removed
 * reported as DELETED.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using ApiEntityEventType = IxteMexApiV8::IxteMex.Api.Data.Common.EntityEventType;
using FrontEntityEventType = Brarovo.CashServer.Services.EntityEventType;

namespace IxteMex.Api.V8.Extensions
{
    internal static class EntityEventTypeExtensions
    {
        private static readonly IDictionary<FrontEntityEventType, ApiEntityEventType> FrontEntityEventTypeToApiEntityEventType =
            new Dictionary<FrontEntityEventType, ApiEntityEventType>
            {
                {FrontEntityEventType.Created, ApiEntityEventType.CREATED},
                {FrontEntityEventType.Updated, ApiEntityEventType.UPDATED},
                {FrontEntityEventType.Removed, ApiEntityEventType.DELETED},
            };

        public static ApiEntityEventType ToApi(this FrontEntityEventType entityEventType)
        {
            // An event type missing from the table throws KeyNotFoundException, so a new front
            // event type needs a row above.
            return FrontEntityEventTypeToApiEntityEventType[entityEventType];
        }
    }
}
