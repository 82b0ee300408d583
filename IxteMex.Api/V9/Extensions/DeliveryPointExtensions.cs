/*
 * Copies a server delivery point into a new API DeliveryPoint, field by field, covering address,
 * coordinates, flat, entrance, floor and doorphone.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using CashServerType = Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Преобразования <see cref="DeliveryPoint" />
  /// </summary>
  internal static class DeliveryPointExtensions {
    /// <summary>
    /// Преобразовать в API-объект
    /// </summary>
    public static DeliveryPoint ConvertToApi(this CashServerType.DeliveryPoint deliveryPointCashServer) {
      if (deliveryPointCashServer == null)
        throw new ArgumentNullException(nameof(deliveryPointCashServer));

      // Properties not assigned below keep their default values. A field added to both types must
      // also be copied here, or it will be lost in the conversion.
      DeliveryPoint deliveryPoint = new DeliveryPoint();

      deliveryPoint.Address = deliveryPointCashServer.Address;
      deliveryPoint.Latitude = deliveryPointCashServer.Latitude;
      deliveryPoint.Longitude = deliveryPointCashServer.Longitude;
      deliveryPoint.Flat = deliveryPointCashServer.Flat;
      deliveryPoint.Entrance = deliveryPointCashServer.Entrance;
      deliveryPoint.Floor = deliveryPointCashServer.Floor;
      deliveryPoint.Doorphone = deliveryPointCashServer.Doorphone;

      return deliveryPoint;
    }
  }
}
