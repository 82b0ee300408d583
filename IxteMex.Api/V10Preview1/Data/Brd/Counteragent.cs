/*
 * Carries a counterparty's details as plain strings: name, codes, a one-line address, the same
 * address split into post code, country, region, city, street and house, and project, tender and
 * responsible-person fields. It has no identity and no validation, and any property may be null.
 * GetObjectData writes all fourteen properties under keys equal to their names, and the private
 * constructor reads them back by the same keys, so the two lists must change together.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class Counteragent: ICounteragent
	{
		public Counteragent()
		{
		}

		public String Name { get; set; }

		public String Code { get; set; }

		public String AccountingReasonCode { get; set; }

		/// <summary>
		/// Address holds the whole address as one string, separate from the FullAddress parts;
		/// nothing in this class keeps the two in agreement.
		/// </summary>
		public String Address { get; set; }
		
		public String RecipientCode { get; set; }

		public String FullAddressPostCode { get; set; }

		public String FullAddressCountry { get; set; }

		public String FullAddressRegion { get; set; }

		public String FullAddressCity { get; set; }

		public String FullAddressStreet { get; set; }

		public String FullAddressHouse { get; set; }

		public String PublicOrganizationProjectCode { get; set; }

		public String PublicOrganizationTenderCode { get; set; }

		public String FinanciallyResponsiblePerson { get; set; }

		#region ISerializable

		/// <summary>
		/// Every value is read as String, so a null written by GetObjectData comes back as null. A
		/// missing key makes GetValue throw SerializationException.
		/// </summary>
		private Counteragent(SerializationInfo info, StreamingContext context)
		{
			Name = (String)info.GetValue("Name", typeof(String));
			Code = (String)info.GetValue("Code", typeof(String));
			AccountingReasonCode = (String)info.GetValue("AccountingReasonCode", typeof(String));
			Address = (String)info.GetValue("Address", typeof(String));
			RecipientCode = (String)info.GetValue("RecipientCode", typeof(String));
			FullAddressPostCode = (String)info.GetValue("FullAddressPostCode", typeof(String));
			FullAddressCountry = (String)info.GetValue("FullAddressCountry", typeof(String));
			FullAddressRegion = (String)info.GetValue("FullAddressRegion", typeof(String));
			FullAddressCity = (String)info.GetValue("FullAddressCity", typeof(String));
			FullAddressStreet = (String)info.GetValue("FullAddressStreet", typeof(String));
			FullAddressHouse = (String)info.GetValue("FullAddressHouse", typeof(String));
			PublicOrganizationProjectCode = (String)info.GetValue("PublicOrganizationProjectCode", typeof(String));
			PublicOrganizationTenderCode = (String)info.GetValue("PublicOrganizationTenderCode", typeof(String));
			FinanciallyResponsiblePerson = (String)info.GetValue("FinanciallyResponsiblePerson", typeof(String));
		}

		/// <summary>
		/// The LinkDemand requires the immediate caller to hold the serialization-formatter
		/// permission under code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Name", Name);
			info.AddValue("Code", Code);
			info.AddValue("AccountingReasonCode", AccountingReasonCode);
			info.AddValue("Address", Address);
			info.AddValue("RecipientCode", RecipientCode);
			info.AddValue("FullAddressPostCode", FullAddressPostCode);
			info.AddValue("FullAddressCountry", FullAddressCountry);
			info.AddValue("FullAddressRegion", FullAddressRegion);
			info.AddValue("FullAddressCity", FullAddressCity);
			info.AddValue("FullAddressStreet", FullAddressStreet);
			info.AddValue("FullAddressHouse", FullAddressHouse);
			info.AddValue("PublicOrganizationProjectCode", PublicOrganizationProjectCode);
			info.AddValue("PublicOrganizationTenderCode", PublicOrganizationTenderCode);
			info.AddValue("FinanciallyResponsiblePerson", FinanciallyResponsiblePerson);
		}

		#endregion
	}
}
