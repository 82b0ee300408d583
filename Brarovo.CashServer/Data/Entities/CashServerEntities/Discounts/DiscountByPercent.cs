/*
 * Describes a percentage discount: a general percent plus an optional map from product category to
 * its own percent. IsCategorized is true exactly when the map is non-null, even when it is empty.
 * The map is exposed as is, so changes made through it show in this object.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	internal sealed class DiscountByPercent : IDiscountByPercent
	{
		private readonly decimal percent;
	    /// <summary>
	    /// The attribute names ProductCategory as the default key type for this dictionary field.
	    /// </summary>
	    [DefaultDictionaryEntryTypes(DefaultKeyType = typeof (ProductCategory))]
		private readonly Dictionary<IProductCategory, decimal> categoryToPercent;

		private DiscountByPercent()
		{
		}

		public DiscountByPercent(decimal percent, Dictionary<IProductCategory, decimal> categoryToPercent)
		{
			this.percent = percent;
			this.categoryToPercent = categoryToPercent;
		}

		public decimal Percent
		{
			get
			{
				return this.percent;
			}
		}

		public Dictionary<IProductCategory, decimal> CategoryToPercent
		{
			get
			{
				return this.categoryToPercent;
			}
		}

		public bool IsCategorized
		{
			get
			{
				return this.CategoryToPercent != null;
			}
		}
	}
}
