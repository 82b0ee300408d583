/*
 * Carries one customer record as mutable data: identity and names, card number and birth date,
 * notification flags, personal-data consent and processing details, gender, last order date,
 * discount card type, linked info objects, creation date, and lists of phones, emails and
 * addresses. Equality and hashing use only customerId, so two instances for one customer match
 * whatever their other fields hold. Scalar fields have getter and setter pairs, and only
 * CustomerName rejects null. The three lists have getters only and are changed in place. The full
 * constructor fills everything except marketingSource and the lists.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("CustomerDto")]
    public class CustomerDto {

        /// <summary>
        /// Marked Obsolete, so C# calls produce a compiler warning. An instance built this way has
        /// Guid.Empty as customerId, an empty name and empty phone, email and address lists.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CustomerDto() {
        }

        /// <summary>
        /// Copies all twenty-six arguments straight into their fields with no null checks,
        /// bypassing the CustomerName setter's check. marketingSource is not a parameter and stays
        /// null until its setter is called. The three lists start empty and are filled afterwards
        /// through Phones, Emails and Addresses.
        /// </summary>
        public CustomerDto(Guid customerId, Boolean deleted, String customerName, String customerSurname, String customerNick, String customerComment,
            String customerCardNumber, Nullable<DateTime> birthdate, Nullable<Boolean> receivesNotifications, Nullable<Boolean> receivesOrderStatusNotifications, Nullable<Boolean> receivesLoyaltySystemNotifications, Nullable<Boolean> receivesPromotionalNotifications,
            Nullable<Boolean> personalDataConsent, PersonalDataStatus personalDataStatus, Nullable<DateTime> consentDateFrom, Nullable<DateTime> consentDateTo, Nullable<DateTime> processingDateFrom, Nullable<DateTime> processingDateTo,
            Gender gender, Nullable<DateTime> lastOrderDate, DiscountCardTypeDto discountCardType, CustomerBraratroNetInfoDto braratroBizInfo, BlackListInfoDto blackListInfo, Nullable<DateTime> dateCreated,
            UserDto linkedCounteragent, CustomerOrganizationDetailsInfoDto counteragentInfo) {
            this.customerId = customerId;
            this.deleted = deleted;
            this.customerName = customerName;
            this.customerSurname = customerSurname;
            this.customerNick = customerNick;
            this.customerComment = customerComment;
            this.customerCardNumber = customerCardNumber;
            this.birthdate = birthdate;
            this.receivesNotifications = receivesNotifications;
            this.receivesOrderStatusNotifications = receivesOrderStatusNotifications;
            this.receivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
            this.receivesPromotionalNotifications = receivesPromotionalNotifications;
            this.personalDataConsent = personalDataConsent;
            this.personalDataStatus = personalDataStatus;
            this.consentDateFrom = consentDateFrom;
            this.consentDateTo = consentDateTo;
            this.processingDateFrom = processingDateFrom;
            this.processingDateTo = processingDateTo;
            this.gender = gender;
            this.lastOrderDate = lastOrderDate;
            this.discountCardType = discountCardType;
            this.braratroBizInfo = braratroBizInfo;
            this.blackListInfo = blackListInfo;
            this.dateCreated = dateCreated;
            this.linkedCounteragent = linkedCounteragent;
            this.counteragentInfo = counteragentInfo;
        }

        /// <summary>
        /// Sets only the id and name. Every other field keeps its default (false, null, or an
        /// enum's zero value), and the lists stay empty.
        /// </summary>
        public CustomerDto(Guid customerId, String customerName) {
            this.customerId = customerId;
            this.customerName = customerName;
        }

        /// <summary>
        /// Identity is customerId alone, so two instances with the same Guid but different names,
        /// phones or deleted flags compare equal. The reference check only short-cuts comparing an
        /// object with itself.
        /// </summary>
        public bool Equals(CustomerDto other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.customerId.Equals(this.customerId);
        }

        /// <summary>
        /// Requires the exact runtime type CustomerDto, so a subclass instance never equals a
        /// CustomerDto, even with the same id. After that check the cast cannot fail, and the typed
        /// overload decides.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(CustomerDto)) return false;
            return Equals((CustomerDto) obj);
        }

        /// <summary>
        /// Hashes the same Guid that Equals compares, so equal customers share a hash. For example,
        /// adding two DTOs with one customerId to a HashSet keeps only the first. Every instance
        /// left with Guid.Empty hashes and compares alike. CustomerId has a setter, so don't change
        /// it while the object is a key in a hash-based collection, because its bucket was chosen
        /// from the old value.
        /// </summary>
        public override int GetHashCode() {
            return customerId.GetHashCode();
        }

        Guid customerId;

        Boolean deleted;

        /// <summary>
        /// Starts as an empty string rather than null, so a freshly built instance has a usable
        /// name; the CustomerName setter throws ArgumentNullException on null.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        String customerName = "";

        [CanBeNull]
        String customerSurname;

        [CanBeNull]
        String customerNick;

        [CanBeNull]
        String customerComment;

        [CanBeNull]
        String customerCardNumber;

        [CanBeNull]
        Nullable<DateTime> birthdate;

        /// <summary>
        /// Obsolete like its property, so using it from other code warns, yet the full constructor
        /// still sets it. It and the flags below are nullable bools with three states: true, false,
        /// or null for unset.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        Nullable<Boolean> receivesNotifications;

        Nullable<Boolean> receivesOrderStatusNotifications;

        Nullable<Boolean> receivesLoyaltySystemNotifications;

        Nullable<Boolean> receivesPromotionalNotifications;

        /// <summary>
        /// Consent is stored as separate pieces: this nullable flag, the PersonalDataStatus value
        /// and the consent and processing date ranges below. Nothing here checks them against each
        /// other, so a From date later than its To date is kept as given.
        /// </summary>
        Nullable<Boolean> personalDataConsent;

        PersonalDataStatus personalDataStatus;

        /// <summary>
        /// Each From/To pair is a nullable DateTime, so either end of a range may be left open.
        /// </summary>
        Nullable<DateTime> consentDateFrom;

        Nullable<DateTime> consentDateTo;

        Nullable<DateTime> processingDateFrom;

        Nullable<DateTime> processingDateTo;

        Gender gender;

        Nullable<DateTime> lastOrderDate;

        DiscountCardTypeDto discountCardType;

        CustomerBraratroNetInfoDto braratroBizInfo;

        BlackListInfoDto blackListInfo;

        Nullable<DateTime> dateCreated;

        /// <summary>
        /// Set only through its property; neither constructor takes it.
        /// </summary>
        MarketingSourceDto marketingSource;

        /// <summary>
        /// Readonly and created with the object, so the list reference never changes and is never
        /// null. Callers add or remove entries through Phones rather than replacing the list, and
        /// the same holds for emails and addresses below.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        readonly List<CustomerPhoneDto> phones = new List<CustomerPhoneDto>();

        [NotNullField]
        [HasDefaultValue]
        readonly List<CustomerEmailDto> emails = new List<CustomerEmailDto>();

        [NotNullField]
        [HasDefaultValue]
        readonly List<AddressDto> addresses = new List<AddressDto>();

        /// <summary>
        /// Set independently of counteragentInfo; either may be null, and neither refers to the
        /// other here.
        /// </summary>
        UserDto linkedCounteragent;

        CustomerOrganizationDetailsInfoDto counteragentInfo;

        public Guid CustomerId {
            get {
                return customerId;
            }
            set {
                this.customerId = value;
            }
        }

        public Boolean Deleted {
            get {
                return deleted;
            }
            set {
                this.deleted = value;
            }
        }

        public String CustomerName {
            get {
                return customerName;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.customerName = value;
            }
        }

        public String CustomerSurname {
            get {
                return customerSurname;
            }
            set {
                this.customerSurname = value;
            }
        }

        public String CustomerNick {
            get {
                return customerNick;
            }
            set {
                this.customerNick = value;
            }
        }

        public String CustomerComment {
            get {
                return customerComment;
            }
            set {
                this.customerComment = value;
            }
        }

        public String CustomerCardNumber {
            get {
                return customerCardNumber;
            }
            set {
                this.customerCardNumber = value;
            }
        }

        public Nullable<DateTime> Birthdate {
            get {
                return birthdate;
            }
            set {
                this.birthdate = value;
            }
        }

        [Obsolete("Deprecated in Java code")]
        public Nullable<Boolean> ReceivesNotifications {
            get {
                return receivesNotifications;
            }
            set {
                this.receivesNotifications = value;
            }
        }

        public Nullable<Boolean> ReceivesOrderStatusNotifications {
            get {
                return receivesOrderStatusNotifications;
            }
            set {
                this.receivesOrderStatusNotifications = value;
            }
        }

        public Nullable<Boolean> ReceivesLoyaltySystemNotifications {
            get {
                return receivesLoyaltySystemNotifications;
            }
            set {
                this.receivesLoyaltySystemNotifications = value;
            }
        }

        public Nullable<Boolean> ReceivesPromotionalNotifications {
            get {
                return receivesPromotionalNotifications;
            }
            set {
                this.receivesPromotionalNotifications = value;
            }
        }

        public Nullable<Boolean> PersonalDataConsent {
            get {
                return personalDataConsent;
            }
            set {
                this.personalDataConsent = value;
            }
        }

        public PersonalDataStatus PersonalDataStatus {
            get {
                return personalDataStatus;
            }
            set {
                this.personalDataStatus = value;
            }
        }

        public Nullable<DateTime> ConsentDateFrom {
            get {
                return consentDateFrom;
            }
            set {
                this.consentDateFrom = value;
            }
        }

        public Nullable<DateTime> ConsentDateTo {
            get {
                return consentDateTo;
            }
            set {
                this.consentDateTo = value;
            }
        }

        public Nullable<DateTime> ProcessingDateFrom {
            get {
                return processingDateFrom;
            }
            set {
                this.processingDateFrom = value;
            }
        }

        public Nullable<DateTime> ProcessingDateTo {
            get {
                return processingDateTo;
            }
            set {
                this.processingDateTo = value;
            }
        }

        public Gender Gender {
            get {
                return gender;
            }
            set {
                this.gender = value;
            }
        }

        public Nullable<DateTime> LastOrderDate {
            get {
                return lastOrderDate;
            }
            set {
                this.lastOrderDate = value;
            }
        }

        public DiscountCardTypeDto DiscountCardType {
            get {
                return discountCardType;
            }
            set {
                this.discountCardType = value;
            }
        }
    
        public CustomerBraratroNetInfoDto BraratroBizInfo {
            get {
                return braratroBizInfo;
            }
            set {
                this.braratroBizInfo = value;
            }
        }
    
        public BlackListInfoDto BlackListInfo {
            get {
                return blackListInfo;
            }
            set {
                this.blackListInfo = value;
            }
        }

        public Nullable<DateTime> DateCreated {
            get {
                return dateCreated;
            }
            set {
                this.dateCreated = value;
            }
        }

        public MarketingSourceDto MarketingSource {
            get {
                return marketingSource;
            }
            set {
                this.marketingSource = value;
            }
        }

        /// <summary>
        /// Getter only, returning the live list, so any change made through it alters this
        /// customer.
        /// </summary>
        public List<CustomerPhoneDto> Phones {
            get {
                return phones;
            }
        }

        public List<CustomerEmailDto> Emails {
            get {
                return emails;
            }
        }

        public List<AddressDto> Addresses {
            get {
                return addresses;
            }
        }

        public UserDto LinkedCounteragent {
            get {
                return linkedCounteragent;
            }
            set {
                this.linkedCounteragent = value;
            }
        }

        public CustomerOrganizationDetailsInfoDto CounteragentInfo {
            get {
                return counteragentInfo;
            }
            set {
                this.counteragentInfo = value;
            }
        }
        
    }
}
