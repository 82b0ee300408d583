/*
 * Converts a cash-server bill task into the API bill task by passing its fields to the
 * constructor. Sales and fiscal tags go through their own ConvertToApi extensions, and the texts
 * before and after the cheque are cast to API documents.
 */
using System;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.V10.Extensions
{
	public static class BillTaskExtensions
	{
		public static BillTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.BillTask task)
		{
			// A null task throws instead of yielding null.
			if (task == null)
				throw new ArgumentNullException(nameof(task));

			var result = new BillTask(task.Storno,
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
				(Document)task.TextAfterCheque,
				(Document)task.TextBeforeCheque,
				task.IsBuy,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId)
			{
				FiscalTags = task.FiscalTags.ConvertToApi()
			};

			return result;
		}
	}
}
