/*
 * Abstract node of the external hierarchy with its own Guid id, a sibling order, an optional
 * parent id, free-text fields for name, description, tags and SEO, and an owned image list. Nodes
 * point to their parent by id rather than by reference, so the tree is described by the flat list
 * that ExternalHierarchy holds.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("ExternalHierarchyTreeEntity")]
	public abstract partial class ExternalHierarchyTreeEntity {
		/// <summary>
		/// Kept here instead of coming from an entity base, and settable, so an id can be assigned
		/// after construction.
		/// </summary>
		private Guid id;
		private int order;
		/// <summary>
		/// Nullable; the two-argument constructor leaves it null.
		/// </summary>
		private Guid? parentId;
		private string additionalInfo;
		private string seoDescription;
		private string seoText;
		private string seoKeywords;
		private string seoTitle;
		private string name;
		private string description;
		private string tags;
		/// <summary>
		/// Readonly and created empty, so Images never returns null and the node's images keep
		/// their list order.
		/// </summary>
		[NotNullField()]
		[HasDefaultValue()]
		private readonly List<ExternalHierarchyTreeEntityImage> images = new List<ExternalHierarchyTreeEntityImage>();
		
		protected ExternalHierarchyTreeEntity() {}
		
		protected ExternalHierarchyTreeEntity(Guid id, int order, Guid? parentId, string additionalInfo) {
			this.id = id;
			this.order = order;
			this.parentId = parentId;
			this.additionalInfo = additionalInfo;
		}
		
		/// <summary>
		/// Leaves ParentId, AdditionalInfo and every text field null.
		/// </summary>
		protected ExternalHierarchyTreeEntity(Guid id, int order) {
			this.id = id;
			this.order = order;
		}
		
		public Guid Id {
			get { return id; }
			set { id = value; }
		}
		
		public int Order {
			get { return order; }
			set { order = value; }
		}
		
		public Guid? ParentId {
			get { return parentId; }
			set { parentId = value; }
		}
		
		public string AdditionalInfo {
			get { return additionalInfo; }
			set { additionalInfo = value; }
		}
		
		public string SeoDescription {
			get { return seoDescription; }
			set { seoDescription = value; }
		}
		
		public string SeoText {
			get { return seoText; }
			set { seoText = value; }
		}
		
		public string SeoKeywords {
			get { return seoKeywords; }
			set { seoKeywords = value; }
		}
		
		public string SeoTitle {
			get { return seoTitle; }
			set { seoTitle = value; }
		}
		
		public string Name {
			get { return name; }
			set { name = value; }
		}
		
		public string Description {
			get { return description; }
			set { description = value; }
		}
		
		public string Tags {
			get { return tags; }
			set { tags = value; }
		}
		
		public List<ExternalHierarchyTreeEntityImage> Images => images;
	}
}
