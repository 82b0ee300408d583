/*
 * Converts a server-side bill task into the API BillTask. Scalar fields are passed positionally to
 * its constructor, the sales list is converted through its own ConvertToApi extension, and the
 * fiscal tags are set afterwards in an object initializer.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расщирения для объектов <see cref="BillTask"/>
  /// </summary>
  public static class BillTaskExtensions {
    /// <summary>
    /// Конвертировать в API-представление
    /// </summary>
    public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.BillTask ConvertToApi(this BillTask task) {
      if (task == null)
        throw new ArgumentNullException(nameof(task));
      // Arguments bind by position to the API constructor. Where neighbouring arguments share a
      // type, such as the discount and sum values, a swapped pair would still compile, so the
      // order must follow the constructor's parameter list.
      return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.BillTask(task.Storno, task.IsCancellation, task.Sales.ConvertToApi(), task.CancellingSaleNumber, task.Discount, task.Increase,
                                                            task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum,
                                                            task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy,
                                                            task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId) {
                                                                                                                                FiscalTags = task.FiscalTags.ConvertToApi()
                                                            };
    }
  }
}
