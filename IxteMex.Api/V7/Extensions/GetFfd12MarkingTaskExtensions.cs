/*
 * Converts a server marking-check task and its cheque sale line into the API task type. The task's
 * id and cashier fields go to the task constructor. The sale's core amounts go to the ChequeSale
 * constructor, and the remaining sale fields are set through initializers. Nested transfer type,
 * contractor and Ffd12 data use their own ConvertToApi extensions.
 */
extern alias IxteMexApiV7;
using System;

using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;

using CashServerCheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask;
using BrarovoChequeSale = Brarovo.Data.ChequeSale;

namespace IxteMex.Api.V7.Extensions
{
	/// <summary>
	/// Расширения для типа <see cref="CashServerCheckFfd12MarkingTask"/>.
	/// </summary>
	public static class GetFfd12MarkingTaskExtensions
	{
		/// <summary>
		/// Конвертирует поля <see cref="CashServerCheckFfd12MarkingTask"/> в тип <see cref="CheckFfd12MarkingTask"/>.
		/// </summary>
		/// <param name="task">Задача маркирования в Front.</param>
		public static CheckFfd12MarkingTask ConvertToApi(this CashServerCheckFfd12MarkingTask task)
		{
			if (task == null)
				throw new ArgumentNullException(nameof(task));

			var brarovoSale = task.ChequeSale;

			// The sale constructor takes eleven positional values in a fixed order: name, code,
			// price, amount, guest name, section, Nds, discount sum, increase sum, sum and tax id.
			// Contractor and Ffd12 are converted only when present and are null otherwise, while
			// TransferType is always converted.
			return new CheckFfd12MarkingTask(task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId)
			{
				ChequeSale = new ChequeSale(brarovoSale.Name,
					brarovoSale.Code,
					brarovoSale.Price,
					brarovoSale.Amount,
					brarovoSale.GuestName,
					brarovoSale.Section,
					brarovoSale.Nds,
					brarovoSale.DiscountSum,
					brarovoSale.IncreaseSum,
					brarovoSale.Sum,
					brarovoSale.TaxId)
				{
					IsTaxable = brarovoSale.IsTaxable,
					Comment = brarovoSale.Comment,
					CommodityCode = brarovoSale.CommodityCode,
					CommodityMark = brarovoSale.CommodityMark,
					Discount = brarovoSale.Discount,
					Increase = brarovoSale.Increase,
					TransferType = brarovoSale.TransferType.ConvertToApi(),
					ItemCategory = brarovoSale.ItemCategory,
					Contractor = brarovoSale.Contractor?.ConvertToApi(),
					GtinCode = brarovoSale.GtinCode,
					ProductId = brarovoSale.ProductId,
					Ffd12 = brarovoSale.Ffd12?.ConvertToApi()
				}
			};
		}
	}
}
