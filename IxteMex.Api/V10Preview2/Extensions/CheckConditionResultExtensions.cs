/*
 * Turns an API delivery restriction check result into the service CheckConditionResult. The
 * verdict, messages, duration, zone, cost and product id are copied, and optional coordinates are
 * converted into an order location.
 */
extern alias IxteMexApiV10;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using System;
using CheckConditionResult = IxteMexApiV10::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult;
using OrderLocation = Brarovo.Common.Services.DeliveryServices.Restrictions.OrderLocation;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  public static class CheckConditionResultExtensions
  {
    public static Brarovo.Data.CheckConditionResult ConvertFromApi(this CheckConditionResult checkConditionResult)
    {
      if (checkConditionResult == null)
        throw new ArgumentNullException(nameof(checkConditionResult));
      bool isAllow = checkConditionResult.Allow;
      var error = checkConditionResult.Error;
      var attention = checkConditionResult.Attention;
      var deliveryDurationInMinutes = checkConditionResult.DeliveryDurationInMinutes;
      var zone = checkConditionResult.Zone;
      var coordinates = checkConditionResult.Coordinates;
      // Coordinates are optional: when they are absent the location stays null, so the private
      // overload below is only reached with a non-null value.
      var orderLocation = coordinates != null ? ConvertFromApi(coordinates) : null;
      var deliveryCost = checkConditionResult.DeliveryCost;
      var productId = checkConditionResult.DeliveryServiceProductId;
      // The five nulls fill constructor slots for which the API result carries no value; the
      // remaining arguments must follow the constructor's parameter order.
      return new Brarovo.Data.CheckConditionResult(isAllow, error, attention, deliveryDurationInMinutes, orderLocation, null, null, null, null, null, deliveryCost, productId, zone);
    }

    private static OrderLocation ConvertFromApi(this IxteMexApiV10::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.Coordinates coordinates)
    {
      // The caller in this class already guards against null, so this throw is reached only by a
      // direct call with null.
      if (coordinates == null)
        throw new NullReferenceException(nameof (coordinates));
      return new OrderLocation(coordinates.Latitude, coordinates.Longitude);
    }
  }
}
