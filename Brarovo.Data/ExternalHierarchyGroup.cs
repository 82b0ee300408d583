/*
 * Group node of the external hierarchy tree; it adds no fields and only passes id, order, parent
 * and extra info to its base.
 */
using System;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("ExternalHierarchyGroup")]
	public partial class ExternalHierarchyGroup : ExternalHierarchyTreeEntity {
		protected ExternalHierarchyGroup() {}
		
		public ExternalHierarchyGroup(Guid id, int order, Guid? parentId, string additionalInfo) : base(id, order, parentId, additionalInfo) {}
		
		public ExternalHierarchyGroup(Guid id, int order) : base(id, order) {}
	}
}
