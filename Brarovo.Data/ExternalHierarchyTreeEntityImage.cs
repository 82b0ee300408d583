/*
 * Wraps one saved image for a hierarchy node; the setter refuses null, while the protected
 * parameterless constructor leaves the field null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("ExternalHierarchyTreeEntityImage")]
	public partial class ExternalHierarchyTreeEntityImage {
		[NotNullField()]
		private SavedImageInfo image;
		
		protected ExternalHierarchyTreeEntityImage() {}
		
		public ExternalHierarchyTreeEntityImage(SavedImageInfo image) {
			this.image = image;
		}
		
		public SavedImageInfo Image {
			get { return image; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				image = value;
			}
		}
	}
}
