/*
 * Copies organization details between the server type and the API type in either direction. Both
 * methods pass the same eleven fields through the constructor, and a null input gives null.
 */
extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V9.Extensions
{
	internal static class OrganizationDetailsInfoExtensions
	{
		public static IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo ConvertToApi(this Brarovo.CashServer.Services.Data.OrganizationDetailsInfo info)
		{
			// The arguments are positional, so the API constructor must keep this parameter order
			// or fields will land in the wrong slots.
			return info != null ? new IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo(info.CustomerId, info.Name, info.Code, info.AccountingReasonCode, info.Address, info.FullAddressIndex, info.FullAddressCountry, info.FullAddressRegion, info.FullAddressCity, info.FullAddressStreet, info.FullAddressHouse) : null;
		}

		public static Brarovo.CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(this IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo info)
		{
			// Mirrors ConvertToApi field for field, so changing the field list means changing both
			// methods.
			return info != null ? new Brarovo.CashServer.Services.Data.OrganizationDetailsInfo(info.CustomerId, info.Name, info.Code, info.AccountingReasonCode, info.Address, info.FullAddressIndex, info.FullAddressCountry, info.FullAddressRegion, info.FullAddressCity, info.FullAddressStreet, info.FullAddressHouse) : null;
		}
	}
}
