/*
 * Supplier price-list row that pairs the supplier's own product with the native product and
 * container id held by the row base.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("SupplierPriceListItem")]
	public partial class SupplierPriceListItem : AbstractIncomingPriceListItem {
		/// <summary>
		/// The setter refuses null; the protected constructor leaves it null.
		/// </summary>
		[NotNullField()]
		private Product supplierProduct;
		
		protected SupplierPriceListItem() {}
		
		public SupplierPriceListItem(Guid id, Product nativeProduct, Guid containerId, Product supplierProduct) : base(id, nativeProduct, containerId) {
			this.supplierProduct = supplierProduct;
		}
		
		public Product SupplierProduct {
			get { return supplierProduct; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				supplierProduct = value;
			}
		}
	}
}
