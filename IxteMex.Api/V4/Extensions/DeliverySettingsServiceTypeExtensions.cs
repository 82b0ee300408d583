extern alias IxteMexApiV4;
using System.Collections.Generic;
using DeliverySettingsServiceType = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.DeliverySettingsServiceType;

namespace IxteMex.Api.V4.Extensions
{
    internal static class DeliverySettingsServiceTypeExtensions
    {
        public static DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this Brarovo.Data.DeliverySettingsServiceType deliverySettingsServiceType)
            => ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];

        private static readonly IDictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = new Dictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType>
        {
            { Brarovo.Data.DeliverySettingsServiceType.COURIER_ONLY, DeliverySettingsServiceType.COURIER_ONLY },
            { Brarovo.Data.DeliverySettingsServiceType.SELF_SERVICE_ONLY, DeliverySettingsServiceType.SELF_SERVICE_ONLY },
            { Brarovo.Data.DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE }
        };
    }
}
