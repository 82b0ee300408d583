/*
 * Carries a restaurant's department, naming, currency, rounding, legal and display settings, and
 * round-trips all twenty-four properties through custom serialization. GetObjectData writes each
 * property under a key equal to its name, and the private constructor reads the same keys back.
 * Adding a property therefore means adding it in both places with the same key and type.
 * Reference-typed values such as Currency and CourseCustomNames are stored as objects, so the
 * nested settings travel with the restaurant.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Settings;
using DataTransferObjects = IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using CanDeleteOrdersOutOfCafeSession = IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.CanDeleteOrdersOutOfCafeSession;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class Restaurant : IRestaurant
    {
        public Restaurant()
        {
        }

        /// <summary>
        /// DepartmentId is a Guid and is never null. A default-constructed restaurant carries
        /// Guid.Empty until the id is set.
        /// </summary>
        public Guid DepartmentId { get; set; }

        public string DepartmentCode { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public ICurrencySettings Currency { get; set; }

        /// <summary>
        /// The two rounding flags are independent booleans. This class stores them as set and
        /// applies no rounding itself.
        /// </summary>
        public bool IsRoundingDownOrderSum { get; set; }

        public bool IsRoundingPricePerUnit { get; set; }

        public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

        public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

        public bool UsePersonalRoles { get; set; }

        /// <summary>
        /// Because the id is nullable, an absent value survives the round trip: null is written as
        /// a null entry and read back as null, while 42 is written boxed and cast back to 42.
        /// </summary>
        public int? CrmId { get; set; }

        public string BraratroUid { get; set; }

        public string CompanyName { get; set; }

        public string LegalName { get; set; }

        public string LegalAddress { get; set; }

        /// <summary>
        /// The type is qualified with the extern alias because, inside this class, the bare name
        /// LegalAddress refers to the string property above rather than to the type.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.LegalAddress LegalAddressDetailed { get; set; }

        public string TaxId { get; set; }

        public string AccountingReasonCode { get; set; }

        public string RegistrationNumber { get; set; }

        public bool DisplayRelativeNumberOfModifiers { get; set; }

        /// <summary>
        /// The dictionary object is written as is, so its concrete type must be one the formatter
        /// can serialize. A null map round-trips as null.
        /// </summary>
        public IReadOnlyDictionary<int, string> CourseCustomNames { get; set; }

        /// <summary>
        /// The name is qualified because the Assortment namespace is not imported by this file's
        /// using directives.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.FractionalProductAmountMode FractionalProductAmountMode { get; set;}

        public AddressShowTypeSettings AddressShowTypeSettings { get; set; }

        public bool PackedStatusOnCookingEnabled { get; set; }

        #region Serialization

        private Restaurant(SerializationInfo info, StreamingContext context)
        {
            DepartmentId = (Guid)info.GetValue("DepartmentId", typeof (Guid));
            DepartmentCode = (string)info.GetValue("DepartmentCode", typeof (string));
            Name = (string)info.GetValue("Name", typeof (string));
            Address = (string) info.GetValue("Address", typeof (string));
            // Currency is written as the settings object itself, so it is serialized by its own
            // rules rather than flattened into this restaurant's keys.
            Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
            IsRoundingDownOrderSum = (bool)info.GetValue("IsRoundingDownOrderSum", typeof(bool));
            IsRoundingPricePerUnit = (bool)info.GetValue("IsRoundingPricePerUnit", typeof(bool));
            OrderTypeFillRequirements = (OrderTypeFillRequirements)info.GetValue("OrderTypeFillRequirements", typeof(OrderTypeFillRequirements));
            CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession)info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
            UsePersonalRoles = (bool)info.GetValue("UsePersonalRoles", typeof(bool));
            CrmId = (int?)info.GetValue("CrmId", typeof(int?));
            BraratroUid = (string)info.GetValue("BraratroUid", typeof(string));
            CompanyName = (string)info.GetValue("CompanyName", typeof(string));
            LegalName = (string)info.GetValue("LegalName", typeof(string));
            // The plain LegalAddress string and LegalAddressDetailed are separate entries. Nothing
            // keeps the two in agreement.
            LegalAddress = (string)info.GetValue("LegalAddress", typeof(string));
            LegalAddressDetailed = (IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.LegalAddress)info.GetValue("LegalAddressDetailed", typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.LegalAddress));
            TaxId = (string)info.GetValue("TaxId", typeof(string));
            AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
            RegistrationNumber = (string)info.GetValue("RegistrationNumber", typeof(string));
            DisplayRelativeNumberOfModifiers = (bool)info.GetValue("DisplayRelativeNumberOfModifiers", typeof(bool));
            CourseCustomNames = (IReadOnlyDictionary<int, string>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int, string>));
            FractionalProductAmountMode = (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.FractionalProductAmountMode)info.GetValue("FractionalProductAmountMode", typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.FractionalProductAmountMode));
            AddressShowTypeSettings = (AddressShowTypeSettings)info.GetValue("AddressShowTypeSettings", typeof(AddressShowTypeSettings));            
            PackedStatusOnCookingEnabled = (bool)info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys are written in the order the constructor reads them, but SerializationInfo
            // looks entries up by name, so the order carries no meaning. A key missing from the
            // stream makes the constructor throw SerializationException.
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("DepartmentId", DepartmentId);
            info.AddValue("DepartmentCode", DepartmentCode);
            info.AddValue("Name", Name);
            info.AddValue("Address", Address);
            info.AddValue("Currency", Currency);
            info.AddValue("IsRoundingDownOrderSum", IsRoundingDownOrderSum);
            info.AddValue("IsRoundingPricePerUnit", IsRoundingPricePerUnit);
            info.AddValue("OrderTypeFillRequirements", OrderTypeFillRequirements);
            info.AddValue("CanDeleteOrdersOutOfCafeSession", CanDeleteOrdersOutOfCafeSession);
            info.AddValue("UsePersonalRoles", UsePersonalRoles);
            info.AddValue("CrmId", CrmId);
            info.AddValue("BraratroUid", BraratroUid);
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("LegalName", LegalName);
            info.AddValue("LegalAddress", LegalAddress);
            info.AddValue("LegalAddressDetailed", LegalAddressDetailed);
            info.AddValue("TaxId", TaxId);
            info.AddValue("AccountingReasonCode", AccountingReasonCode);
            info.AddValue("RegistrationNumber", RegistrationNumber);
            info.AddValue("DisplayRelativeNumberOfModifiers", DisplayRelativeNumberOfModifiers);
            info.AddValue("CourseCustomNames", CourseCustomNames);
            info.AddValue("FractionalProductAmountMode", FractionalProductAmountMode);
            info.AddValue("AddressShowTypeSettings", AddressShowTypeSettings);
            info.AddValue("PackedStatusOnCookingEnabled", PackedStatusOnCookingEnabled);
        }

        #endregion
    }
}
