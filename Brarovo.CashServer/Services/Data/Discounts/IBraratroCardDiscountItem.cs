/*
 * Extends ISimpleDiscountItem with four members that work on decimal discount amounts keyed by
 * item Guid.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	public interface IBraratroCardDiscountItem : ISimpleDiscountItem
	{
		/// <summary>
		/// Both parameters are Guids, new first and old second, so swapping them still compiles.
		/// </summary>
		void UpdateDiscountItemId(Guid newItemGuid, Guid oldItemGuid);
		void DecreaseDiscountItemsSum(decimal totalSum, decimal reducedSum);
		Dictionary<Guid, decimal> GetDiscountsByItems();
		void AddDiscountsByItems(Dictionary<Guid, decimal> discountsByItemsToAdd);
	}
}
