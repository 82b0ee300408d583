using System;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using OrderLocation = Brarovo.Common.Services.DeliveryServices.Restrictions.OrderLocation;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для преобразования результата проверки условий доставки
	/// </summary>
	public static class CheckConditionResultExtensions
	{
		/// <summary>
		/// Конвертирует в Back
		/// </summary>
		public static Brarovo.Data.CheckConditionResult ConvertFromApi(this Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult checkConditionResult)
		{
			if (checkConditionResult == null)
				throw new ArgumentNullException("checkConditionResult");

			// Only the fields the plugin supplies are carried over; the allowed restriction item,
			// terminal, request hash, default duration and address id are always null in the result.
			return new Brarovo.Data.CheckConditionResult(
				allow: checkConditionResult.Allow,
				error: checkConditionResult.Error,
				attention: checkConditionResult.Attention,

				deliveryDurationInMinutes: checkConditionResult.DeliveryDurationInMinutes != null
					? checkConditionResult.DeliveryDurationInMinutes.Value
                    : null,

				location: checkConditionResult.Coordinates?.ConvertFromApi(),
				allowedItem: null,
				deliveryTerminalId: null,
				deliveryRestrictionsRequestHash: null,
				defaultTerminalDeliveryDurationInMinutes: null,
				addressExternalId: null,

				deliveryCost: checkConditionResult.DeliveryCost,
				deliveryServiceProductId:checkConditionResult.DeliveryServiceProductId,
				zone: checkConditionResult.Zone);
		}
		private static OrderLocation ConvertFromApi(this Coordinates coordinates)
		{
			if (coordinates == null)
				throw new NullReferenceException("coordinates");

			return new OrderLocation(coordinates.Latitude, coordinates.Longitude);
		}
	}
}
