/*
 * Key holding only a nullable Guid named empty, which may be null; IndependentPriceList stores and
 * exposes it.
 */
using System;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("IndependentPriceListKey")]
	public partial class IndependentPriceListKey {
		private Guid? empty;
		
		protected IndependentPriceListKey() {}
		
		public IndependentPriceListKey(Guid? empty) {
			this.empty = empty;
		}
		
		public Guid? Empty {
			get { return empty; }
			set { empty = value; }
		}
	}
}
