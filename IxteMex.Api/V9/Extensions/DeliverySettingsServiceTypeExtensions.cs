extern alias IxteMexApiV9;
using System.Collections.Generic;

using FrontServerDeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;
using ApiDeliverySettingsServiceType = IxteMexApiV9::IxteMex.Api.Data.Organization.DeliverySettingsServiceType;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации <see cref="FrontServerDeliverySettingsServiceType"/> в соответствующие сущности API.
    /// </summary>
    internal static class DeliverySettingsServiceTypeExtensions
    {
        /// <summary>
        /// Keys must cover every server service type. A value that is missing here makes the lookup
        /// below throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<FrontServerDeliverySettingsServiceType, ApiDeliverySettingsServiceType>
            ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType =
                new Dictionary<FrontServerDeliverySettingsServiceType, ApiDeliverySettingsServiceType>
                {
                    {FrontServerDeliverySettingsServiceType.COURIER_ONLY, ApiDeliverySettingsServiceType.COURIER_ONLY},
                    {FrontServerDeliverySettingsServiceType.SELF_SERVICE_ONLY, ApiDeliverySettingsServiceType.SELF_SERVICE_ONLY},
                    {FrontServerDeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, ApiDeliverySettingsServiceType.COURIER_AND_SELF_SERVICE},
                };

        /// <summary>
        ///     Конвертировать <paramref name="deliverySettingsServiceType"/> в значение <see cref="ApiDeliverySettingsServiceType"/>.
        /// </summary>
        /// <param name="deliverySettingsServiceType">Конвертируемое значение.</param>
        /// <returns>Значение <see cref="ApiDeliverySettingsServiceType"/>, соответствующее <paramref name="deliverySettingsServiceType"/>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     <paramref name="deliverySettingsServiceType"/> не является допустимым значением <see cref="FrontServerDeliverySettingsServiceType" />.
        /// </exception>
        public static ApiDeliverySettingsServiceType ToApiDeliverySettingsServiceType(
            this FrontServerDeliverySettingsServiceType deliverySettingsServiceType)
        {
            // The indexer is used on purpose, so an unmapped value fails loudly instead of
            // yielding a default API value.
            return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
        }
    }
}
