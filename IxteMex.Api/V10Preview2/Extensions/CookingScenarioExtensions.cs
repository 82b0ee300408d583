/*
 * Supports kitchen handling in two ways. It decides whether a cooking status is active under a
 * status filter and a cooking scenario, and it translates service cooking statuses into the API
 * processing statuses.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using KitchenOrderItemProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class CookingScenarioExtensions
  {
    public static bool IsStatusActive(
      this IProductCookingScenario scenario,
      KitchenProductStatusFilter filter,
      (KitchenProductStatusFilter, KitchenProductCookingStatus) current)
    {
      // The filter is a bit set, and the status counts only if both checks pass. Its flag must
      // share a bit with the filter; for example, filter 6 and flag 4 give 4, which is above zero.
      // The scenario's settings for that status must also be active.
      return ((int) filter & (int) current.Item1) > 0 && KitchenProductCookingScenarioExtensions.GetStatusSettings(scenario, current.Item2).IsActive;
    }

    public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
    {
      switch (status)
      {
        case KitchenProductCookingStatus.WAITING_COOKING:
          return KitchenOrderItemProcessingStatus.Waiting;
        case KitchenProductCookingStatus.Cooking:
          return KitchenOrderItemProcessingStatus.Cooking;
        case KitchenProductCookingStatus.COOKED:
          return KitchenOrderItemProcessingStatus.Cooked;
        case KitchenProductCookingStatus.PreServed:
          return KitchenOrderItemProcessingStatus.PreServed;
        case KitchenProductCookingStatus.READY_TO_SERVE:
          // READY_TO_SERVE is reported as Served; a status with no case throws
          // ArgumentOutOfRangeException.
          return KitchenOrderItemProcessingStatus.Served;
        case KitchenProductCookingStatus.Delivered:
          return KitchenOrderItemProcessingStatus.Delivered;
        case KitchenProductCookingStatus.Closed:
          return KitchenOrderItemProcessingStatus.Closed;
        default:
          throw new ArgumentOutOfRangeException(nameof (status), status, null);
      }
    }
  }
}
