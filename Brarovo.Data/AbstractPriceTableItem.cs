/*
 * Base for dated, keyed price-table records that tie a store-and-product pair to a ProductValue;
 * subclasses choose a constructor with or without a date range.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AbstractPriceTableItem")]
	public abstract partial class AbstractPriceTableItem : AbstractKeyedTimeTableItem {
		[NotNullField()]
		private StoreProductPair storeProduct;
		private ProductValue value;
		
		protected AbstractPriceTableItem() {}
		
		protected AbstractPriceTableItem(Guid id, DateTime? dateFrom, DateTime? dateTo, StoreProductPair storeProduct, ProductValue value) : base(id, dateFrom, dateTo) {
			this.storeProduct = storeProduct;
			this.value = value;
		}
		
		/// <summary>
		/// Leaves value null; callers set it later through the Value property.
		/// </summary>
		protected AbstractPriceTableItem(Guid id, StoreProductPair storeProduct) : base(id) {
			this.storeProduct = storeProduct;
		}
		
		public StoreProductPair StoreProduct {
			get { return storeProduct; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				storeProduct = value;
			}
		}
		
		public ProductValue Value {
			get { return value; }
			// this.value is needed because the setter's implicit parameter is also named value and
			// hides the field.
			set { this.value = value; }
		}
	}
}
