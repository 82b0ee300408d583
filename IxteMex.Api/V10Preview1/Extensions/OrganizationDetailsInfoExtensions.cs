/*
 * Copies organization details between the server and API types field by field in both directions,
 * passing null through as null.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class OrganizationDetailsInfoExtensions
    {
        /// <summary>
        /// All eleven values go to the constructor by position, so the argument order here must
        /// match the API constructor's parameter order, or values land in the wrong fields, such as
        /// City swapping with Street.
        /// </summary>
        public static OrganizationDetailsInfo ConvertToApi(
            this Brarovo.CashServer.Services.Data.OrganizationDetailsInfo info)
        {
            return info != null
                ? new OrganizationDetailsInfo(
                    info.CustomerId,
                    info.Name,
                    info.Code,
                    info.AccountingReasonCode,
                    info.Address,
                    info.FullAddressIndex,
                    info.FullAddressCountry,
                    info.FullAddressRegion,
                    info.FullAddressCity,
                    info.FullAddressStreet,
                    info.FullAddressHouse)
                : null;
        }

        /// <summary>
        /// Mirror of ConvertToApi with the same positional order into the server constructor. A
        /// null API object returns null rather than throwing.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(
            this OrganizationDetailsInfo info)
        {
            return info != null
                ? new Brarovo.CashServer.Services.Data.OrganizationDetailsInfo(
                    info.CustomerId,
                    info.Name,
                    info.Code,
                    info.AccountingReasonCode,
                    info.Address,
                    info.FullAddressIndex,
                    info.FullAddressCountry,
                    info.FullAddressRegion,
                    info.FullAddressCity,
                    info.FullAddressStreet,
                    info.FullAddressHouse)
                : null;
        }
    }
}
