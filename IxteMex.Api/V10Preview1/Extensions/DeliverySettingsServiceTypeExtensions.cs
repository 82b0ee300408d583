extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using BrarovoDeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расшинения для <see cref="BrarovoDeliverySettingsServiceType"/>
	/// </summary>
	internal static class DeliverySettingsServiceTypeExtensions
	{

		/// <summary>
		/// Соответствия серверных и API типов типов услуг доставки
		/// </summary>
		private static readonly Dictionary<BrarovoDeliverySettingsServiceType, DeliverySettingsServiceType> ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType;


		/// <summary>
		/// Конвертирует <see cref="BrarovoDeliverySettingsServiceType"/> в <see cref="DeliverySettingsServiceType"/>
		/// </summary>
		/// <param name="deliverySettingsServiceType">Исходный <see cref="BrarovoDeliverySettingsServiceType"/></param>
		public static DeliverySettingsServiceType ToApiDeliverySettingsServiceType(this BrarovoDeliverySettingsServiceType deliverySettingsServiceType)
		{
			// The indexer throws KeyNotFoundException for any server value that has no entry in
			// the table built by the static constructor.
			return ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType[deliverySettingsServiceType];
		}

		/// <summary>
		/// Статический конструктор <see cref="DeliverySettingsServiceTypeExtensions"/>
		/// </summary>
		static DeliverySettingsServiceTypeExtensions()
		{
			// Three entries cover the known service types; adding a server value without adding it
			// here makes the conversion throw at call time.
			ServerDeliverySettingsServiceTypeToApiDeliverySettingsServiceType = new Dictionary<BrarovoDeliverySettingsServiceType, DeliverySettingsServiceType> {
			{ BrarovoDeliverySettingsServiceType.COURIER_ONLY, DeliverySettingsServiceType.CourierOnly },
			{ BrarovoDeliverySettingsServiceType.SELF_SERVICE_ONLY, DeliverySettingsServiceType.SelfServiceOnly },
			{ BrarovoDeliverySettingsServiceType.COURIER_AND_SELF_SERVICE, DeliverySettingsServiceType.CourierAndSelfService },
			};
		}
	}
}
