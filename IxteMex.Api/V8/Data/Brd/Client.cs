/*
 * Holds a client record as a set of settable properties and makes it serializable through
 * ISerializable. GetObjectData writes each property under a string key, and the private
 * constructor reads the same keys back to rebuild the object. The Id goes through the Entity base
 * constructor, so it is read before any property is assigned. Every key written needs a matching
 * read with the same name and type; a key renamed on only one side makes GetValue throw a
 * SerializationException for that stream. Lists and referenced objects such as the marketing
 * source and counteragents are serialized as part of the same object graph.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using System.Runtime.Serialization;
using IxteMex.Api.V8.Editors;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Brd
{
    /// <summary>
    /// The Serializable attribute plus ISerializable means the formatter calls GetObjectData
    /// instead of copying fields, and finds the private constructor taking SerializationInfo and
    /// StreamingContext by its signature when rebuilding.
    /// </summary>
    [Serializable]
    internal sealed class Client : Entity, IClient, ISerializable
    {
        /// <summary>
        /// Sets only the Id; every other property keeps its default of null, false, zero or
        /// Guid.Empty until assigned.
        /// </summary>
        public Client(Guid id) : base(id) {
        }

        public string Name { get; set; }
        public string Surname { get; set; }
        public string Nick { get; set; }
        public string Comment { get; set; }
        public string CardNumber { get; set; }
        public bool InBlacklist { get; set; }
        public string BlacklistReason { get; set; }
        /// <summary>
        /// The three lists have internal setters, so code outside this assembly can read them but
        /// not assign them; they stay null until assigned.
        /// </summary>
        public IReadOnlyList<IAddress> Addresses { get; internal set; }
        /// <summary>
        /// Nullable, so null stays distinct from 0 and is written and read back as null.
        /// </summary>
        public int? MainAddressIndex { get; set; }
        public IReadOnlyList<IPhone> Phones { get; internal set; }
        public IReadOnlyList<IEmail> Emails { get; internal set; }
        public IMarketingSource MarketingSource { get; set; }
        public Guid BraratroBizId { get; set; }
        public DateTime? DateCreated { get; set; }
        public IUser LinkedCounteragent { get; set; }
        /// <summary>
        /// Plain integer copied as-is in both directions; nothing in this class changes it.
        /// </summary>
        public int Revision { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? LastOrderDate { get; set; }
        public Gender Gender { get; set; }
        /// <summary>
        /// Three-state: null survives the round trip because it is read with typeof(bool?), unlike
        /// the plain bool notification flags below it.
        /// </summary>
        public bool? PersonalDataConsent { get; set; }
        public bool ReceivesOrderStatusNotifications { get; set; }
        public bool ReceivesLoyaltySystemNotifications { get; set; }
        public bool ReceivesPromotionalNotifications { get; set; }
        public DateTime? ConsentDateTo { get; set; }
        public DateTime? ConsentDateFrom { get; set; }
        public DateTime? ProcessingDateFrom { get; set; }
        public DateTime? ProcessingDateTo { get; set; }
        public ICounteragent Counteragent { get; set; }

        // Special deserialization constructor
        private Client(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid))) {
            // The base call has already consumed the Id key; each remaining key is read with the
            // type GetObjectData stored it as, and the cast unboxes it back.
            Name = (string)info.GetValue("Name", typeof(string));
            Surname = (string)info.GetValue("Surname", typeof(string));
            Nick = (string)info.GetValue("Nick", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
            InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
            BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
            // The list comes back as whatever concrete list object was serialized; if it does not
            // implement IReadOnlyList of IAddress, GetValue or the cast throws.
            Addresses = (IReadOnlyList<IAddress>)info.GetValue("Addresses", typeof(IReadOnlyList<IAddress>));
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
            // Stored boxed as Gender, so it unboxes straight back to the enum.
            Gender = (Gender)info.GetValue("Gender", typeof(Gender));
            PersonalDataConsent = (bool?)info.GetValue("PersonalDataConsent", typeof(bool?));
            ReceivesOrderStatusNotifications = (bool)info.GetValue("ReceivesOrderStatusNotifications", typeof(bool));
            ReceivesLoyaltySystemNotifications = (bool)info.GetValue("ReceivesLoyaltySystemNotifications", typeof(bool));
            ReceivesPromotionalNotifications = (bool)info.GetValue("ReceivesPromotionalNotifications", typeof(bool));
            ConsentDateTo = (DateTime?)info.GetValue("ConsentDateTo", typeof(DateTime?));
            ConsentDateFrom = (DateTime?)info.GetValue("ConsentDateFrom", typeof(DateTime?));
            ProcessingDateFrom = (DateTime?)info.GetValue("ProcessingDateFrom", typeof(DateTime?));
            ProcessingDateTo = (DateTime?)info.GetValue("ProcessingDateTo", typeof(DateTime?));
            // Counteragent and LinkedCounteragent use separate keys and different types,
            // ICounteragent and IUser, so one cannot stand in for the other when read.
            Counteragent = (ICounteragent)info.GetValue("Counteragent", typeof(ICounteragent));
        }

        /// <summary>
        /// The LinkDemand requires immediate callers to hold the serialization-formatter
        /// permission; it only has effect where code access security is enforced.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
        )]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Rejects a null info up front, so the failure names the parameter instead of arising
            // on the first AddValue.
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // Id comes from the Entity base and is the key the deserialization constructor reads
            // for its base call.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Surname", Surname);
            info.AddValue("Nick", Nick);
            info.AddValue("Comment", Comment);
            info.AddValue("CardNumber", CardNumber);
            info.AddValue("InBlacklist", InBlacklist);
            info.AddValue("BlacklistReason", BlacklistReason);
            // The list objects themselves are added, so their elements are serialized as part of
            // the same graph.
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

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity implementation that forwards to the inherited Id, so callers holding
        /// the object as IEntity see the same value the serializer writes.
        /// </summary>
        Guid IEntity.Id {
            get { return Id; }
        }
        #endregion
    }
}
