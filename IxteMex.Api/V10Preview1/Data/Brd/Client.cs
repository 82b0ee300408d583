/*
 * Holds a customer record (names, contact lists, blacklist flag, consent and notification
 * settings, linked references) as an entity keyed by a Guid, and serializes it by hand.
 * GetObjectData writes each property under a fixed string key, and the private constructor reads
 * the same keys back when a formatter rebuilds an instance, so each key must stay identical in
 * both places. The extern alias takes the interfaces and base entity from the separately
 * referenced API assembly, so this class implements that assembly's contracts.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Because the class implements ISerializable, formatters go through GetObjectData and the
    /// (SerializationInfo, StreamingContext) constructor instead of copying fields, so a property
    /// left out of either method is lost on a round trip.
    /// </summary>
    [Serializable]
    internal sealed class Client : Api.Data.Entity, IClient, ISerializable
    {
        /// <summary>
        /// Only the identifier is set here; the other properties keep their defaults (null strings,
        /// lists and dates, false flags, zero Revision) until assigned.
        /// </summary>
        public Client(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string Nick { get; set; }

        public string Comment { get; set; }

        public string CardNumber { get; set; }

        public bool InBlacklist { get; set; }

        public string BlacklistReason { get; set; }

        /// <summary>
        /// Addresses, Phones and Emails have internal setters, so only code in this assembly, such
        /// as the serialization constructor, can replace these lists; the formatter also needs the
        /// concrete list behind each one to be serializable.
        /// </summary>
        public IReadOnlyList<IAddress> Addresses { get; internal set; }

        /// <summary>
        /// Stored as given: nothing in this class checks it against the length of Addresses, so a
        /// null or out-of-range index survives serialization unchanged.
        /// </summary>
        public int? MainAddressIndex { get; set; }

        public IReadOnlyList<IPhone> Phones { get; internal set; }

        public IReadOnlyList<IEmail> Emails { get; internal set; }

        public IMarketingSource MarketingSource { get; set; }

        public Guid BraratroBizId { get; set; }

        public DateTime? DateCreated { get; set; }

        public IUser LinkedCounteragent { get; set; }

        public int Revision { get; set; }

        public DateTime? BirthDate { get; set; }

        public DateTime? LastOrderDate { get; set; }

        public Gender Gender { get; set; }

        public bool? PersonalDataConsent { get; set; }

        public bool ReceivesOrderStatusNotifications { get; set; }

        public bool ReceivesLoyaltySystemNotifications { get; set; }

        public bool ReceivesPromotionalNotifications { get; set; }

        public DateTime? ConsentDateTo { get; set; }

        public DateTime? ConsentDateFrom { get; set; }

        public DateTime? ProcessingDateFrom { get; set; }

        public DateTime? ProcessingDateTo { get; set; }

        public ICounteragent Counteragent { get; set; }

        /// <summary>
        /// The Guid under "Id" is read inside the base call because the base Entity needs it before
        /// this body runs. Values are looked up by name, so the reading order need not match the
        /// writing order, but a name absent from the stream makes GetValue throw
        /// SerializationException.
        /// </summary>
        private Client(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Surname = (string)info.GetValue("Surname", typeof(string));
            Nick = (string)info.GetValue("Nick", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
            // Non-nullable value types are unboxed straight from the stored object, so the stream
            // must hold a non-null bool under this key.
            InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
            BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
            Addresses = (IReadOnlyList<IAddress>)info.GetValue("Addresses", typeof(IReadOnlyList<IAddress>));
            // A null int? is boxed to a null reference when written and comes back as null, while
            // a value such as 2 is boxed as an int and unboxes to int? 2.
            MainAddressIndex = (int?)info.GetValue("MainAddressIndex", typeof(int?));
            Phones = (IReadOnlyList<IPhone>)info.GetValue("Phones", typeof(IReadOnlyList<IPhone>));
            Emails = (IReadOnlyList<IEmail>)info.GetValue("Emails", typeof(IReadOnlyList<IEmail>));
            MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
            BraratroBizId = (Guid)info.GetValue("BraratroBizId", typeof(Guid));
            DateCreated = (DateTime?)info.GetValue("DateCreated", typeof(DateTime?));
            LinkedCounteragent = (IUser)info.GetValue("LinkedCounteragent", typeof(IUser));
            Revision = (int)info.GetValue("Revision", typeof(int));
            BirthDate = (DateTime?)info.GetValue("BirthDate", typeof(DateTime?));
            LastOrderDate = (DateTime?)info.GetValue("LastOrderDate", typeof(DateTime?));
            // The enum is stored boxed with its own type, so stored values keep their meaning only
            // while the Gender numbering stays the same.
            Gender = (Gender)info.GetValue("Gender", typeof(Gender));
            PersonalDataConsent = (bool?)info.GetValue("PersonalDataConsent", typeof(bool?));
            ReceivesOrderStatusNotifications = (bool)info.GetValue("ReceivesOrderStatusNotifications", typeof(bool));
            ReceivesLoyaltySystemNotifications = (bool)info.GetValue("ReceivesLoyaltySystemNotifications", typeof(bool));
            ReceivesPromotionalNotifications = (bool)info.GetValue("ReceivesPromotionalNotifications", typeof(bool));
            ConsentDateTo = (DateTime?)info.GetValue("ConsentDateTo", typeof(DateTime?));
            ConsentDateFrom = (DateTime?)info.GetValue("ConsentDateFrom", typeof(DateTime?));
            ProcessingDateFrom = (DateTime?)info.GetValue("ProcessingDateFrom", typeof(DateTime?));
            ProcessingDateTo = (DateTime?)info.GetValue("ProcessingDateTo", typeof(DateTime?));
            Counteragent = (ICounteragent)info.GetValue("Counteragent", typeof(ICounteragent));
        }

        /// <summary>
        /// Under code access security the LinkDemand limits direct callers to code holding the
        /// SerializationFormatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // Id comes from the base Entity and is written under the key the serialization
            // constructor reads to rebuild the base.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Surname", Surname);
            info.AddValue("Nick", Nick);
            info.AddValue("Comment", Comment);
            info.AddValue("CardNumber", CardNumber);
            info.AddValue("InBlacklist", InBlacklist);
            info.AddValue("BlacklistReason", BlacklistReason);
            info.AddValue("Addresses", Addresses);
            info.AddValue("MainAddressIndex", MainAddressIndex);
            info.AddValue("Phones", Phones);
            info.AddValue("Emails", Emails);
            info.AddValue("MarketingSource", MarketingSource);
            info.AddValue("BraratroBizId", BraratroBizId);
            info.AddValue("DateCreated", DateCreated);
            info.AddValue("LinkedCounteragent", LinkedCounteragent);
            info.AddValue("Revision", Revision);
            info.AddValue("BirthDate", BirthDate);
            info.AddValue("LastOrderDate", LastOrderDate);
            info.AddValue("Gender", Gender);
            info.AddValue("PersonalDataConsent", PersonalDataConsent);
            info.AddValue("ReceivesOrderStatusNotifications", ReceivesOrderStatusNotifications);
            info.AddValue("ReceivesLoyaltySystemNotifications", ReceivesLoyaltySystemNotifications);
            info.AddValue("ReceivesPromotionalNotifications", ReceivesPromotionalNotifications);
            info.AddValue("ConsentDateTo", ConsentDateTo);
            info.AddValue("ConsentDateFrom", ConsentDateFrom);
            info.AddValue("ProcessingDateFrom", ProcessingDateFrom);
            info.AddValue("ProcessingDateTo", ProcessingDateTo);
            info.AddValue("Counteragent", Counteragent);
        }
    }
}
