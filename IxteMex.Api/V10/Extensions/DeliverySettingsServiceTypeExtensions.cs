/*
 * Maps the server's delivery service type to the API enum of the same name through a fixed lookup
 * table.
 */
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Api.Data.Organization;
using DeliverySettingsServiceType = IxteMex.Api.Data.Organization.DeliverySettingsServiceType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class DeliverySettingsServiceTypeExtensions
    {
        /// <summary>
        /// Indexes the table directly, so a server value outside its three entries throws
        /// KeyNotFoundException rather than returning a default.
        /// </summary>
        public static DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this Brarovo.Data.DeliverySettingsServiceType deliverySettingsServiceType)
            => ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];

        /// <summary>
        /// One pair per service mode: courier only, self-service only, and both; names match on
        /// each side.
        /// </summary>
        private static readonly IDictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = new Dictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType>
        {
            { Brarovo.Data.DeliverySettingsServiceType.COURIER_ONLY, DeliverySettingsServiceType.COURIER_ONLY },
            { Brarovo.Data.DeliverySettingsServiceType.SELF_SERVICE_ONLY, DeliverySettingsServiceType.SELF_SERVICE_ONLY },
            { Brarovo.Data.DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE }
        };
    }
}
