/*
 * Converts a cash-server bill task into the V8 API bill task in one constructor call, and a null
 * task throws ArgumentNullException.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;
using ApiBillTask = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.BillTask;

namespace IxteMex.Api.V8.Extensions
{
    public static class BillTaskExtensions
    {
        public static ApiBillTask ConvertToApi(this BillTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            // Arguments are positional, so their order must match the API constructor's parameter
            // list exactly. Swapping two fields of the same type, such as two sums, would still
            // compile but would put each value in the other's place. Sales go through their own
            // ConvertToApi.
            return new ApiBillTask(
                task.Storno,
                task.IsCancellation,
                task.Sales.ConvertToApi(),
                task.CancellingSaleNumber,
                task.Discount,
                task.Increase,
                task.ResultSum,
                task.DiscountSum,
                task.IncreaseSum,
                task.PrepaymentSum,
                task.TableNumber,
                task.OrderId,
                task.OrderNum,
                task.TableNum,
                task.PrintNds,
                task.PrintArticle,
                task.TextAfterCheque,
                task.TextBeforeCheque,
                task.Id,
                task.CashierName,
                task.CashierId,
                task.CashierTaxpayerId);
        }
    }
}
