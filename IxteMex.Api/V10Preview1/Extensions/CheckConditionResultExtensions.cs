/*
 * Builds the server-side result of checking whether an address can be delivered to from the API
 * result. The optional coordinates become an order location along the way.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Data;
using FrontApi = IxteMexApiV10Preview1::IxteMex.Api.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	public static class CheckConditionResultExtensions
	{
		/// <summary>
		/// Конвертировать из результата в сервер.
		/// </summary>
		/// <param name="checkConditionResult">Результат проверки возможности доставки по адресу</param>
		public static CheckConditionResult ConvertFromApi(this FrontApi.Brd.WebDeliveryRestrictions.CheckConditionResult checkConditionResult)
		{
			if (checkConditionResult == null)
				throw new ArgumentNullException(nameof(checkConditionResult));
			// The five nulls fill constructor slots that the API result supplies no data for.
			// Coordinates stay null when the API sent none, because the null-conditional call
			// skips the conversion.
			return new CheckConditionResult(checkConditionResult.Allow, checkConditionResult.Error, checkConditionResult.Attention, checkConditionResult.DeliveryDurationInMinutes,
				checkConditionResult.Coordinates?.ConvertFromApi(), null, null, null, null, null,
				checkConditionResult.DeliveryCost, checkConditionResult.DeliveryServiceProductId, checkConditionResult.Zone);
		}

		/// <summary>
		/// Конвертировать из координат в сервер.
		/// </summary>
		/// <param name="coordinates">Координаты</param>
		private static Brarovo.Common.Services.DeliveryServices.Restrictions.OrderLocation ConvertFromApi(this FrontApi.Brd.WebDeliveryRestrictions.Coordinates coordinates)
		{
			// The only caller here reaches this helper through ?., so coordinates arrive non-null.
			if (coordinates == null)
				throw new NullReferenceException(nameof(coordinates));
			return new Brarovo.Common.Services.DeliveryServices.Restrictions.OrderLocation(coordinates.Latitude, coordinates.Longitude);
		}
	}
}
