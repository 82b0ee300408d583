/*
 * Incoming price list from a supplier, keyed by the supplying User and holding
 * SupplierPriceListItem rows; it adds only the supplier, whose setter rejects null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("SupplierPriceList")]
	public partial class SupplierPriceList : AbstractIncomingPriceList<User, SupplierPriceListItem> {
		/// <summary>
		/// Both public constructors assign it; the parameterless RPC constructor leaves it null
		/// until it is set.
		/// </summary>
		[NotNullField()]
		private User supplier;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public SupplierPriceList() {}
		
		public SupplierPriceList(Guid id, DateTime? dateFrom, DateTime? dateTo, User supplier) : base(id, dateFrom, dateTo) {
			this.supplier = supplier;
		}
		
		public SupplierPriceList(Guid id, User supplier) : base(id) {
			this.supplier = supplier;
		}
		
		public User Supplier {
			get { return supplier; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				supplier = value;
			}
		}
	}
}
