/*
 * Describes one restaurant: department identity, name and address, currency settings, rounding and
 * order rules, legal and tax details, display options and course names. It has no identity base
 * class, so every value, DepartmentId included, is a plain property. GetObjectData writes each
 * property and the private constructor reads it back under the same key string. The twenty-four
 * keys must stay in step between both methods: a key that is read but never written makes GetValue
 * throw SerializationException, and a key that is written but never read is silently ignored.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
    internal sealed class Restaurant : IRestaurant, ISerializable
    {
        public Restaurant() {}

        public Guid DepartmentId { get; set; }

        public string DepartmentCode { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// The currency settings object is written as part of this restaurant's graph, so restoring
        /// a restaurant also restores its currency formatting.
        /// </summary>
        public ICurrencySettings Currency { get; set; }

        public bool IsRoundingDownOrderSum { get; set; }

        public bool IsRoundingPricePerUnit { get; set; }

        public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

        public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

        public bool UsePersonalRoles { get; set; }

        /// <summary>
        /// Nullable, so "no CRM id" is a state distinct from zero.
        /// </summary>
        public int? CrmId { get; set; }

        public string BraratroUid { get; set; }

        public string CompanyName { get; set; }

        public string LegalName { get; set; }

        public string LegalAddress { get; set; }

        /// <summary>
        /// The string LegalAddress property and the LegalAddress type share a name. In type
        /// positions, such as this declaration and the cast in the constructor, the name resolves
        /// to the type; elsewhere it resolves to the property.
        /// </summary>
        public LegalAddress LegalAddressDetailed { get; set; }

        public string TaxId { get; set; }

        public string AccountingReasonCode { get; set; }

        public string RegistrationNumber { get; set; }

        public bool DisplayRelativeNumberOfModifiers { get; set; }

        /// <summary>
        /// Maps integer keys to custom course names. The formatter writes the runtime dictionary
        /// object behind this interface, so that object's type must be serializable.
        /// </summary>
        public IReadOnlyDictionary<int, string> CourseCustomNames { get; set; }

        public FractionalProductAmountMode FractionalProductAmountMode { get; set; }

        public AddressShowTypeSettings AddressShowTypeSettings { get; set; }

        public bool PackedStatusOnCookingEnabled { get; set; }

        #region Serialization

        private Restaurant(SerializationInfo info, StreamingContext context)
        {
            DepartmentId = (Guid)info.GetValue("DepartmentId", typeof(Guid));
            DepartmentCode = (string)info.GetValue("DepartmentCode", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
            Address = (string)info.GetValue("Address", typeof(string));
            Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
            // IsRoundingDownOrderSum and IsRoundingPricePerUnit are independent flags, each read
            // by its own key.
            IsRoundingDownOrderSum = (bool) info.GetValue("IsRoundingDownOrderSum", typeof (bool));
            IsRoundingPricePerUnit = (bool)info.GetValue("IsRoundingPricePerUnit", typeof(bool));
            OrderTypeFillRequirements = (OrderTypeFillRequirements)info.GetValue("OrderTypeFillRequirements", typeof(OrderTypeFillRequirements));
            CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession)info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
            UsePersonalRoles = (bool)info.GetValue("UsePersonalRoles", typeof(bool));
            // A boxed null comes back as null and a stored number comes back as a boxed int. The
            // cast to int? accepts both, so CrmId round-trips with or without a value.
            CrmId = (int?)info.GetValue("CrmId", typeof(int?));
            BraratroUid = (string)info.GetValue("BraratroUid", typeof(string));
            CompanyName = (string)info.GetValue("CompanyName", typeof(string));
            LegalName = (string)info.GetValue("LegalName", typeof(string));
            LegalAddress = (string)info.GetValue("LegalAddress", typeof(string));
            // Here LegalAddress in the cast names the type, so the detailed address object is
            // restored, not the string property.
            LegalAddressDetailed = (LegalAddress)info.GetValue("LegalAddressDetailed", typeof(LegalAddress));
            TaxId = (string)info.GetValue("TaxId", typeof(string));
            AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
            RegistrationNumber = (string)info.GetValue("RegistrationNumber", typeof(string));
            DisplayRelativeNumberOfModifiers = (bool)info.GetValue("DisplayRelativeNumberOfModifiers", typeof(bool));
            // A null dictionary is written and restored as null.
            CourseCustomNames = (IReadOnlyDictionary<int, string>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int, string>));
            FractionalProductAmountMode = (FractionalProductAmountMode)info.GetValue("FractionalProductAmountMode", typeof(FractionalProductAmountMode));
            AddressShowTypeSettings = (AddressShowTypeSettings) info.GetValue("AddressShowTypeSettings", typeof(AddressShowTypeSettings));
            PackedStatusOnCookingEnabled = (bool)info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checking info before any AddValue call keeps a null argument from surfacing as a
            // NullReferenceException partway through.
            if (info == null)
                throw new ArgumentNullException("info");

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
            // AddValue receives the int? boxed: null when there is no CRM id, otherwise the int
            // itself.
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
