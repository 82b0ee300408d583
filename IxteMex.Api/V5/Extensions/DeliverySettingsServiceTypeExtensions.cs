/*
 * Converts the server's delivery service type enum into the API enum of the same name through a
 * fixed lookup table.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V5.Extensions
{
	using Data = IxteMexApiV5::IxteMex.Api.V5.Data;

	internal static class DeliverySettingsServiceTypeExtensions
	{
		/// <summary>
		/// There are three entries: courier only, self-service only, and both. The table is built
		/// once, when the class is first used, and is only read after that.
		/// </summary>
		private static readonly Dictionary<DeliverySettingsServiceType, IxteMexApiV5::IxteMex.Api.V5.Data.Organization.DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = new Dictionary<DeliverySettingsServiceType, Data.Organization.DeliverySettingsServiceType>
		{
			{DeliverySettingsServiceType.COURIER_ONLY, Data.Organization.DeliverySettingsServiceType.CourierOnly},
			{DeliverySettingsServiceType.SELF_SERVICE_ONLY, Data.Organization.DeliverySettingsServiceType.SelfServiceOnly},
			{DeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, Data.Organization.DeliverySettingsServiceType.CourierAndSelfService}
		};

		/// <summary>
		/// This indexes the dictionary directly, so a server value with no entry throws
		/// KeyNotFoundException instead of returning a default.
		/// </summary>
		public static IxteMexApiV5::IxteMex.Api.V5.Data.Organization.DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this DeliverySettingsServiceType deliverySettingsServiceType) =>
			ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
	}
}
