/*
 * Declares a mutable customer contract over Data.ICustomer and ICommonEntityData. It carries
 * settable name, card, blacklist, notification, consent and date fields, a ToCustomer conversion
 * to ICustomerEntity, and three setters that replace the address, email and phone collections in
 * one call each.
 */
using Brarovo.CashServer.Services.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Common {
    public interface ICustomerBuilder : Data.ICustomer, ICommonEntityData {
        int LocalRevision { get; set; }
        bool IsDeleted { get; set; }
        string Name { get; set; }
        string Surname { get; set; }
        string Nick { get; set; }
        string Comment { get; set; }
        string CardNumber { get; set; }
        IMarketingSource MarketingSource { get; set; }
        Counteragent Counteragent { get; set; }
        /// <summary>
        /// Typed as IUser, a different type from Counteragent on the line above.
        /// </summary>
        IUser LinkedCounteragent { get; set; }
        Guid BraratroBizId { get; set; }
        bool InBlackList { get; set; }
        string BlackListReason { get; set; }
        DateTime? DateCreated { get; set; }
        DateTime? LastOrderDate { get; set; }
        DateTime? BirthDate { get; set; }
        Gender Gender { get; set; }
        bool ReceivesOrderStatusNotifications { get; set; }
        bool ReceivesLoyaltySystemNotifications { get; set; }
        bool ReceivesPromotionalNotifications { get; set; }
        /// <summary>
        /// Nullable, so consent has three states: null, true or false.
        /// </summary>
        bool? PersonalDataConsent { get; set; }
        PersonalDataStatus PersonalDataStatus { get; set; }
        DateTime? ConsentDateFrom { get; set; }
        DateTime? ConsentDateTo { get; set; }
        DateTime? ProcessingDateFrom { get; set; }
        DateTime? ProcessingDateTo { get; set; }

        ICustomerEntity ToCustomer();

        /// <summary>
        /// The index is nullable and defaults to null, so callers may pass the collection without
        /// naming a main entry; the same holds for SetEmails and SetPhones.
        /// </summary>
        void SetAddresses(IEnumerable<Address> addresses, int? mainAddressIndex = null);
        void SetEmails(IEnumerable<Email> emails, int? mainEmailIndex = null);
        void SetPhones(IEnumerable<Phone> phones, int? mainPhoneIndex = null);
    }
}
