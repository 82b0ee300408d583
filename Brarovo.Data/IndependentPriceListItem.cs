/*
 * Price-list row with no fields of its own; it passes the id, native product and container id to
 * the shared row base.
 */
using System;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("IndependentPriceListItem")]
	public partial class IndependentPriceListItem : AbstractIncomingPriceListItem {
		protected IndependentPriceListItem() {}
		
		public IndependentPriceListItem(Guid id, Product nativeProduct, Guid containerId) : base(id, nativeProduct, containerId) {}
	}
}
