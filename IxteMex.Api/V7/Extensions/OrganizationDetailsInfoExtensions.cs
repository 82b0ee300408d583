/*
 * Copies organization details between the server and API types in both directions, returning null
 * for null input.
 */
extern alias IxteMexApiV7;
using ApiOrganizationDetailsInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using CashServerOrganizationDetailsInfo = Brarovo.CashServer.Services.Data.OrganizationDetailsInfo;

namespace IxteMex.Api.V7.Extensions
{
	internal static class OrganizationDetailsInfoExtensions
	{
		public static ApiOrganizationDetailsInfo ConvertToApi(this CashServerOrganizationDetailsInfo info)
		{
			if (info == null)
				return null;

			// Only the five shared fields are passed; the server object's further parts are not
			// carried to the API.
			return new ApiOrganizationDetailsInfo(
				info.CustomerId,
				info.Name,
				info.Code,
				info.AccountingReasonCode,
				info.Address);
		}

		public static CashServerOrganizationDetailsInfo ConvertFromApi(this ApiOrganizationDetailsInfo info)
		{
			if (info == null)
				return null;

			// The server constructor takes Address before Code and AccountingReasonCode, unlike
			// the API constructor, so the argument order differs between the two methods.
			return new CashServerOrganizationDetailsInfo(
				info.CustomerId,
				info.Name,
				info.Address,
				info.Code,
				info.AccountingReasonCode,
				// The V7 API carries no full address parts.
				null, null, null, null, null, null);
		}
	}
}
