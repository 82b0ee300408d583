/*
 * Describes a flexible-sum discount kind: an IsDiscount flag plus an optional set of product
 * categories. Both are fixed at construction, and the set is exposed as is.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public sealed class DiscountByFlexibleSum : IDiscountByFlexibleSum
	{
		private readonly bool isDiscount;
		private readonly HashSet<IProductCategory> productCategories;

		private DiscountByFlexibleSum()
		{
		}

		public DiscountByFlexibleSum(bool isDiscount, HashSet<IProductCategory> productCategories)
		{
			this.isDiscount = isDiscount;
			this.productCategories = productCategories;
		}

		public bool IsDiscount
		{
			get
			{
				return this.isDiscount;
			}
		}
		
		public HashSet<IProductCategory> ProductCategories
		{
			get
			{
				return this.productCategories;
			}
		}

		/// <summary>
		/// An empty set still counts as categorized; only a null set makes this false.
		/// </summary>
		public bool IsCategorized
		{
			get
			{
				return this.productCategories != null;
			}
		}
	}
}
