/*
 * Maps each product cooking status to the matching settings block of a cooking scenario and reads
 * individual flags, names and timers from it. Moving to the next status skips any status whose
 * settings are inactive, and the range enumeration repeats that step until it reaches the target
 * status.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services.Extensions
{
  public static class KitchenProductCookingScenarioExtensions
  {
    /// <summary>
    /// Each handled status maps to exactly one settings property, and any other enum value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static IProductCookingStatusSettings GetStatusSettings(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      switch (status)
      {
        case KitchenProductCookingStatus.Queued:
          return scenario.QueuedSettings;
        case KitchenProductCookingStatus.ReadyForCooking:
          return scenario.ReadyForCookingSettings;
        case KitchenProductCookingStatus.Cooking1:
          return scenario.Cooking1Settings;
        case KitchenProductCookingStatus.Cooking2:
          return scenario.Cooking2Settings;
        case KitchenProductCookingStatus.Cooking3:
          return scenario.Cooking3Settings;
        case KitchenProductCookingStatus.Cooking4:
          return scenario.Cooking4Settings;
        case KitchenProductCookingStatus.CookingCompleted:
          return scenario.CompletedSettings;
        case KitchenProductCookingStatus.Served:
          return scenario.ServedSettings;
        default:
          throw new ArgumentOutOfRangeException("status");
      }
    }

    public static bool NeedPrintServiceCheque(this IProductCookingScenario scenario)
    {
      // The service-cheque flag is read from the Queued settings only, whatever status the item is
      // in.
      return scenario.GetStatusSettings(KitchenProductCookingStatus.Queued).NeedPrintServiceCheque;
    }

    public static bool NeedPrintCookingCompleteCheque(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      // Reads the same NeedPrintServiceCheque flag as above, but from the settings of the given
      // status.
      return scenario.GetStatusSettings(status).NeedPrintServiceCheque;
    }

    public static bool NeedPrintCookingCompleteSticker(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      return scenario.GetStatusSettings(status).NeedPrintDeliverySticker;
    }

    public static string GetStatusName(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      return scenario.GetStatusSettings(status).Name;
    }

    public static TimeSpan? GetAutoCompleteInterval(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      return scenario.GetStatusSettings(status).AutoCompleteInterval;
    }

    public static KitchenProductCookingStatus GetNextActiveStatus(this IProductCookingScenario scenario, KitchenProductCookingStatus status)
    {
      // The loop advances at least once, so the input status itself is never returned. It ends
      // only when NextStatus reaches a status whose settings are active.
      do
        status = status.NextStatus();
      while (!scenario.GetStatusSettings(status).IsActive);
      return status;
    }

    public static IEnumerable<KitchenProductCookingStatus> GetActiveStatusesBetween(this IProductCookingScenario scenario, KitchenProductCookingStatus oldStatus, KitchenProductCookingStatus newStatus)
    {
      var nextStatus = oldStatus;
      // At least one status is always yielded, even when newStatus is not after oldStatus. The
      // loop stops once a yielded status reaches or passes newStatus, so if newStatus is inactive,
      // the first active status after it is yielded instead.
      do
        yield return nextStatus = scenario.GetNextActiveStatus(nextStatus);
      while (nextStatus < newStatus);
    }
  }
}
