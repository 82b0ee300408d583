/*
 * Maps the cash server's entity event types onto the API's event types through a dictionary
 * lookup.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Common;
using EntityEventType = IxteMex.Api.Data.Common.EntityEventType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class EntityEventTypeExtensions
    {
        #region Общие методы расширения

        /// <summary>
        /// An event type outside the table throws KeyNotFoundException from the indexer.
        /// </summary>
        public static EntityEventType ToApi(this Brarovo.CashServer.Services.EntityEventType entityEventType)
            => FrontEntityEventTypeToApiEntityEventType[entityEventType];

        #endregion

        #region Приватные переменные

        /// <summary>
        /// Created and Updated keep their names, but the server's Removed is reported to API
        /// callers as Deleted, so deletion events are recognised by that name.
        /// </summary>
        private static readonly IDictionary<Brarovo.CashServer.Services.EntityEventType, EntityEventType> FrontEntityEventTypeToApiEntityEventType = new Dictionary<Brarovo.CashServer.Services.EntityEventType, EntityEventType>
        {
            { Brarovo.CashServer.Services.EntityEventType.Created, EntityEventType.Created },
            { Brarovo.CashServer.Services.EntityEventType.Updated, EntityEventType.Updated },
            { Brarovo.CashServer.Services.EntityEventType.Removed, EntityEventType.Deleted },
        };

        #endregion
    }
}
