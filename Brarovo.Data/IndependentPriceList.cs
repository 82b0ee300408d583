/*
 * Incoming price list identified by an IndependentPriceListKey, whose rows are
 * IndependentPriceListItem. It adds only the key to the generic base.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("IndependentPriceList")]
	public partial class IndependentPriceList : AbstractIncomingPriceList<IndependentPriceListKey, IndependentPriceListItem> {
		/// <summary>
		/// Both public constructors set it; the Key setter throws ArgumentNullException on null and
		/// keeps the old key.
		/// </summary>
		[NotNullField()]
		private IndependentPriceListKey key;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public IndependentPriceList() {}
		
		public IndependentPriceList(Guid id, DateTime? dateFrom, DateTime? dateTo, IndependentPriceListKey key) : base(id, dateFrom, dateTo) {
			this.key = key;
		}
		
		public IndependentPriceList(Guid id, IndependentPriceListKey key) : base(id) {
			this.key = key;
		}
		
		public IndependentPriceListKey Key {
			get { return key; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				key = value;
			}
		}
	}
}
