extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using FrontApiData = IxteMexApiV6::IxteMex.Api.Data.Organization;
using Brarovo.Data;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Вспомогательные методы для DeliverySettingsServiceType.
    /// </summary>
    static class DeliverySettingsServiceTypeExtensions
    {
        /// <summary>
        /// Хранит соотвествие между внутренним перечислением DeliverySettingsServiceType и аналогом в API.
        /// </summary>
        static readonly Dictionary<DeliverySettingsServiceType, FrontApiData.DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType =
            new Dictionary<DeliverySettingsServiceType, FrontApiData.DeliverySettingsServiceType>
        {
            { DeliverySettingsServiceType.COURIER_ONLY, FrontApiData.DeliverySettingsServiceType.COURIER_ONLY },
            { DeliverySettingsServiceType.SELF_SERVICE_ONLY, FrontApiData.DeliverySettingsServiceType.SELF_SERVICE_ONLY },
            { DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, FrontApiData.DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE }
        };

        /// <summary>
        /// Получить значение api по значению внутреннего типа.
        /// </summary>
        /// <param name="deliverySettingsServiceType">Тип настройки службы доставки.</param>
        /// <returns>Значение api.</returns>
        public static FrontApiData.DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this DeliverySettingsServiceType deliverySettingsServiceType)
        {
            // A member missing from the map throws KeyNotFoundException. All three internal values
            // must be listed, or the conversion throws for the one left out.
            return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
        }
    }
}
