/*
 * Copies a cash-server delivery point into the V10 API delivery point DTO field by field. A null
 * source is rejected with ArgumentNullException before any field is read.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.Deliveries;
using DeliveryPointDto = IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryPoint;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class DeliveryPointExtensions
	{
		/// <exception cref="ArgumentNullException"><paramref name="deliveryPointCashServer"/> is <see langword="null" />.</exception>
		public static DeliveryPointDto ConvertToApi(this DeliveryPoint deliveryPointCashServer)
		{
			if (deliveryPointCashServer == null)
				throw new ArgumentNullException(nameof(deliveryPointCashServer));

			// Each of the seven fields is assigned directly with no conversion, so whatever the
			// source holds, including nulls, passes through unchanged.
			return new DeliveryPointDto
			{
				Address = deliveryPointCashServer.Address,
				Latitude = deliveryPointCashServer.Latitude,
				Longitude = deliveryPointCashServer.Longitude,
				Flat = deliveryPointCashServer.Flat,
				Entrance = deliveryPointCashServer.Entrance,
				Floor = deliveryPointCashServer.Floor,
				Doorphone = deliveryPointCashServer.Doorphone
			};
		}
	}
}
