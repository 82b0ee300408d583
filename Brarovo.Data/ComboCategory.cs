/*
 * Persisted category for combos with a localized name and an integer position; the shorter
 * constructor leaves the position at 0.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity()]
	[Brarovo.Framework.Data.DataClassAttribute("ComboCategory")]
	public partial class ComboCategory : LocalizableNamePersistedEntity {
		/// <summary>
		/// Nothing here keeps positions unique across categories.
		/// </summary>
		private int position;
		
		protected ComboCategory() {}
		
		public ComboCategory(Guid id, LocalizableValue name, int position) : base(id, name) {
			this.position = position;
		}
		
		public ComboCategory(Guid id, LocalizableValue name) : base(id, name) {}
		
		public int Position {
			get { return position; }
			set { position = value; }
		}
	}
}
