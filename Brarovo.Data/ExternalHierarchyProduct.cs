/*
 * Leaf node of the external hierarchy that points at a Product and carries a flag for updating by
 * nomenclature. It inherits the id, order, parent link and descriptive text fields.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("ExternalHierarchyProduct")]
	public partial class ExternalHierarchyProduct : ExternalHierarchyTreeEntity {
		[NotNullField()]
		private Product product;
		/// <summary>
		/// Defaults to false; neither constructor sets it.
		/// </summary>
		[HasDefaultValue()]
		private bool needUpdateByNomenclature;
		
		protected ExternalHierarchyProduct() {}
		
		public ExternalHierarchyProduct(Guid id, int order, Guid? parentId, string additionalInfo, Product product) : base(id, order, parentId, additionalInfo) {
			this.product = product;
		}
		
		/// <summary>
		/// Leaves ParentId and AdditionalInfo null and the flag false.
		/// </summary>
		public ExternalHierarchyProduct(Guid id, int order, Product product) : base(id, order) {
			this.product = product;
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
		
		public bool NeedUpdateByNomenclature {
			get { return needUpdateByNomenclature; }
			set { needUpdateByNomenclature = value; }
		}
	}
}
