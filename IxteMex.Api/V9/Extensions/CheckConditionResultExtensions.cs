/*
 * Builds a server-side delivery condition result from the API one. It carries over the allow flag,
 * messages, duration, coordinates, cost, delivery product id and zone, and leaves five constructor
 * arguments as null.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;

namespace IxteMex.Api.V9.Extensions {
  public static class CheckConditionResultExtensions
  {
    /// <summary>
    /// Преобразование CheckConditionResult в формат CashServer
    /// </summary>
    public static CheckConditionResult ConvertFromApi(this IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult checkConditionResult)
    {
      if (checkConditionResult == null)
      {
        throw new ArgumentNullException(nameof(checkConditionResult));
      }
      // The null-conditional call turns missing coordinates into a null location, so the private
      // converter below is never reached with null. The five null arguments are positions this API
      // result has no data for.
      return new CheckConditionResult(
          checkConditionResult.Allow,
          checkConditionResult.Error,
          checkConditionResult.Attention,
          checkConditionResult.DeliveryDurationInMinutes,
          checkConditionResult.Coordinates?.ConvertFromApi(),
          null,
	        null,
	        null,
	        null,
          null,
          checkConditionResult.DeliveryCost,
          checkConditionResult.DeliveryServiceProductId,
          checkConditionResult.Zone
      );
    }

    /// <summary>
    /// Builds an order location from latitude and longitude. It rejects null itself, although its
    /// only caller already filters null out.
    /// </summary>
    private static OrderLocation ConvertFromApi(this IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.Coordinates coordinates)
    {
      if (coordinates == null)
      {
        throw new NullReferenceException(nameof(coordinates));
      }
      return new OrderLocation(
          coordinates.Latitude,
          coordinates.Longitude
          );
    }
  }
}
