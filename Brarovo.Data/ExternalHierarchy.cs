/*
 * Persisted root that holds a flat list of tree nodes, groups and products alike; each node names
 * its parent through ParentId, and the list can be changed but not replaced.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity()]
	[Brarovo.Framework.Data.DataClassAttribute("ExternalHierarchy")]
	public partial class ExternalHierarchy : PersistedEntity {
		[NotNullField()]
		[HasDefaultValue()]
		private readonly List<ExternalHierarchyTreeEntity> hierarchy = new List<ExternalHierarchyTreeEntity>();
		
		protected ExternalHierarchy() {}
		
		public ExternalHierarchy(Guid id) : base(id) {}
		
		public List<ExternalHierarchyTreeEntity> Hierarchy => hierarchy;
	}
}
