/*
 * Discount type subclass with no members of its own; each constructor hands its arguments
 * unchanged to the base.
 */
namespace Brarovo.Data {
	using Brarovo.Data;
	using System;
	
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketDiscountType")]
	public class LuckyTicketDiscountType : Brarovo.Data.DiscountType {
		/// <summary>
		/// Parameterless RPC form leaves all setup to the base parameterless constructor.
		/// </summary>
		[System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public LuckyTicketDiscountType() {
		}
		
		public LuckyTicketDiscountType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.LocalizableValue shortName, bool isConformationRequired, Brarovo.Data.DiscountRights rights, bool applyOnlyInPeriod, Brarovo.Data.DiscountPeriod discountPeriod, bool activated) : 
				base(id, name, shortName, isConformationRequired, rights, applyOnlyInPeriod, discountPeriod, activated) {
		}
		
		/// <summary>
		/// Short form supplies only the id and the two names; every other setting is left to the
		/// base three-argument constructor.
		/// </summary>
		public LuckyTicketDiscountType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.LocalizableValue shortName) : 
				base(id, name, shortName) {
		}
	}
}
