/*
 * A named, identified price category with a code, a manual-assignment flag, a default pricing
 * strategy and two optional franchise ids. The id and name go to the localizable base class. The
 * setters for Code and DefaultPricingStrategy reject null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Ценовая категория для гостеприимства
	/// </summary>
	[DataClass("ClientPriceCategory"), RootEntity]
	public class ClientPriceCategory : LocalizableNamePersistedEntity
	{
		private bool assignableManually;
		[NotNullField]
		private PricingStrategy defaultPricingStrategy;
		private Guid? franchiseUniqueId;
		private Guid? franchiseMasterId;
		/// <summary>
		/// Starts as an empty string rather than null, so an instance built by the protected
		/// constructor already has a non-null code.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private string code = "";

		protected ClientPriceCategory(){}

		public ClientPriceCategory(Guid id, LocalizableValue name, string code, bool assignableManually, PricingStrategy defaultPricingStrategy)
			: base(id, name)
		{
			this.code = code;
			this.assignableManually = assignableManually;
			this.defaultPricingStrategy = defaultPricingStrategy;
		}

		/// <summary>
		/// Works like the five-argument constructor but leaves AssignableManually at its default of
		/// false.
		/// </summary>
		public ClientPriceCategory(Guid id, LocalizableValue name, string code, PricingStrategy defaultPricingStrategy)
			: base(id, name)
		{
			this.code = code;
			this.defaultPricingStrategy = defaultPricingStrategy;
		}

		public string Code
		{
			get { return code; }
			set
			{
				// Throws ArgumentNullException before assigning, so on null the field keeps its
				// old value.
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				code = value;
			}
		}

		public bool AssignableManually
		{
			get { return assignableManually; }
			set { assignableManually = value; }
		}

		public PricingStrategy DefaultPricingStrategy
		{
			get { return defaultPricingStrategy; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				defaultPricingStrategy = value;
			}
		}

		public Guid? FranchiseUniqueId
		{
			get { return franchiseUniqueId; }
			set { franchiseUniqueId = value; }
		}

		public Guid? FranchiseMasterId
		{
			get { return franchiseMasterId; }
			set { franchiseMasterId = value; }
		}
	}
}
