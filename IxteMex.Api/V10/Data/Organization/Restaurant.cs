/*
 * Holds a restaurant's settings in one serializable object: department identity, address and legal
 * details, currency settings, rounding and order rules, CRM identifiers, course names and display
 * options. GetObjectData writes every property under a key equal to its name, and the private
 * constructor reads each key back with a cast to the property's type. Nested values such as
 * Currency, LegalAddressDetailed and CourseCustomNames are added as objects, so the formatter
 * carries their own graphs. Unlike the Entity-derived types here, its identifier DepartmentId is
 * an ordinary property serialized like the rest.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10.Data.Organization
{
    using IRestaurant = IxteMex.Api.Data.Organization.IRestaurant;

    [Serializable]
	sealed class Restaurant : IRestaurant
	{
		/// <summary>
		/// The parameterless constructor leaves everything at defaults; callers fill in the
		/// properties through the public setters.
		/// </summary>
		public Restaurant()
		{
		}

		public Guid DepartmentId { get; set; }
		public string DepartmentCode { get; set; }
		public string Name { get; set; }
		public string Address { get; set; }
		public ICurrencySettings Currency { get; set; }
		public bool IsRoundingDownOrderSum { get; set; }
		public bool IsRoundingPricePerUnit { get; set; }
		public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }
		public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }
		public bool UsePersonalRoles { get; set; }
		/// <summary>
		/// Nullable: when unset, AddValue stores null and the int? cast on read gives null again,
		/// so an absent CRM id survives the round trip.
		/// </summary>
		public int? CrmId { get; set; }
		public string BraratroUid { get; set; }
		public string CompanyName { get; set; }
		public string LegalName { get; set; }
		public string LegalAddress { get; set; }
		/// <summary>
		/// LegalAddress (a string) and LegalAddressDetailed are separate keys. In the constructor's
		/// cast to LegalAddress, the name resolves to the type, not to the string property of the
		/// same name.
		/// </summary>
		public LegalAddress LegalAddressDetailed { get; set; }
		public string TaxId { get; set; }
		public string AccountingReasonCode { get; set; }
		public string RegistrationNumber { get; set; }
		public bool DisplayRelativeNumberOfModifiers { get; set; }
		/// <summary>
		/// Declared as an interface, so the concrete dictionary behind it is what gets serialized.
		/// On read it is cast back only to IReadOnlyDictionary&lt;int, string&gt;.
		/// </summary>
		public IReadOnlyDictionary<int, string> CourseCustomNames { get; set; }
		public FractionalProductAmountMode FractionalProductAmountMode { get; set; }
		public AddressShowTypeSettings AddressShowTypeSettings { get; set; }
		public bool PackedStatusOnCookingEnabled { get; set; }

		#region Serialization

		/// <summary>
		/// The LinkDemand limits direct callers to code holding the serialization-formatter
		/// permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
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

		/// <summary>
		/// Reads are by name, so their order need not match GetObjectData. All 24 keys must be
		/// present, though, or GetValue throws SerializationException, and a new property needs
		/// lines on both sides.
		/// </summary>
		private Restaurant(SerializationInfo info, StreamingContext context)
		{
			DepartmentId = (Guid)info.GetValue("DepartmentId", typeof(Guid));
		    DepartmentCode = (string)info.GetValue("DepartmentCode", typeof(string));
			Name = (string)info.GetValue("Name", typeof(string));
			Address = (string)info.GetValue("Address", typeof(string));
			Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
            // The bool and Guid casts unbox directly and throw on a null entry, while the string,
            // interface and int? reads accept null.
            IsRoundingDownOrderSum = (bool)info.GetValue("IsRoundingDownOrderSum", typeof(bool));
		    IsRoundingPricePerUnit = (bool)info.GetValue("IsRoundingPricePerUnit", typeof(bool));
		    OrderTypeFillRequirements = (OrderTypeFillRequirements)info.GetValue("OrderTypeFillRequirements", typeof(OrderTypeFillRequirements));
		    CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession)info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
		    UsePersonalRoles = (bool)info.GetValue("UsePersonalRoles", typeof(bool));
		    CrmId = (int?)info.GetValue("CrmId", typeof(int?));
		    BraratroUid = (string)info.GetValue("BraratroUid", typeof(string));
		    CompanyName = (string)info.GetValue("CompanyName", typeof(string));
		    LegalName = (string)info.GetValue("LegalName", typeof(string));
		    LegalAddress = (string)info.GetValue("LegalAddress", typeof(string));
		    LegalAddressDetailed = (LegalAddress)info.GetValue("LegalAddressDetailed", typeof(LegalAddress));
		    TaxId = (string)info.GetValue("TaxId", typeof(string));
		    AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
		    RegistrationNumber = (string)info.GetValue("RegistrationNumber", typeof(string));
		    DisplayRelativeNumberOfModifiers = (bool)info.GetValue("DisplayRelativeNumberOfModifiers", typeof(bool));
		    CourseCustomNames = (IReadOnlyDictionary<int,string>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int,string>));
		    FractionalProductAmountMode = (FractionalProductAmountMode)info.GetValue("FractionalProductAmountMode", typeof(FractionalProductAmountMode));
		    AddressShowTypeSettings = (AddressShowTypeSettings)info.GetValue("AddressShowTypeSettings", typeof(AddressShowTypeSettings));
		    PackedStatusOnCookingEnabled = (bool)info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
        }

		#endregion
	}
}
