/*
 * Carries a counteragent's name, codes and address parts as fourteen string properties and
 * serializes them by hand through ISerializable. Unlike Client it has no Entity base and no Id, so
 * an instance has no identity of its own and is written and read only as a group of values.
 * GetObjectData and the private constructor use the same fourteen keys, each equal to its property
 * name.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class Counteragent : ICounteragent, ISerializable
	{
        /// <summary>
        /// Leaves every string null, and callers fill in the ones they need.
        /// </summary>
        public Counteragent()
        {
		}
		
		public string Name
		{
			get;
			set;
		}
		
		public string Code
		{
			get;
			set;
		}
		
		public string AccountingReasonCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Address is a single string kept separately from the FullAddress parts below. This class
		/// does not keep the two in step.
		/// </summary>
		public string Address
		{
			get;
			set;
		}
		
		public string RecipientCode
		{
			get;
			set;
		}
		
		public string FullAddressPostCode
		{
			get;
			set;
		}
		
		public string FullAddressCountry
		{
			get;
			set;
		}
		
		public string FullAddressRegion
		{
			get;
			set;
		}
		
		public string FullAddressCity
		{
			get;
			set;
		}
		
		public string FullAddressStreet
		{
			get;
			set;
		}
		
		public string FullAddressHouse
		{
			get;
			set;
		}
		
		public string PublicOrganizationProjectCode
		{
			get;
			set;
		}
		
		public string PublicOrganizationTenderCode
		{
			get;
			set;
		}
		
		public string FinanciallyResponsiblePerson
		{
			get;
			set;
		}

		/// <summary>
		/// The formatter uses this on deserialization. If any of the fourteen keys is missing from
		/// the stream, GetValue throws SerializationException. A null stored for a property is
		/// restored as null.
		/// </summary>
		private Counteragent(SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Code = (string)info.GetValue("Code", typeof(string));
			AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
			Address = (string)info.GetValue("Address", typeof(string));
			RecipientCode = (string)info.GetValue("RecipientCode", typeof(string));
			FullAddressPostCode = (string)info.GetValue("FullAddressPostCode", typeof(string));
			FullAddressCountry = (string)info.GetValue("FullAddressCountry", typeof(string));
			FullAddressRegion = (string)info.GetValue("FullAddressRegion", typeof(string));
			FullAddressCity = (string)info.GetValue("FullAddressCity", typeof(string));
			FullAddressStreet = (string)info.GetValue("FullAddressStreet", typeof(string));
			FullAddressHouse = (string)info.GetValue("FullAddressHouse", typeof(string));
			PublicOrganizationProjectCode = (string)info.GetValue("PublicOrganizationProjectCode", typeof(string));
			PublicOrganizationTenderCode = (string)info.GetValue("PublicOrganizationTenderCode", typeof(string));
			FinanciallyResponsiblePerson = (string)info.GetValue("FinanciallyResponsiblePerson", typeof(string));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info up front, so the method fails with an ArgumentNullException
			// instead of failing inside the first AddValue.
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Name", this.Name);
			info.AddValue("Code", this.Code);
			info.AddValue("AccountingReasonCode", this.AccountingReasonCode);
			info.AddValue("Address", this.Address);
			info.AddValue("RecipientCode", this.RecipientCode);
			info.AddValue("FullAddressPostCode", this.FullAddressPostCode);
			info.AddValue("FullAddressCountry", this.FullAddressCountry);
			info.AddValue("FullAddressRegion", this.FullAddressRegion);
			info.AddValue("FullAddressCity", this.FullAddressCity);
			info.AddValue("FullAddressStreet", this.FullAddressStreet);
			info.AddValue("FullAddressHouse", this.FullAddressHouse);
			info.AddValue("PublicOrganizationProjectCode", this.PublicOrganizationProjectCode);
			info.AddValue("PublicOrganizationTenderCode", this.PublicOrganizationTenderCode);
			info.AddValue("FinanciallyResponsiblePerson", this.FinanciallyResponsiblePerson);
		}
	}
}
