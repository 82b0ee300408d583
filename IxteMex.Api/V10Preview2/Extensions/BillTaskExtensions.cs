/*
 * Builds the API bill task from the service bill task. Its fields are copied by position into the
 * constructor, and sales and fiscal tags are converted through the shared agent task conversions.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  public static class BillTaskExtensions
  {
    public static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.BillTask ConvertToApi(this BillTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.BillTask(task.Storno, task.IsCancellation, AgentTasksExtensions.ConvertToApi(task.Sales), task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
        // Fiscal tags are not a constructor argument, so they are set in the initializer after
        // construction.
        FiscalTags = AgentTasksExtensions.ConvertToApi(task.FiscalTags)
      };
    }
  }
}
