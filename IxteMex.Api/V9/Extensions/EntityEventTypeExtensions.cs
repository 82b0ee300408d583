extern alias IxteMexApiV9;
using System.Collections.Generic;

using CashServerEntityEventType = Brarovo.CashServer.Services.EntityEventType;
using ApiEntityEventType = IxteMexApiV9::IxteMex.Api.Data.Common.EntityEventType;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации <see cref="CashServerEntityEventType"/> в соответствующие сущности API.
    /// </summary>
    internal static class EntityEventTypeExtensions
    {
        /// <summary>
        /// Only insert, update and delete events are mapped. Any other server event type throws
        /// KeyNotFoundException in ToApi.
        /// </summary>
        private static readonly IDictionary<CashServerEntityEventType, ApiEntityEventType> FrontEntityEventTypeToApiEntityEventType =
            new Dictionary<CashServerEntityEventType, ApiEntityEventType>
            {
                {CashServerEntityEventType.Created, ApiEntityEventType.INSERT},
                {CashServerEntityEventType.Updated, ApiEntityEventType.UPDATE},
                {CashServerEntityEventType.Removed, ApiEntityEventType.DELETE}
            };

        /// <summary>
        ///     Конвертировать <paramref name="entityEventType"/> в значение <see cref="ApiEntityEventType"/>.
        /// </summary>
        /// <param name="entityEventType">Конвертируемое значение.</param>
        /// <returns>Значение <see cref="ApiEntityEventType"/>, соответствующее <paramref name="entityEventType"/>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     <paramref name="entityEventType"/> не является допустимым значением <see cref="CashServerEntityEventType" />.
        /// </exception>
        public static ApiEntityEventType ToApi(this CashServerEntityEventType entityEventType)
        {
            return FrontEntityEventTypeToApiEntityEventType[entityEventType];
        }
    }
}
