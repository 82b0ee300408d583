/*
 * Maps the cash-server delivery service type to the API type through a static table: courier only
 * becomes courier service, self service only becomes pickup service, and courier and self service
 * becomes the combined service.
 */
extern alias IxteMexApiV7;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using System.Collections.Generic;

namespace IxteMex.Api.V7.Extensions
{
	internal static class DeliverySettingsServiceTypeExtensions
	{
		private static readonly Dictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = new Dictionary<Brarovo.Data.DeliverySettingsServiceType, DeliverySettingsServiceType>
		{
			{
				Brarovo.Data.DeliverySettingsServiceType.COURIER_ONLY,
				DeliverySettingsServiceType.COURIER_SERVICE
			},
			{
				Brarovo.Data.DeliverySettingsServiceType.SELF_SERVICE_ONLY,
				DeliverySettingsServiceType.PICKUP_SERVICE
			},
			{
				Brarovo.Data.DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE,
				DeliverySettingsServiceType.COURIER_AND_PICKUP_SERVICE
			}
		};

		public static DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this Brarovo.Data.DeliverySettingsServiceType deliverySettingsServiceType)
		{
			// The dictionary indexer throws KeyNotFoundException for any service type not among
			// the three keys.
			return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
		}
	}
}
