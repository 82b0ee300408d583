/*
 * Data contract for a customer record, listed in EntitiesResponse.Customers. It flattens the
 * linked counteragent's details into Counteragent-prefixed strings and nests addresses, phones and
 * emails as arrays of the other contracts in this namespace. The class holds only auto-properties
 * with no validation, so any rule on the values lies with the code that fills or reads it.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Services.CommonEntities.ServiceContracts
{
    [DataContract]
    internal sealed class Customer
    {
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Timestamp and TimestampId come as a pair with the same form as on Street. This contract
        /// only carries them and never compares them.
        /// </summary>
        [DataMember]
        public long Timestamp { get; set; }

        [DataMember]
        public Guid TimestampId { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public bool IsKnownToRms { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Surname { get; set; }

        [DataMember]
        public string Nick { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public string CardNumber { get; set; }

        /// <summary>
        /// LinkedCounteragentId is nullable, so a customer may have no counteragent. The
        /// Counteragent-prefixed strings that follow are separate members, and nothing here ties
        /// them to that id.
        /// </summary>
        [DataMember]
        public Guid? LinkedCounteragentId { get; set; }

        [DataMember]
        public string CounteragentName { get; set; }

        [DataMember]
        public string CounteragentAccountingReasonCode { get; set; }

        [DataMember]
        public string CounteragentCode { get; set; }

        [DataMember]
        public string CounteragentRecipientCode { get; set; }

        [DataMember]
        public string CounteragentAddress { get; set; }

        [DataMember]
        public string CounteragentFullAddressPostCode { get; set; }

        [DataMember]
        public string CounteragentFullAddressCountry { get; set; }

        [DataMember]
        public string CounteragentFullAddressRegion { get; set; }

        [DataMember]
        public string CounteragentFullAddressCity { get; set; }

        [DataMember]
        public string CounteragentFullAddressStreet { get; set; }

        [DataMember]
        public string CounteragentFullAddressHouse { get; set; }

        [DataMember]
        public string CounteragentPublicOrganizationProjectCode { get; set; }

        [DataMember]
        public string CounteragentPublicOrganizationTenderCode { get; set; }

        [DataMember]
        public string CounteragentFinanciallyResponsiblePerson { get; set; }

        /// <summary>
        /// BraratroBizId is a non-nullable Guid, so it reads as Guid.Empty when unset.
        /// </summary>
        [DataMember]
        public Guid BraratroBizId { get; set; }

        [DataMember]
        public bool InBlackList { get; set; }

        [DataMember]
        public string BlackListReason { get; set; }

        [DataMember]
        public DateTime? DateCreated { get; set; }

        [DataMember]
        public Guid? MarketingSourceId { get; set; }

        /// <summary>
        /// The three collections wrap AddressDto, Phone and Email in ProtoArray, and each element
        /// carries its own IsMain flag.
        /// </summary>
        [DataMember]
        public ProtoArray<AddressDto> Addresses { get; set; }

        [DataMember]
        public ProtoArray<Phone> Phones { get; set; }

        [DataMember]
        public ProtoArray<Email> Emails { get; set; }

        [DataMember]
        public DateTime? LastOrderDate { get; set; }

        [DataMember]
        public DateTime? BirthDate { get; set; }

        [DataMember]
        public Gender Gender { get; set; }

        [DataMember]
        public bool ReceivesOrderStatusNotifications { get; set; }

        [DataMember]
        public bool ReceivesLoyaltySystemNotifications { get; set; }

        [DataMember]
        public bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>
        /// PersonalDataConsent is a nullable bool, so it can be true, false or unset.
        /// PersonalDataStatus and the four date bounds after it are independent members, with no
        /// check here that they agree.
        /// </summary>
        [DataMember]
        public bool? PersonalDataConsent { get; set; }

        [DataMember]
        public PersonalDataStatus PersonalDataStatus { get; set; }

        [DataMember]
        public DateTime? ConsentDateFrom { get; set; }

        [DataMember]
        public DateTime? ConsentDateTo { get; set; }

        [DataMember]
        public DateTime? ProcessingDateFrom { get; set; }

        [DataMember]
        public DateTime? ProcessingDateTo { get; set; }
    }
}
