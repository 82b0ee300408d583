/*
 * A key that pairs a store with a product, built on ProductAwareKey; both setters reject null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("StoreProductPair")]
	public class StoreProductPair : ProductAwareKey
	{
		[NotNullField]
		private Store store;
		[NotNullField]
		private Product product;

		protected StoreProductPair() {}

		public StoreProductPair(Store store, Product product)
		{
			this.store = store;
			this.product = product;
		}

		public Store Store
		{
			get { return store; }
			set
			{
				// ReferenceEquals tests for null without going through any == operator that Store
				// may define; the Product setter does the same.
				if (ReferenceEquals(value, null))
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				store = value;
			}
		}

		public Product Product
		{
			get { return product; }
			set
			{
				if (ReferenceEquals(value, null))
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				product = value;
			}
		}
	}
}
