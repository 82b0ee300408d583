/*
 * Maps the server's delivery service type enum to the V10 API enum through a fixed three-entry
 * dictionary that is built once, when the class is first used.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.Data;
using DeliverySettingsServiceTypeDto = IxteMexApiV10::IxteMex.Api.Data.Organization.DeliverySettingsServiceType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class DeliverySettingsServiceTypeExtensions
	{
		/// <summary>
		/// COURIER_ONLY, SELF_SERVICE_ONLY and COURIER_AND_SELF_SERVICE each map to the DTO value
		/// of the same name. A server value missing from this table has no API counterpart.
		/// </summary>
		private static readonly IDictionary<DeliverySettingsServiceType, DeliverySettingsServiceTypeDto> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType =
			new Dictionary<DeliverySettingsServiceType, DeliverySettingsServiceTypeDto>
			{
				{DeliverySettingsServiceType.COURIER_ONLY, DeliverySettingsServiceTypeDto.COURIER_ONLY},
				{DeliverySettingsServiceType.SELF_SERVICE_ONLY, DeliverySettingsServiceTypeDto.SELF_SERVICE_ONLY},
				{DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, DeliverySettingsServiceTypeDto.COURIER_AND_SELF_SERVICE}
			};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="DeliverySettingsServiceType"/> enum.</exception>
		public static DeliverySettingsServiceTypeDto ToApiDeliverySettingsServiceType(this DeliverySettingsServiceType deliverySettingsServiceType)
		{
			// The indexer throws KeyNotFoundException for any value not in the table, for example
			// an undefined number cast to the enum.
			return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
		}
	}
}
