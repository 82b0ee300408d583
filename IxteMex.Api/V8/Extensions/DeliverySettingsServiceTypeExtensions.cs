/*
 * Maps the server's delivery service type (courier only, self-service only, or both) to the V8 API
 * type through a fixed lookup table.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using ApiDeliveryServiceType = IxteMexApiV8::IxteMex.Api.Data.Organization.DeliverySettingsServiceType;
using ServerDeliveryServiceType = Brarovo.Data.DeliverySettingsServiceType;

namespace IxteMex.Api.V8.Extensions
{
    internal static class DeliverySettingsServiceTypeExtensions
    {
        /// <summary>
        /// Built once for the type. A server value with no entry makes the lookup below throw
        /// KeyNotFoundException, so every new service type needs a row here.
        /// </summary>
        private readonly static IDictionary<ServerDeliveryServiceType, ApiDeliveryServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = 
            new Dictionary<ServerDeliveryServiceType, ApiDeliveryServiceType>
            {
                {ServerDeliveryServiceType.COURIER_ONLY, ApiDeliveryServiceType.COURIER_ONLY},
                {ServerDeliveryServiceType.SELF_SERVICE_ONLY, ApiDeliveryServiceType.SELF_SERVICE_ONLY},
                {ServerDeliveryServiceType.COURIER_AND_SELF_SERVICE, ApiDeliveryServiceType.COURIER_AND_SELF_SERVICE}
            };

        public static ApiDeliveryServiceType ToApiDeliverySettingsServiceType(this ServerDeliveryServiceType deliverySettingsServiceType)
        {
            return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
        }
    }
}
