/*
 * Describes one restaurant department: its id and code, display and legal details, currency
 * settings, rounding and order-handling options, CRM and other identifiers, custom course names
 * and display modes. It is not an Entity, so DepartmentId is an ordinary serialized property
 * rather than a base-class id. GetObjectData writes all twenty-three properties under their own
 * names, and the private constructor reads them back by the same names. Those strings are
 * therefore the stored format: renaming one on only one side breaks reading, while the order of
 * the calls does not matter.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class Restaurant : IRestaurant, ISerializable
    {
        public Restaurant()
        {
        }

        public Guid DepartmentId { get; set; }

        public string DepartmentCode { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Holds an ICurrencySettings object such as CurrencySettings, which is serialized as a
        /// nested object together with this restaurant.
        /// </summary>
        public ICurrencySettings Currency { get; set; }

        public bool IsRoundingDownOrderSum { get; set; }

        public bool IsRoundingPricePerUnit { get; set; }

        public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

        public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

        public bool UsePersonalRoles { get; set; }

        /// <summary>
        /// Nullable. When CrmId is null, null is stored and the int? cast reads back null; when it
        /// is 42, a boxed 42 is stored and unboxes back to 42.
        /// </summary>
        public int? CrmId { get; set; }

        public string BraratroUid { get; set; }

        public string CompanyName { get; set; }

        public string LegalName { get; set; }

        public string LegalAddress { get; set; }

        /// <summary>
        /// LegalAddress is a plain string, while this property holds the structured LegalAddress
        /// value. The two are stored under separate keys, and nothing here keeps them in agreement.
        /// </summary>
        public LegalAddress LegalAddressDetailed { get; set; }

        public string TaxId { get; set; }

        public string AccountingReasonCode { get; set; }

        public string RegistrationNumber { get; set; }

        public bool DisplayRelativeNumberOfModifiers { get; set; }

        /// <summary>
        /// Maps course numbers to custom names. The dictionary is written as one object, so its
        /// runtime type must be serializable by the formatter.
        /// </summary>
        public IReadOnlyDictionary<int, string> CourseCustomNames { get; set; }

        public FractionalProductAmountMode FractionalProductAmountMode { get; set; }

        public AddressShowTypeSettings AddressShowTypeSettings { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// GetValue throws SerializationException when any key is missing, so stored data that
        /// lacks any of the twenty-three names cannot be read by this constructor.
        /// </summary>
        private Restaurant(SerializationInfo info, StreamingContext context)
        {
            DepartmentId = (Guid) info.GetValue("DepartmentId", typeof(Guid));
            DepartmentCode = (string) info.GetValue("DepartmentCode", typeof(string));
            Name = (string) info.GetValue("Name", typeof(string));
            Address = (string) info.GetValue("Address", typeof(string));
            // The currency object comes back as whatever the formatter rebuilt for this entry, and
            // as null if null was written.
            Currency = (ICurrencySettings) info.GetValue("Currency", typeof(ICurrencySettings));
            IsRoundingDownOrderSum = (bool) info.GetValue("IsRoundingDownOrderSum", typeof(bool));
            IsRoundingPricePerUnit = (bool) info.GetValue("IsRoundingPricePerUnit", typeof(bool));
            OrderTypeFillRequirements = (OrderTypeFillRequirements) info.GetValue("OrderTypeFillRequirements",
                typeof(OrderTypeFillRequirements));
            CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession) info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
            UsePersonalRoles = (bool) info.GetValue("UsePersonalRoles", typeof(bool));
            CrmId = (int?)info.GetValue("CrmId", typeof(int?));
            BraratroUid = (string)info.GetValue("BraratroUid", typeof(string));
            CompanyName = (string) info.GetValue("CompanyName", typeof(string));
            LegalName = (string) info.GetValue("LegalName", typeof(string));
            LegalAddress = (string) info.GetValue("LegalAddress", typeof(string));
            LegalAddressDetailed = (LegalAddress) info.GetValue("LegalAddressDetailed", typeof(LegalAddress));
            TaxId = (string) info.GetValue("TaxId", typeof(string));
            AccountingReasonCode = (string) info.GetValue("AccountingReasonCode", typeof(string));
            RegistrationNumber = (string)info.GetValue("RegistrationNumber", typeof(string));
            DisplayRelativeNumberOfModifiers = (bool)info.GetValue("DisplayRelativeNumberOfModifiers", typeof(bool));
            // If the stored dictionary is itself ISerializable, as Dictionary<TKey, TValue> is,
            // its entries may be filled in only after deserialization finishes. That is why this
            // constructor only keeps the reference and does not read from it.
            CourseCustomNames = (IReadOnlyDictionary<int, string>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int, string>));
            FractionalProductAmountMode = (FractionalProductAmountMode)info.GetValue("FractionalProductAmountMode", typeof(FractionalProductAmountMode));
            AddressShowTypeSettings = (AddressShowTypeSettings) info.GetValue("AddressShowTypeSettings", typeof(AddressShowTypeSettings));

        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Every key here must be unique and must match a GetValue call in the constructor; a
            // duplicate name throws SerializationException.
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
            // A null CrmId stores a null entry rather than leaving the key out, so the
            // constructor's GetValue still finds "CrmId".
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
            // Written by reference as part of the same object graph, so the entries present when
            // serialization runs are the ones stored.
            info.AddValue("CourseCustomNames", CourseCustomNames);
            info.AddValue("FractionalProductAmountMode", FractionalProductAmountMode);
            info.AddValue("AddressShowTypeSettings", AddressShowTypeSettings);

        }

        #endregion


    }
}
