/*
 * Persisted group within a combo. It holds a link back to its Combo, a position, main-group and
 * skip-step flags, and an owned collection of ComboItem choices that has no setter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity()]
	[Brarovo.Framework.Data.DataClassAttribute("ComboGroup")]
	public partial class ComboGroup : LocalizableNamePersistedEntity {
		[NotNullField()]
		private Combo combo;
		private int position;
		private bool mainGroup;
		private bool skipStep;
		[NotNullField()]
		[HasDefaultValue()]
		private readonly ICollection<ComboItem> items = new List<ComboItem>();
		
		protected ComboGroup() {}
		
		public ComboGroup(Guid id, LocalizableValue name, Combo combo, int position, bool mainGroup, bool skipStep) : base(id, name) {
			this.combo = combo;
			this.position = position;
			this.mainGroup = mainGroup;
			this.skipStep = skipStep;
		}
		
		/// <summary>
		/// Leaves position at 0 and both flags false.
		/// </summary>
		public ComboGroup(Guid id, LocalizableValue name, Combo combo) : base(id, name) {
			this.combo = combo;
		}
		
		/// <summary>
		/// Null is rejected only in this setter; both constructors assign the combo directly.
		/// </summary>
		public Combo Combo {
			get { return combo; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				combo = value;
			}
		}
		
		public int Position {
			get { return position; }
			set { position = value; }
		}
		
		public bool MainGroup {
			get { return mainGroup; }
			set { mainGroup = value; }
		}
		
		public bool SkipStep {
			get { return skipStep; }
			set { skipStep = value; }
		}
		
		public ICollection<ComboItem> Items => items;
	}
}
