/*
 * A single product option inside a combo group, with a position, an optional set of forbidden
 * modifiers and two kinds of size data. It is a plain class with no base type and no id.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("ComboItem")]
	public partial class ComboItem {
		private int position;
		[NotNullField()]
		private Product product;
		private ICollection<Product> forbiddenModifiers;
		/// <summary>
		/// Maps each ProductSize key to a collection of ProductSize values; like the other
		/// collections here it is null until assigned.
		/// </summary>
		private Dictionary<ProductSize, ICollection<ProductSize>> sizes;
		private ICollection<ProductSize> sizesForUnscaledCombo;
		
		protected ComboItem() {}
		
		public ComboItem(int position, Product product) {
			this.position = position;
			this.product = product;
		}
		
		public ComboItem(Product product) {
			this.product = product;
		}
		
		public int Position {
			get { return position; }
			set { position = value; }
		}
		
		public Product Product {
			get { return product; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				product = value;
			}
		}
		
		public ICollection<Product> ForbiddenModifiers {
			get { return forbiddenModifiers; }
			set { forbiddenModifiers = value; }
		}
		
		public Dictionary<ProductSize, ICollection<ProductSize>> Sizes {
			get { return sizes; }
			set { sizes = value; }
		}
		
		/// <summary>
		/// A flat collection kept apart from Sizes, which is keyed by size.
		/// </summary>
		public ICollection<ProductSize> SizesForUnscaledCombo {
			get { return sizesForUnscaledCombo; }
			set { sizesForUnscaledCombo = value; }
		}
	}
}
