/*
 * Answers, for a product cooking scenario, whether a status matched by a status filter has active
 * settings, and maps kitchen cooking statuses to the API processing status enum.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для типа <see cref="IProductCookingScenario"/>.
  /// </summary>
  internal static class CookingScenarioExtensions {
    /// <summary>
    /// Вернуть <c>true</c>, если в текущем статусе продукта будет присыпан звонок.
    /// </summary>
    public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter, (KitchenProductStatusFilter filter, KitchenProductCookingStatus status) current) {
      // The filter is treated as bit flags: any shared bit with current.filter passes the first
      // test. For example, a filter holding flags A and B and a current flag of B overlap, so the
      // result then depends on that status's IsActive setting. Because && short-circuits,
      // GetStatusSettings is not called when no flag is shared.
      return (filter & current.filter) > 0 && scenario.GetStatusSettings(current.status).IsActive;
    }

    /// <summary>
    /// Преобразовать статус из бэка в API.
    /// </summary>
    public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status) {
      // Each handled server status maps to exactly one API status, and any value not listed throws
      // ArgumentOutOfRangeException.
      switch (status) {
        case KitchenProductCookingStatus.WAITING_COOKING:
          return KitchenOrderItemProcessingStatus.WAITING_COOKING;
        case KitchenProductCookingStatus.COOKING_STARTED:
          return KitchenOrderItemProcessingStatus.COOKING_STARTED;
        case KitchenProductCookingStatus.CookingCompleted:
          return KitchenOrderItemProcessingStatus.COOKING_COMPLETED;
        case KitchenProductCookingStatus.PACKAGING:
          return KitchenOrderItemProcessingStatus.PACKAGING;
        case KitchenProductCookingStatus.PACKAGING_COMPLETED:
          return KitchenOrderItemProcessingStatus.PACKAGING_COMPLETED;
        case KitchenProductCookingStatus.Served:
          return KitchenOrderItemProcessingStatus.SERVED;
        case KitchenProductCookingStatus.READY_TO_SERVE:
          return KitchenOrderItemProcessingStatus.READY_TO_SERVE;
        default:
          throw new ArgumentOutOfRangeException(nameof(status), status, null);
      }
    }
  }
}
