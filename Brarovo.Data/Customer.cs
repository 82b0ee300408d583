using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A guest known to the server (delivery and reserve customer), cached by id like
    /// <see cref="Street"/>, with the revision it was saved at. Its phones, addresses and emails are
    /// never-null lists; at most one entry of each is meant to be the main one.
    /// </summary>
    [DataClass("Customer")]
    public class Customer : CachedEntity
    {
        private string name;
        private string surname;
        private string nick;
        private string comment;
        private string cardNumber;
        private User linkedCounteragent;
        private CustomerOrganizationDetailsInfo counteragentInfo;
        private CustomerBraratroNetInfo braratroBizInfo;
        private BlackListInfo blackListInfo;
        private DateTime? dateCreated;
        private MarketingSource marketingSource;
        private DateTime? lastOrderDate;
        private DateTime? birthdate;
        private Gender gender;
        [NotNullField, HasDefaultValue]
        private readonly List<CustomerPhone> phones = new List<CustomerPhone>();
        [NotNullField, HasDefaultValue]
        private readonly List<Address> addresses = new List<Address>();
        [NotNullField, HasDefaultValue]
        private readonly List<CustomerEmail> emails = new List<CustomerEmail>();
        [HasDefaultValue]
        private bool receivesOrderStatusNotifications;
        [HasDefaultValue]
        private bool receivesLoyaltySystemNotifications;
        [HasDefaultValue]
        private bool receivesPromotionalNotifications;
        private bool? personalDataConsent;
        private PersonalDataStatus personalDataStatus;
        private DateTime? consentDateFrom;
        private DateTime? consentDateTo;
        private DateTime? processingDateFrom;
        private DateTime? processingDateTo;
        [HasDefaultValue]
        private long timestamp;
        private Guid? timestampId;

        protected Customer()
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Surname
        {
            get { return surname; }
            set { surname = value; }
        }

        public string Nick
        {
            get { return nick; }
            set { nick = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public string CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// The user (employee counteragent) this customer stands for; null for an ordinary guest.
        /// </summary>
        public User LinkedCounteragent
        {
            get { return linkedCounteragent; }
            set { linkedCounteragent = value; }
        }

        /// <summary>
        /// The legal details of a customer that is an organization; null for a person.
        /// </summary>
        public CustomerOrganizationDetailsInfo CounteragentInfo
        {
            get { return counteragentInfo; }
            set { counteragentInfo = value; }
        }

        public CustomerBraratroNetInfo BraratroBizInfo
        {
            get { return braratroBizInfo; }
            set { braratroBizInfo = value; }
        }

        /// <summary>
        /// Null when the customer is not in the black list.
        /// </summary>
        public BlackListInfo BlackListInfo
        {
            get { return blackListInfo; }
            set { blackListInfo = value; }
        }

        public DateTime? DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }

        public MarketingSource MarketingSource
        {
            get { return marketingSource; }
            set { marketingSource = value; }
        }

        public DateTime? LastOrderDate
        {
            get { return lastOrderDate; }
            set { lastOrderDate = value; }
        }

        public DateTime? Birthdate
        {
            get { return birthdate; }
            set { birthdate = value; }
        }

        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        public List<CustomerPhone> Phones
        {
            get { return phones; }
        }

        public List<Address> Addresses
        {
            get { return addresses; }
        }

        public List<CustomerEmail> Emails
        {
            get { return emails; }
        }

        public bool ReceivesOrderStatusNotifications
        {
            get { return receivesOrderStatusNotifications; }
            set { receivesOrderStatusNotifications = value; }
        }

        public bool ReceivesLoyaltySystemNotifications
        {
            get { return receivesLoyaltySystemNotifications; }
            set { receivesLoyaltySystemNotifications = value; }
        }

        public bool ReceivesPromotionalNotifications
        {
            get { return receivesPromotionalNotifications; }
            set { receivesPromotionalNotifications = value; }
        }

        /// <summary>
        /// The consent to personal data processing: null while the customer has not answered.
        /// </summary>
        public bool? PersonalDataConsent
        {
            get { return personalDataConsent; }
            set { personalDataConsent = value; }
        }

        public PersonalDataStatus PersonalDataStatus
        {
            get { return personalDataStatus; }
            set { personalDataStatus = value; }
        }

        public DateTime? ConsentDateFrom
        {
            get { return consentDateFrom; }
            set { consentDateFrom = value; }
        }

        public DateTime? ConsentDateTo
        {
            get { return consentDateTo; }
            set { consentDateTo = value; }
        }

        public DateTime? ProcessingDateFrom
        {
            get { return processingDateFrom; }
            set { processingDateFrom = value; }
        }

        public DateTime? ProcessingDateTo
        {
            get { return processingDateTo; }
            set { processingDateTo = value; }
        }

        /// <summary>
        /// The server revision the customer was saved at.
        /// </summary>
        public long Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        public Guid? TimestampId
        {
            get { return timestampId; }
            set { timestampId = value; }
        }
    }
}
