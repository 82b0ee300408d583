/*
 * Describes a fixed-sum discount: a sum plus an optional set of product categories, with
 * IsCategorized true whenever the set is non-null, even when it is empty.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class DiscountByFixedSum : IDiscountByFixedSum
	{
		private readonly decimal sum;
		private readonly HashSet<IProductCategory> productCategories;

		/// <summary>
		/// Leaves sum at zero and categories null, so IsCategorized is false.
		/// </summary>
		private DiscountByFixedSum()
		{
		}

		public DiscountByFixedSum(decimal sum, HashSet<IProductCategory> productCategories)
		{
			this.sum = sum;
			this.productCategories = productCategories;
		}

		public decimal Sum
		{
			get
			{
				return this.sum;
			}
		}

		public HashSet<IProductCategory> ProductCategories
		{
			get
			{
				return this.productCategories;
			}
		}

		public bool IsCategorized
		{
			get
			{
				return this.productCategories != null;
			}
		}
	}
}
