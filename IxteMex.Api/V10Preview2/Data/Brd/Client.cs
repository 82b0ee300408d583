/*
 * Holds a client record as a property bag that implements the IClient and IClientStub interfaces
 * from the assembly referenced under the IxteMexApiV10 alias, and carries it through binary
 * serialization by hand. GetObjectData writes every property under a string key, and the private
 * constructor reads the same keys back, handing Id to the entity base before its body runs. The
 * two key lists must stay in step: a key written under one name and read under another makes
 * GetValue throw. Addresses, phones, emails, the marketing source, the linked user and the
 * counteragent travel as objects in the same serialized graph.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Sealed, so the serialization constructor and GetObjectData fully describe the stored state;
    /// no subclass can add fields that would be silently dropped.
    /// </summary>
    [Serializable]
    sealed class Client : IxteMex.Api.Data.Entity, IClient, IClientStub
    {
        /// <summary>
        /// Only the id is fixed here; every other property keeps its default until a caller sets
        /// it.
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
        /// The internal setter lets code in this assembly replace the whole list, while callers
        /// outside it only see a read-only view.
        /// </summary>
        public IReadOnlyList<IAddress> Addresses { get; internal set; }

        /// <summary>
        /// Nullable, so null means no main address is set and round-trips as null. This class
        /// stores the value as given and does not check it against the Addresses count.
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

        /// <summary>
        /// Three states survive the round trip, since null is written and read as null rather than
        /// false.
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

        #region Serialization

        /// <summary>
        /// The formatter calls this in place of the public constructor. Id is read inside the base
        /// call because base constructors run first. Each cast must match the type written: a bool
        /// key holding null would fail to unbox, while the nullable DateTime? and int? keys accept
        /// null.
        /// </summary>
        private Client(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Surname = (string)info.GetValue("Surname", typeof(string));
            Nick = (string)info.GetValue("Nick", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
            InBlacklist = (bool)info.GetValue("InBlacklist", typeof(bool));
            BlacklistReason = (string)info.GetValue("BlacklistReason", typeof(string));
            // Asks for the interface type, so whatever concrete list was written is handed back as
            // long as it is assignable to IReadOnlyList<IAddress>.
            Addresses = (IReadOnlyList<IAddress>)info.GetValue("Addresses", typeof (IReadOnlyList<IAddress>));
            MainAddressIndex = (int?)info.GetValue("MainAddressIndex", typeof(int?));
            Phones = (IReadOnlyList<IPhone>)info.GetValue("Phones", typeof (IReadOnlyList<IPhone>));
            Emails = (IReadOnlyList<IEmail>)info.GetValue("Emails", typeof(IReadOnlyList<IEmail>));
            MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
            BraratroBizId = (Guid)info.GetValue("BraratroBizId", typeof(Guid));
            DateCreated = (DateTime?)info.GetValue("DateCreated", typeof (DateTime?));
            LinkedCounteragent = (IUser)info.GetValue("LinkedCounteragent", typeof(IUser));
            Revision = (int)info.GetValue("Revision", typeof(int));
            BirthDate = (DateTime?)info.GetValue("BirthDate", typeof (DateTime?));
            LastOrderDate = (DateTime?)info.GetValue("LastOrderDate", typeof(DateTime?));
            // The enum is stored by value, so renumbering Gender members changes what older
            // serialized data reads back as.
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
        /// Under code access security, the link demand requires the immediate caller to hold the
        /// SerializationFormatter permission. Keys are looked up by name, so the order of AddValue
        /// calls does not matter, only that each name matches the constructor above.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fails fast on a missing container before any key is written, so there is never a
            // partial write.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id comes from the entity base. It must be written so the constructor can pass it
            // back to base().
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
        #endregion

        /// <summary>
        /// An explicit interface implementation that answers IEntity.Id with the Id inherited from
        /// the entity base, so both resolve to one value.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
