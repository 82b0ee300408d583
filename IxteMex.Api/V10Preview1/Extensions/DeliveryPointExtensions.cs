/*
 * Copies a cash-server delivery point into a new API delivery point, property by property:
 * address, latitude and longitude, then the flat, entrance, floor and doorphone details.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data.Deliveries;
using FrontApi = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	static class DeliveryPointExtensions
	{
		/// <summary>
		/// Конвертировать в Api точку доставки
		/// </summary>
		/// <param name="deliveryPointCashServer">Точка доставки CashServer</param>
		public static FrontApi.DeliveryPoint ConvertToApi(this DeliveryPoint deliveryPointCashServer)
		{
			// A null point throws instead of mapping to null.
			if (deliveryPointCashServer == null)
				throw new ArgumentNullException(nameof(deliveryPointCashServer));
			// The API object is filled through setters after the parameterless constructor, so any
			// property not assigned below keeps its default.
			var result = new FrontApi.DeliveryPoint();
			result.Address = deliveryPointCashServer.Address;
			result.Latitude = deliveryPointCashServer.Latitude;
			result.Longitude = deliveryPointCashServer.Longitude;
			result.Flat = deliveryPointCashServer.Flat;
			result.Entrance = deliveryPointCashServer.Entrance;
			result.Floor = deliveryPointCashServer.Floor;
			result.Doorphone = deliveryPointCashServer.Doorphone;
			return result;
		}
	}
}
