/*
 * Converts a cash-server delivery point into the API's delivery point by copying address,
 * coordinates, flat, entrance, floor and doorphone one to one, and rejects a null source with
 * ArgumentNullException.
 */
using System;
using Brarovo.CashServer.Services.Data.Deliveries;
using DeliveryPoint = IxteMex.Api.Data.Brd.DeliveryPoint;

namespace IxteMex.Api.V10.Extensions
{
    [CLSCompliant(false)]
    internal static class DeliveryPointExtensions
    {
        public static DeliveryPoint ConvertToApi(this Brarovo.CashServer.Services.Data.Deliveries.DeliveryPoint deliveryPointCashServer)
        {
            if (deliveryPointCashServer == null)
            {
                throw new ArgumentNullException("deliveryPointCashServer");
            }

            // The result is a new object whose fields are assigned as they stand, with no
            // conversion or defaulting of null values.
            var brdDeliveryPoint = new DeliveryPoint
            {
                Address = deliveryPointCashServer.Address,
                Latitude = deliveryPointCashServer.Latitude,
                Longitude = deliveryPointCashServer.Longitude,
                Flat = deliveryPointCashServer.Flat,
                Entrance = deliveryPointCashServer.Entrance,
                Floor = deliveryPointCashServer.Floor,
                Doorphone = deliveryPointCashServer.Doorphone
            };

            return brdDeliveryPoint;
        }
    }
}
