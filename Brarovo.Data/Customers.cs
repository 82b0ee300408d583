/*
 * Declares two enum-like classes for personal data consent and status, plus a small holder of
 * customer ids for filtering. Each enum-like class has a private constructor that is called only
 * by its static fields, so a value of that class is always one of those shared instances. Parse
 * maps the exact constant text back to the shared instance, and VALUES lists all instances. The
 * consent values also carry four flags and resource keys for their localized name and description.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	/// <summary>
	/// Each consent state bundles four flags fixed at creation. Only VALID_CONSENT and ANONYMIZED
	/// forbid group operations. SUSPENDED_PROCESSING, EXPIRED_CONSENT, REVOKED_CONSENT and
	/// DENIED_CONSENT are the states waiting for data removal, and together with ANONYMIZED they
	/// are the invisible ones. MISSING_CONSENT_FLAG, MISSING_CONSENT_DATES and
	/// AWAITING_CONSENT_PROCESSING are the states with incomplete consent data.
	/// </summary>
	[DataClass("PersonalDataConsent")]
	[EnumClass]
	public class PersonalDataConsent : LocalizableName<PersonalDataConsent>, ILocalizableDescription {

		public static readonly PersonalDataConsent INVALID = new PersonalDataConsent("INVALID", visible: true, groupOperationsAllowed: true, waitingForRemoveData: false, incompleteConsentData: false);

		public static readonly PersonalDataConsent MISSING_CONSENT_FLAG = new PersonalDataConsent("MISSING_CONSENT_FLAG", visible: true, groupOperationsAllowed: true, waitingForRemoveData: false, incompleteConsentData: true);

		public static readonly PersonalDataConsent MISSING_CONSENT_DATES = new PersonalDataConsent("MISSING_CONSENT_DATES", visible: true, groupOperationsAllowed: true, waitingForRemoveData: false, incompleteConsentData: true);

		public static readonly PersonalDataConsent AWAITING_CONSENT_PROCESSING = new PersonalDataConsent("AWAITING_CONSENT_PROCESSING", visible: true, groupOperationsAllowed: true, waitingForRemoveData: false, incompleteConsentData: true);

		public static readonly PersonalDataConsent VALID_CONSENT = new PersonalDataConsent("VALID_CONSENT", visible: true, groupOperationsAllowed: false, waitingForRemoveData: false, incompleteConsentData: false);

		public static readonly PersonalDataConsent SUSPENDED_PROCESSING = new PersonalDataConsent("SUSPENDED_PROCESSING", visible: false, groupOperationsAllowed: true, waitingForRemoveData: true, incompleteConsentData: false);

		public static readonly PersonalDataConsent EXPIRED_CONSENT = new PersonalDataConsent("EXPIRED_CONSENT", visible: false, groupOperationsAllowed: true, waitingForRemoveData: true, incompleteConsentData: false);

		public static readonly PersonalDataConsent REVOKED_CONSENT = new PersonalDataConsent("REVOKED_CONSENT", visible: false, groupOperationsAllowed: true, waitingForRemoveData: true, incompleteConsentData: false);

		public static readonly PersonalDataConsent DENIED_CONSENT = new PersonalDataConsent("DENIED_CONSENT", visible: false, groupOperationsAllowed: true, waitingForRemoveData: true, incompleteConsentData: false);

		public static readonly PersonalDataConsent ANONYMIZED = new PersonalDataConsent("ANONYMIZED", visible: false, groupOperationsAllowed: false, waitingForRemoveData: false, incompleteConsentData: false);

		private readonly bool visible;

		private readonly bool groupOperationsAllowed;

		private readonly bool waitingForRemoveData;

		private readonly bool incompleteConsentData;

		private readonly string __value;
		private readonly string __nameResId;
		private readonly string __descriptionResId;
		/// <summary>
		/// Both resource keys are built by prefixing the constant text. For example, VALID_CONSENT
		/// gives PERSONALDATACONSENT_NAME_VALID_CONSENT and
		/// PERSONALDATACONSENT_DESCRIPTION_VALID_CONSENT.
		/// </summary>
		private PersonalDataConsent(string __value, bool visible, bool groupOperationsAllowed, bool waitingForRemoveData, bool incompleteConsentData)
		{
			this.__value = __value;
			__nameResId = "PERSONALDATACONSENT_NAME_" + __value;
			__descriptionResId = "PERSONALDATACONSENT_DESCRIPTION_" + __value;
			this.visible = visible;
			this.groupOperationsAllowed = groupOperationsAllowed;
			this.waitingForRemoveData = waitingForRemoveData;
			this.incompleteConsentData = incompleteConsentData;
		}public static PersonalDataConsent Parse(string value)
		{
			// Matching is exact and case-sensitive, so "valid_consent" or text with extra spaces
			// falls to the default branch and throws ArgumentException; null also ends there. A
			// new constant must be added both here and to VALUES.
			switch (value)
			{
				case "INVALID": return INVALID;
				case "MISSING_CONSENT_FLAG": return MISSING_CONSENT_FLAG;
				case "MISSING_CONSENT_DATES": return MISSING_CONSENT_DATES;
				case "AWAITING_CONSENT_PROCESSING": return AWAITING_CONSENT_PROCESSING;
				case "VALID_CONSENT": return VALID_CONSENT;
				case "SUSPENDED_PROCESSING": return SUSPENDED_PROCESSING;
				case "EXPIRED_CONSENT": return EXPIRED_CONSENT;
				case "REVOKED_CONSENT": return REVOKED_CONSENT;
				case "DENIED_CONSENT": return DENIED_CONSENT;
				case "ANONYMIZED": return ANONYMIZED;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		/// <summary>
		/// Builds a new array on each read, so a caller can overwrite or reorder it without
		/// affecting later reads. The order follows the declaration order of the constants.
		/// </summary>
		public static PersonalDataConsent[] VALUES { get { return new PersonalDataConsent[] { INVALID, MISSING_CONSENT_FLAG, MISSING_CONSENT_DATES, AWAITING_CONSENT_PROCESSING, VALID_CONSENT, SUSPENDED_PROCESSING, EXPIRED_CONSENT, REVOKED_CONSENT, DENIED_CONSENT, ANONYMIZED }; } }
		public string _Value { get { return __value; } }
		public override string NameResId { get { return __nameResId; } }
		public string DescriptionResId { get { return __descriptionResId; } }
		public bool Visible { get { return visible; } }
		public bool GroupOperationsAllowed { get { return groupOperationsAllowed; } }
		public bool WaitingForRemoveData { get { return waitingForRemoveData; } }
		public bool IncompleteConsentData { get { return incompleteConsentData; } }
	}




	/// <summary>
	/// The status of personal data.
	/// </summary>
	[DataClass("PersonalDataStatus")]
	[EnumClass]
	public class PersonalDataStatus {
		/// <summary>
		/// Unlike PersonalDataConsent, this type has no resource keys and returns its constant text
		/// from ToString. PROVIDED is the only value with Provided true, and ANONYMIZED is the only
		/// one with Visible false.
		/// </summary>
		private readonly bool provided;

		private readonly bool visible;

		private readonly string __value;
		private PersonalDataStatus(string __value, bool provided, bool visible)
		{
			this.__value = __value;
			this.provided = provided;
			this.visible = visible;
		}public static PersonalDataStatus Parse(string value)
		{
			// Same exact, case-sensitive matching as the consent Parse: any text other than the
			// three constants, null included, throws ArgumentException.
			switch (value)
			{
				case "PROVIDED": return PROVIDED;
				case "ANONYMIZED": return ANONYMIZED;
				case "NONE": return NONE;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		public static PersonalDataStatus[] VALUES { get { return new PersonalDataStatus[] { PROVIDED, ANONYMIZED, NONE }; } }
		public string _Value { get { return __value; } }
		public override string ToString()
		{
			return __value;
		}
        /// <summary>
        /// These fields follow the methods in the text, but static initialization still completes
        /// before any of them is read, so Parse and VALUES never see them as null.
        /// </summary>
        public static readonly PersonalDataStatus PROVIDED = new PersonalDataStatus("PROVIDED", provided: true, visible: true);
        public static readonly PersonalDataStatus ANONYMIZED = new PersonalDataStatus("ANONYMIZED", provided: false, visible: false);
        public static readonly PersonalDataStatus NONE = new PersonalDataStatus("NONE", provided: false, visible: true);

		public bool Provided { get { return provided; } }
		public bool Visible { get { return visible; } }
	}




	/// <summary>
	/// Holds a local revision number and a collection of customer ids. Neither constructor sets the
	/// collection, so it stays null until CustomerIds is assigned.
	/// </summary>
	[DataClass("CustomerIdsFilterInfo")]
	public class CustomerIdsFilterInfo {
		private System.Collections.Generic.ICollection<System.Guid> customerIds;
		private long localRevision;

		protected CustomerIdsFilterInfo()
		{
		}
		public CustomerIdsFilterInfo(long localRevision)
		{
			this.localRevision = localRevision;
		}
		public System.Collections.Generic.ICollection<System.Guid> CustomerIds { get { return customerIds; } set { customerIds = value; } }
		public long LocalRevision { get { return localRevision; } set { localRevision = value; } }
	}
}
