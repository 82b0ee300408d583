/*
 * Holds a restaurant's organization data: department identity, name and address, currency
 * settings, rounding and order rules, CRM and legal details, and custom course names. It carries
 * them through runtime serialization by hand. GetObjectData writes each property under its own
 * name, and the private constructor reads every key back, casting each value to the property's
 * type. Nested objects such as Currency, LegalAddressDetailed and CourseCustomNames travel inside
 * the same stream, so their runtime types must be serializable.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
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
		/// Typed as the interface, so any serializable ICurrencySettings implementation, such as
		/// CurrencySettings, can be stored here.
		/// </summary>
		public ICurrencySettings Currency { get; set; }

		[UsedImplicitly]
		public bool IsRoundingDownOrderSum { get; set; }

		[UsedImplicitly]
		public bool IsRoundingPricePerUnit { get; set; }

		[UsedImplicitly]
		public OrderTypeFillRequirements OrderTypeFillRequirements { get; set; }

		[UsedImplicitly]
		public CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; set; }

		[UsedImplicitly]
		public bool UsePersonalRoles { get; set; }

		/// <summary>
		/// Both null and a number round-trip. Null is boxed as a null reference, and the int? cast
		/// turns it back into null; 42 is boxed as an int and unboxes to int? 42.
		/// </summary>
		public int? CrmId { get; set; }

		public string BraratroUid { get; set; }

		[UsedImplicitly]
		public bool DisplayRelativeNumberOfModifiers { get; set; }

		/// <summary>
		/// The stored dictionary's type must implement IReadOnlyDictionary&lt;int, String&gt;, as
		/// Dictionary&lt;int, string&gt; does, or the constructor's cast fails.
		/// </summary>
		public IReadOnlyDictionary<int, String> CourseCustomNames { get; set; }

		public String CompanyName { get; set; }
		
		public String LegalName { get; set; }
		
		public String LegalAddress { get; set; }
		
		/// <summary>
		/// LegalAddress also names the string property above. In type positions, such as this
		/// declaration and the cast in the constructor, the name resolves to the type.
		/// </summary>
		public LegalAddress LegalAddressDetailed { get; set; }
		
		public String TaxId { get; set; }
		
		public String AccountingReasonCode { get; set; }
		
		public String RegistrationNumber { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// All 21 properties are written here and all 21 are read in the constructor, so a new
			// property needs a line in both places.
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
			// These last two keys are written after the legal fields and read last as well, but
			// order has no effect; only the key names must match.
			info.AddValue("DisplayRelativeNumberOfModifiers", DisplayRelativeNumberOfModifiers);
			info.AddValue("CourseCustomNames", CourseCustomNames);
		}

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
			CrmId = (int?)info.GetValue("CrmId", typeof(int?));
			BraratroUid = (string)info.GetValue("BraratroUid", typeof(string));
			// typeof(String) and typeof(string) are the same type, so these reads match the
			// strings written above.
			CompanyName = (string)info.GetValue("CompanyName", typeof(String));
			LegalName = (string)info.GetValue("LegalName", typeof(String));
			LegalAddress = (string)info.GetValue("LegalAddress", typeof(String));
			LegalAddressDetailed = (LegalAddress)info.GetValue("LegalAddressDetailed", typeof(LegalAddress));
			TaxId = (string)info.GetValue("TaxId", typeof(String));
			AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(String));
			RegistrationNumber = (string)info.GetValue("RegistrationNumber", typeof(String));
			DisplayRelativeNumberOfModifiers = (bool)info.GetValue("DisplayRelativeNumberOfModifiers", typeof(bool));
			CourseCustomNames = (IReadOnlyDictionary<int, String>)info.GetValue("CourseCustomNames", typeof(IReadOnlyDictionary<int, String>));
		}
	}
}
