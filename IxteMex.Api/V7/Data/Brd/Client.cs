/*
 * Client record with identity, contact lists, loyalty and consent fields that is carried through
 * .NET custom serialization. The identity Guid belongs to Entity: the public constructor passes it
 * in, GetObjectData writes it under "Id", and the private constructor reads "Id" first so the base
 * class gets it before any other property is restored. Every other property is written and read
 * under a key equal to its name, and the two methods must list the same keys with compatible
 * types. The lists and interface-typed members are stored as whole object graphs.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V7.Data.Brd
{
    [Serializable]
    internal sealed class Client: Entity, IClient, ISerializable
    {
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
        /// The setter is internal, so only code in this assembly can replace the list. The getter
        /// returns whatever list was assigned or deserialized.
        /// </summary>
        public IReadOnlyList<IAddress> Addresses { get; internal set; }

        /// <summary>
        /// This value is nullable. A null is written as a null entry and reads back as null through
        /// the int? cast, and a value such as 2 round-trips as 2. This class does not check it
        /// against the length of Addresses.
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
        /// The base call evaluates GetValue("Id") before the body runs, so a stream without "Id"
        /// fails before any property is set. Each later GetValue throws SerializationException if
        /// its key is absent. A property added here therefore needs a matching AddValue in
        /// GetObjectData, and streams that lack the new key will not load.
        /// </summary>
        private Client(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            Surname = (string) info.GetValue("Surname", typeof(string));
            Nick = (string) info.GetValue("Nick", typeof(string));
            Comment = (string) info.GetValue("Comment", typeof(string));
            CardNumber = (string) info.GetValue("CardNumber", typeof(string));
            // The non-nullable bool and int keys are unboxed directly, so they must be present and
            // hold a value. The DateTime? and bool? keys may hold null.
            InBlacklist = (bool) info.GetValue("InBlacklist", typeof(bool));
            BlacklistReason = (string) info.GetValue("BlacklistReason", typeof(string));
            Addresses = (IReadOnlyList<IAddress>) info.GetValue("Addresses", typeof(IReadOnlyList<IAddress>));
            MainAddressIndex = (int?) info.GetValue("MainAddressIndex", typeof(int?));
            Phones = (IReadOnlyList<IPhone>) info.GetValue("Phones", typeof(IReadOnlyList<IPhone>));
            Emails = (IReadOnlyList<IEmail>) info.GetValue("Emails", typeof(IReadOnlyList<IEmail>));
            MarketingSource = (IMarketingSource) info.GetValue("MarketingSource", typeof(IMarketingSource));
            BraratroBizId = (Guid) info.GetValue("BraratroBizId", typeof(Guid));
            DateCreated = (DateTime?) info.GetValue("DateCreated", typeof(DateTime?));
            LinkedCounteragent = (IUser) info.GetValue("LinkedCounteragent", typeof(IUser));
            Revision = (int) info.GetValue("Revision", typeof(int));
            BirthDate = (DateTime?) info.GetValue("BirthDate", typeof(DateTime?));
            LastOrderDate = (DateTime?) info.GetValue("LastOrderDate", typeof(DateTime?));
            // Gender is an enum. It is stored as its enum type, and the cast restores the same
            // member.
            Gender = (Gender) info.GetValue("Gender", typeof(Gender));
            PersonalDataConsent = (bool?) info.GetValue("PersonalDataConsent", typeof(bool?));
            ReceivesOrderStatusNotifications = (bool) info.GetValue("ReceivesOrderStatusNotifications", typeof(bool));
            ReceivesLoyaltySystemNotifications =
                (bool) info.GetValue("ReceivesLoyaltySystemNotifications", typeof(bool));
            ReceivesPromotionalNotifications = (bool) info.GetValue("ReceivesPromotionalNotifications", typeof(bool));
            ConsentDateTo = (DateTime?) info.GetValue("ConsentDateTo", typeof(DateTime?));
            ConsentDateFrom = (DateTime?) info.GetValue("ConsentDateFrom", typeof(DateTime?));
            ProcessingDateFrom = (DateTime?) info.GetValue("ProcessingDateFrom", typeof(DateTime?));
            ProcessingDateTo = (DateTime?) info.GetValue("ProcessingDateTo", typeof(DateTime?));
            Counteragent = (ICounteragent) info.GetValue("Counteragent", typeof(ICounteragent));
        }

        /// <summary>
        /// A null info throws ArgumentNullException. Otherwise the method adds 29 entries, Id
        /// first, and each key matches a read in the private constructor. LinkDemand requires the
        /// direct caller to hold SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Surname", Surname);
            info.AddValue("Nick", Nick);
            info.AddValue("Comment", Comment);
            info.AddValue("CardNumber", CardNumber);
            info.AddValue("InBlacklist", InBlacklist);
            info.AddValue("BlacklistReason", BlacklistReason);
            // Lists are added as object references, so the formatter serializes each list and
            // every element in it. Each IAddress, IPhone and IEmail must therefore be of a
            // serializable type.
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
