/*
 * Persisted root entity with only an id and a localized name; Combo refers to it as its pick-list
 * label.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity()]
	[Brarovo.Framework.Data.DataClassAttribute("PickListLabel")]
	public partial class PickListLabel : LocalizableNamePersistedEntity {
		protected PickListLabel() {}
		
		public PickListLabel(Guid id, LocalizableValue name) : base(id, name) {}
	}
}
