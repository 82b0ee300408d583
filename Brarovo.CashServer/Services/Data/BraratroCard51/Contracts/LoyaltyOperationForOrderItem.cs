/*
 * Records the discount sum and amount of a loyalty operation for one order item, stored as given
 * without checks.
 */
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    public sealed class LoyaltyOperationForOrderItem
	{
		public LoyaltyOperationForOrderItem(Guid orderItemId, decimal discountSum, decimal amount)
		{
			OrderItemId = orderItemId;
			DiscountSum = discountSum;
			Amount = amount;
		}

		public Guid OrderItemId { get; }
		public decimal DiscountSum { get; }
		public decimal Amount { get; }
	}
}
