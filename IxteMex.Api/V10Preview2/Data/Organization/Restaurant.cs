/*
 * Collects a restaurant's organization settings in one serializable object: department identity,
 * address and legal details, currency, rounding and order rules, course names and display options.
 * It does not derive from Entity; the department Guid is an ordinary property and travels like the
 * other values. GetObjectData writes twenty-four keys named after the properties, and the private
 * constructor reads the same twenty-four back, so each key string must match between the two
 * methods, and a payload missing any of them fails to load.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class Restaurant : IRestaurant, ISerializable
	{
		#region Public properties

		/// <summary>
		/// Unlike the Entity-based types, the identifier here is a settable property rather than a
		/// constructor argument.
		/// </summary>
		public Guid DepartmentId { get; set; }

		public string DepartmentCode { get; set; }

		public string Name { get; set; }

		public string Address { get; set; }

		/// <summary>
		/// Interface-typed, so the serialized value is the concrete object assigned here, and it
		/// comes back cast to ICurrencySettings.
		/// </summary>
		public ICurrencySettings Currency { get; set; }

		public bool IsRoundingDownOrderSum { get; set; }

		public bool IsRoundingPricePerUnit { get; set; }

		public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

		public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

		public bool UsePersonalRoles { get; set; }

		/// <summary>
		/// Nullable: a missing CRM id is written as null and read back as null, while a set value
		/// such as 42 is boxed as an int and unboxes to int? unchanged.
		/// </summary>
		public int? CrmId { get; set; }

		public string BraratroUid { get; set; }

		public string CompanyName { get; set; }

		public string LegalName { get; set; }

		/// <summary>
		/// The flat string address; the structured form sits in LegalAddressDetailed.
		/// </summary>
		public string LegalAddress { get; set; }

		/// <summary>
		/// Inside this class the simple name LegalAddress refers to the string property in
		/// expressions, but to the LegalAddress type in casts and typeof, which the constructor
		/// relies on.
		/// </summary>
		public LegalAddress LegalAddressDetailed { get; set; }

		public string TaxId { get; set; }

		public string AccountingReasonCode { get; set; }

		public string RegistrationNumber { get; set; }

		public bool DisplayRelativeNumberOfModifiers { get; set; }

		/// <summary>
		/// Stored as a single object under one key; whatever dictionary type was assigned is what
		/// the reader gets back behind the read-only interface.
		/// </summary>
		public IReadOnlyDictionary<int, string> CourseCustomNames { get; set; }
		
		public FractionalProductAmountMode FractionalProductAmountMode { get; set; }
		
		public AddressShowTypeSettings AddressShowTypeSettings { get; set; }

		public bool PackedStatusOnCookingEnabled { get; set; }

		#endregion

		#region Constructors

		public Restaurant()
		{
		}

		#endregion

		#region ISerializable implementation

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("DepartmentId", DepartmentId);
			info.AddValue("DepartmentCode", DepartmentCode);
			info.AddValue("Name", Name);
			info.AddValue("Address", Address);
			// The order of these calls does not matter for reading, because the constructor looks
			// each value up by key.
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
		/// Reads each key by name; bool and enum entries are unboxed, so a null under one of those
		/// keys throws instead of defaulting.
		/// </summary>
		private Restaurant(SerializationInfo info, StreamingContext context)
		{
			DepartmentId = (Guid)info.GetValue("DepartmentId", typeof(Guid));
			DepartmentCode = (string)info.GetValue("DepartmentCode", typeof(string));
			Name = (string)info.GetValue("Name", typeof(string));
			Address = (string)info.GetValue("Address", typeof(string));
			Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
			IsRoundingDownOrderSum = (bool)info.GetValue("IsRoundingDownOrderSum", typeof(bool));
			IsRoundingPricePerUnit = (bool)info.GetValue("IsRoundingPricePerUnit", typeof(bool));
			OrderTypeFillRequirements = (OrderTypeFillRequirements)info.GetValue("OrderTypeFillRequirements", typeof(OrderTypeFillRequirements));
			CanDeleteOrdersOutOfCafeSession = (CanDeleteOrdersOutOfCafeSession)info.GetValue("CanDeleteOrdersOutOfCafeSession", typeof(CanDeleteOrdersOutOfCafeSession));
			UsePersonalRoles = (bool)info.GetValue("UsePersonalRoles", typeof(bool));
			// The cast must be to int? rather than int, or a stored null would fail to unbox.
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
			CourseCustomNames = (IReadOnlyDictionary<int, string>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int, string>));
			FractionalProductAmountMode = (FractionalProductAmountMode)info.GetValue("FractionalProductAmountMode", typeof(FractionalProductAmountMode));
			AddressShowTypeSettings = (AddressShowTypeSettings)info.GetValue("AddressShowTypeSettings", typeof(AddressShowTypeSettings));
			// A payload without this key makes GetValue throw here, so the setting cannot be
			// treated as optional without a different lookup.
			PackedStatusOnCookingEnabled = (bool) info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
		}

		#endregion
	}
}
