using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Common
{
    /// <summary>
    /// Mutable builder for a customer entity; ToCustomer turns the accumulated state into an
    /// ICustomerEntity.
    /// </summary>
    public sealed class CustomerBuilder : CommonEntityBuilder, ICustomerBuilder
    {
        /// <summary>
        /// Starts an empty customer: Name is an empty string, never null, and the three contact
        /// lists start empty.
        /// </summary>
        public CustomerBuilder(Guid id)
            : base(id)
        {
            name = string.Empty;
            addresses = new List<Address>();
            phones = new List<Phone>();
            emails = new List<Email>();
        }

        /// <summary>
        /// Copies every field of an existing customer so it can be edited and rebuilt with
        /// ToCustomer.
        /// </summary>
        public CustomerBuilder(ICustomerEntity customer)
            : base(customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // Goes through the Name setter, so a customer whose Name is null makes this
            // constructor throw ArgumentNullException.
            Name = customer.Name;
            Surname = customer.Surname;
            Nick = customer.Nick;
            Comment = customer.Comment;
            CardNumber = customer.CardNumber;
            MarketingSource = customer.MarketingSource;
            
            Counteragent = customer.Counteragent;
            LinkedCounteragent = customer.LinkedCounteragent;
            BraratroBizId = customer.BraratroBizId;

            InBlackList = customer.InBlackList;
            BlackListReason = customer.BlackListReason;
            DateCreated = customer.DateCreated;

            LastOrderDate = customer.LastOrderDate;
            BirthDate = customer.BirthDate;
            Gender = customer.Gender;

            // The contact lists are copied, so the Set* methods below replace entries in the
            // builder's own lists and leave the source customer's sequences untouched.
            addresses = new List<Address>(customer.Addresses);
            phones = new List<Phone>(customer.Phones);
            emails = new List<Email>(customer.Emails);

            ReceivesOrderStatusNotifications = customer.ReceivesOrderStatusNotifications;
            ReceivesLoyaltySystemNotifications = customer.ReceivesLoyaltySystemNotifications;
            ReceivesPromotionalNotifications = customer.ReceivesPromotionalNotifications;

            PersonalDataConsent = customer.PersonalDataConsent;
            PersonalDataStatus = customer.PersonalDataStatus;
            ConsentDateFrom = customer.ConsentDateFrom;
            ConsentDateTo = customer.ConsentDateTo;
            ProcessingDateFrom = customer.ProcessingDateFrom;
            ProcessingDateTo = customer.ProcessingDateTo;
        }

        #region CommonEntity Members

        public ICustomerEntity ToCustomer()
        {
            // Arguments are positional and several neighbours share a type (the string fields, the
            // nullable dates, the three notification flags), so a reordering here compiles but
            // swaps values silently.
            var customer = new Data.Entities.Common.Customer(Id, Timestamp, TimestampId, IsDeleted, IsKnownToRms, Name, Surname, Nick, Comment, CardNumber, LinkedCounteragent, Counteragent, BraratroBizId, InBlackList,
                BlackListReason, DateCreated, MarketingSource, LastOrderDate, BirthDate, Gender, Emails, Addresses, Phones, ReceivesOrderStatusNotifications, 
                ReceivesLoyaltySystemNotifications, ReceivesPromotionalNotifications, PersonalDataConsent, PersonalDataStatus,
                ConsentDateFrom, ConsentDateTo, ProcessingDateFrom, ProcessingDateTo);

            // The local revision is not a constructor argument, so it is applied afterwards;
            // leaving this out would give the built customer a different revision from the
            // builder.
            customer.UpdateLocalRevision(LocalRevision);

            return customer;
        }

        #endregion

        #region ICustomerBuilder Members

        private string name;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Null is rejected so Name stays a string, matching the empty string the id
                // constructor sets.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (Equals(name, value)) return;

                name = value;
            }
        }

        public string Surname { get; set; }

        public string Nick { get; set; }

        public string Comment { get; set; }

        public string CardNumber { get; set; }

        public IMarketingSource MarketingSource { get; set; }

        private readonly List<Address> addresses;
        public IReadOnlyList<Address> Addresses => addresses;

        private readonly List<Phone> phones;
        public IReadOnlyList<Phone> Phones => phones;

        private readonly List<Email> emails;
        public IReadOnlyList<Email> Emails => emails;

        public Counteragent Counteragent { get; set; }

        public IUser LinkedCounteragent { get; set; }

        public Guid BraratroBizId { get; set; }

        public bool InBlackList { get; set; }

        public string BlackListReason { get; set; }

        public DateTime? DateCreated { get; set; }

        public DateTime? LastOrderDate { get; set; }

        public DateTime? BirthDate { get; set; }

        public Gender Gender { get; set; }


        /// <summary>
        /// Получает или задает разрешение на получение уведомлений об изменении статуса заказа.
        /// </summary>
        public bool ReceivesOrderStatusNotifications { get; set; }

        /// <summary>
        /// Получает или задает разрешение на получение уведомлений об участии в программе лояльности.
        /// </summary>
        public bool ReceivesLoyaltySystemNotifications { get; set; }

        /// <summary>
        /// Получает или задает разрешение на получение уведомлений о рекламных акциях ресторана.
        /// </summary>
		public bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>
        /// Получает или задает дату получения согласия на обработку персональных данных пользователя.
        /// </summary>
        public DateTime? ConsentDateFrom { get; set; }

        /// <summary>
        /// Получает или задает дату отзыва согласия на обработку персональных данных пользователя.
        /// </summary>
        public DateTime? ConsentDateTo { get; set; }

        /// <summary>
        /// Получает или задает дату начала обработки персональных данных пользователя.
        /// </summary>
        public DateTime? ProcessingDateFrom { get; set; }

        /// <summary>
        /// Получает или задает дату окончания обработки персональных данных пользователя.
        /// </summary>
        public DateTime? ProcessingDateTo { get; set; }

        /// <summary>
        /// Получает или задает согласие на обработку персональных данных.
        /// </summary>
        public bool? PersonalDataConsent { get; set; }

        /// <summary>
        /// Получает или задает текущий статус обработки персональных данных пользователя.
        /// </summary>
        public PersonalDataStatus PersonalDataStatus { get; set; }

        /// <summary>
        /// Replaces all addresses with the normalized sequence; a null sequence throws
        /// ArgumentNullException.
        /// </summary>
        public void SetAddresses(IEnumerable<Address> newAddresses, int? mainAddressIndex = null)
        {
            if (newAddresses == null)
            {
                throw new ArgumentNullException(nameof(newAddresses));
            }

            addresses.Set(newAddresses.Normalize());

            // The main flag is only reassigned when the index is 0 or greater and below
            // the count after normalization. With 3 addresses, index 2 marks the third as main and
            // clears the other two; null or 3 leaves the flags as they came in.
            if (mainAddressIndex != null && mainAddressIndex.Value >= 0 && mainAddressIndex.Value < addresses.Count)
            {
                for (int i = 0; i < addresses.Count; ++i)
                {
                    addresses[i] = addresses[i].SetIsMainFlag(i == mainAddressIndex.Value);
                }
            }
        }

        /// <summary>
        /// Same rules as SetAddresses: null throws, and only an index from 0 to Count - 1 reassigns
        /// the main flag.
        /// </summary>
        public void SetEmails(IEnumerable<Email> newEmails, int? mainEmailIndex = null)
        {
            if (newEmails == null)
            {
                throw new ArgumentNullException(nameof(newEmails));
            }

            emails.Set(newEmails.Normalize());

            if (mainEmailIndex != null && mainEmailIndex >= 0 && mainEmailIndex < emails.Count)
            {
                for (int i = 0; i < emails.Count; ++i)
                {
                    emails[i] = emails[i].SetIsMainFlag(i == mainEmailIndex.Value);
                }
            }
        }

        /// <summary>
        /// Same rules as SetAddresses: null throws, and only an index from 0 to Count - 1 reassigns
        /// the main flag.
        /// </summary>
        public void SetPhones(IEnumerable<Phone> newPhones, int? mainPhoneIndex = null)
        {
            if (newPhones == null)
            {
                throw new ArgumentNullException(nameof(newPhones));
            }

            phones.Set(newPhones.Normalize());

            if (mainPhoneIndex != null && mainPhoneIndex >= 0 && mainPhoneIndex < phones.Count)
            {
                for (int i = 0; i < phones.Count; ++i)
                {
                    phones[i] = phones[i].SetIsMainFlag(i == mainPhoneIndex.Value);
                }
            }
        }

        #endregion
    }
}
