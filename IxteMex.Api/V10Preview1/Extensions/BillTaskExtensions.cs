/*
 * Maps a cash-server bill task onto the API BillTask. The constructor gets the receipt fields and
 * the converted sales, and the fiscal tags are converted and assigned after construction.
 */
extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	public static class BillTaskExtensions
	{
		/// <summary>
		/// Конвертировать в АПИ
		/// </summary>
		public static BillTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.BillTask task)
		{
			// A null task is rejected before any of its fields are read.
			if (task == null) throw new ArgumentNullException(nameof(task));

			var res = new BillTask(
				task.Storno, task.IsCancellation, task.Sales.ConvertToApi(), task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum,
				task.DiscountSum, task.IncreaseSum, task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds,
				task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
			// FiscalTags is set after construction rather than in the constructor call above.
			res.FiscalTags = task.FiscalTags.ConvertToApi();
			return res;
		}
	}
}
