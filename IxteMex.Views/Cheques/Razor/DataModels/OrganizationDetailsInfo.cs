/*
 * Holds organization details for templates, filled from one of two sources. The first constructor
 * copies name, code, accounting reason code and address from a service details object, leaving the
 * recipient code and split address parts null. The second takes a required name and an optional
 * counteragent and copies each field from it, or leaves it null when there is no counteragent.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class OrganizationDetailsInfo : IOrganizationDetailsInfo
	{
		#region Construction

		internal OrganizationDetailsInfo(Brarovo.CashServer.Services.Data.OrganizationDetailsInfo organizationDetails)
		{
			Name = organizationDetails.Name;
			Code = organizationDetails.Code;
			AccountingReasonCode = organizationDetails.AccountingReasonCode;
			Address = organizationDetails.Address;
		}

		/// <summary>
		/// The name must not be null, but a null counteragent is accepted and yields details with
		/// only Name set.
		/// </summary>
		internal OrganizationDetailsInfo(string name, Counteragent counteragent)
		{
			if (name == null) throw new ArgumentNullException("name");

			Name = name;
			Code = counteragent?.Code;
			AccountingReasonCode = counteragent?.AccountingReasonCode;
			RecipientCode = counteragent?.RecipientCode;
			Address = counteragent?.Address;
			AddressPostCode = counteragent?.FullAddressPostCode;
			AddressCountry = counteragent?.FullAddressCountry;
			AddressRegion = counteragent?.FullAddressRegion;
			AddressCity = counteragent?.FullAddressCity;
			AddressStreet = counteragent?.FullAddressStreet;
			AddressHouse = counteragent?.FullAddressHouse;
		}

		#endregion Construction

		#region IOrganizationDetailsInfo Members

		public string Name { get; }
		public string Code { get; }
		public string AccountingReasonCode { get; }
		public string RecipientCode { get; }
		public string Address { get; }
		public string AddressPostCode { get; }
		public string AddressCountry { get; }
		public string AddressRegion { get; }
		public string AddressCity { get; }
		public string AddressStreet { get; }
		public string AddressHouse { get; }

		#endregion IOrganizationDetailsInfo Members
	}
}
