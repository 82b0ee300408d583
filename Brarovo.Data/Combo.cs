/*
 * Persisted root record for a combo with a localized name, a SKU, a display position, an optional
 * scale, sizes, category and pick-list label, and an optional hint threshold; of these, only Sku
 * rejects null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[RootEntity()]
	[Brarovo.Framework.Data.DataClassAttribute("Combo")]
	public partial class Combo : LocalizableNamePersistedEntity {
		/// <summary>
		/// Starts as an empty string, so a combo built by the protected constructor still meets the
		/// non-null rule.
		/// </summary>
		[NotNullField()]
		[HasDefaultValue()]
		private string sku = "";
		private int position;
		private ProductScale scale;
		private List<ProductSize> sizes;
		private ComboCategory category;
		private PickListLabel pickListLabel;
		private int? showHintForMissingSteps;
		
		protected Combo() {}
		
		public Combo(Guid id, LocalizableValue name, int position, string sku) : base(id, name) {
			this.position = position;
			this.sku = sku;
		}
		
		/// <summary>
		/// Leaves position at 0.
		/// </summary>
		public Combo(Guid id, LocalizableValue name, string sku) : base(id, name) {
			this.sku = sku;
		}
		
		public int Position {
			get { return position; }
			set { position = value; }
		}
		
		public string Sku {
			get { return sku; }
			set {
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				sku = value;
			}
		}
		
		public ProductScale Scale {
			get { return scale; }
			set { scale = value; }
		}
		
		/// <summary>
		/// Unlike Sku, this list may be null; no empty list is created by default.
		/// </summary>
		public List<ProductSize> Sizes {
			get { return sizes; }
			set { sizes = value; }
		}
		
		public ComboCategory Category {
			get { return category; }
			set { category = value; }
		}
		
		public PickListLabel PickListLabel {
			get { return pickListLabel; }
			set { pickListLabel = value; }
		}
		
		/// <summary>
		/// Nullable, so an unset value stays null and is distinct from 0.
		/// </summary>
		public int? ShowHintForMissingSteps {
			get { return showHintForMissingSteps; }
			set { showHintForMissingSteps = value; }
		}
	}
}
