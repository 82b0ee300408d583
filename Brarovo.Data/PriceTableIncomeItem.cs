/*
 * Represents one entry, with an id and optionally a date range, that pairs a required
 * store-product key with a product value that may be left unset.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("PriceTableIncomeItem")]
	public class PriceTableIncomeItem : AbstractKeyedTimeTableItem
	{
		// ReSharper disable PrivateFieldCanBeConvertedToLocalVariable
		[NotNullField]
		private StoreProductPair storeProduct;
		private ProductValue value;

		/// <summary>
		/// Default storeless constructor
		/// </summary>
		protected PriceTableIncomeItem()
		{
		}

		public PriceTableIncomeItem(Guid id, DateTime? dateFrom, DateTime? dateTo, StoreProductPair storeProduct, ProductValue value) : base(id, dateFrom, dateTo)
		{
			this.storeProduct = storeProduct;
			this.value = value;
		}

		/// <summary>
		/// Leaves the value unset and passes only the id to the base.
		/// </summary>
		public PriceTableIncomeItem(Guid id, StoreProductPair storeProduct) : base(id)
		{
			this.storeProduct = storeProduct;
		}

		public StoreProductPair StoreProduct
		{
			get { return storeProduct; }
			set
			{
				// The constructors assign the field directly, so only this setter applies the
				// not-null rule.
				if(value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}

				storeProduct = value;
			}
		}

		public ProductValue Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}
