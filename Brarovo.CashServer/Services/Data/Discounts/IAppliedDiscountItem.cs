using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data.Discounts;
using IDiscountItemEx = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary>
	/// Discount applied to an order, with its sums split by order entry.
	/// </summary>
	public interface IAppliedDiscountItem
	{
		IDiscountItemEx Discount { get; }
		/// <summary>
		/// Only entries whose discount is not zero are returned.
		/// </summary>
		IReadOnlyDictionary<Guid, decimal> GetNonZeroDiscountSumsByOrderEntry();
		decimal GetDiscountSum();
		bool HasNonZeroDiscountSum();
		/// <summary>
		/// Получение суммы скидки для одного блюда
		/// </summary>
		/// <param name="orderEntry">Трактуется как неизменное.</param>
		/// <returns>Сумма скидки на блюдо, не превышающая его стоимость.</returns>
		decimal GetDiscountSumFor(IDishOrderEntry orderEntry);
		/// <summary>
		/// Получение суммы скидки для одного блюда
		/// </summary>
		/// <param name="orderEntryId">Идентификатор блюда.</param>
		/// <returns>Сумма скидки на блюдо, не превышающая его стоимость.</returns>
		decimal GetDiscountSumFor(Guid orderEntryId);

		/// <summary>
		/// orderSum is the order total that the correction is computed against.
		/// </summary>
		Brarovo.Data.OrderSumCorrection ConvertToServerType(decimal orderSum);
		/// <summary>
		/// Returns a copy that keeps fixed discounts only on the given entries.
		/// </summary>
		IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries);
	}

	/// <summary>
	/// Applied discount that is booked to a service product.
	/// </summary>
	public interface IAppliedSimpleDiscountItem : IAppliedDiscountItem
	{
		IProduct Service { get; }
	}
}
