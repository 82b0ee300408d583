/*
 * Converts a cash-server bill task into the API BillTask. Header fields go straight to the
 * constructor. The sale list is rebuilt without comment rows, and nested sale values are converted
 * through their own ConvertToApi methods, with null-conditional calls for optional parts.
 */
extern alias IxteMexApiV7;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V7.Extensions
{
	public static class BillTaskExtensions
	{
		public static BillTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.BillTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			List<ChequeSale> sales = new List<ChequeSale>();
			// A null Sales collection yields an empty list, not null.
			if (task.Sales != null)
			{
				foreach (Brarovo.Data.ChequeSale sale in task.Sales)
				{
					// Comment rows are not sent to the API at all.
					if (!sale.IsComment)
					{
						sales.Add(new ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId)
						{
							IsTaxable = sale.IsTaxable,
							Comment = sale.Comment,
							CommodityCode = sale.CommodityCode,
							CommodityMark = sale.CommodityMark,
							Discount = sale.Discount,
							Increase = sale.Increase,
							TransferType = sale.TransferType.ConvertToApi(),
							ItemCategory = sale.ItemCategory,
							Contractor = sale.Contractor?.ConvertToApi(),
							GtinCode = sale.GtinCode,
							Ffd12 = sale.Ffd12?.ConvertToApi(),
							UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi(),
							ProductId = sale.ProductId
						});
					}
				}
			}
			// The same sales list is passed to the constructor and assigned to Sales, so the
			// property holds that instance.
			return new BillTask(task.Storno, task.IsCancellation, sales, task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterChequeString, task.TextBeforeChequeString, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				Sales = sales
			};
		}
	}
}
