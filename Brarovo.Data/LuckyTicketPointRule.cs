/*
 * Rule pairing a rule type with an optional decimal value and a list of product categories.
 */
namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketPointRule")]
	public class LuckyTicketPointRule {
		
		private LuckyTicketRuleType type;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private System.Nullable<decimal> value;
		
		/// <summary>
		/// Created in both constructors and exposed without a setter, so the list is never null and
		/// callers change its contents instead of replacing it.
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.List<ProductCategory> categories;
		
		public LuckyTicketPointRule() {
			decimal tmpEnum;
			tmpEnum = default(decimal);
			// Value starts at 0 with HasValue true, not null.
			this.value = tmpEnum;
			this.categories = new System.Collections.Generic.List<ProductCategory>();
		}
		
		/// <summary>
		/// Same defaults as the parameterless form plus the given type; the parameterless form
		/// leaves Type at its enum default.
		/// </summary>
		public LuckyTicketPointRule(Brarovo.Data.LuckyTicketRuleType type) {
			decimal tmpEnum;
			tmpEnum = default(decimal);
			this.value = tmpEnum;
			this.categories = new System.Collections.Generic.List<ProductCategory>();
			this.type = type;
		}
		
		public Brarovo.Data.LuckyTicketRuleType Type {
			get {
				return this.type;
			}
			set {
				this.type = value;
			}
		}
		
		public System.Nullable<decimal> Value {
			get {
				return this.value;
			}
			set {
				this.value = value;
			}
		}
		
		public System.Collections.Generic.List<ProductCategory> Categories {
			get {
				return this.categories;
			}
		}
	}
}
