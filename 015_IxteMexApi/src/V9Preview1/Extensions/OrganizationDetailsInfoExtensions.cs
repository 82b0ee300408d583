/*
 * Copies organization details between the cash server's data type and the API payments type, in
 * both directions. Each method passes the same eleven fields to the target constructor in the same
 * order: customer id, name, code, accounting reason code, address and the six full-address parts.
 * Neither method checks or changes the values. A null input gives a null result instead of an
 * exception.
 */
using ApiData = IxteMex.Api.Data.Payments;
using CashData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Extensions to entities from CashServer.Services.Data and CashServer.Services.
    /// </summary>
    internal static class OrganizationDetailsInfoExtensions
    {
        /// <summary>
        /// Converts a CashServer.Services.Data.OrganizationDetailsInfo to IxteMex.Api.Data.Payments.OrganizationDetailsInfo.
        /// </summary>
        /// <param name="info">Conversion data.</param>
        /// <returns>IxteMex.Api.Data.Payments.OrganizationDetailsInfo.</returns>
        public static ApiData.OrganizationDetailsInfo ConvertToApi(this CashData.OrganizationDetailsInfo info)
        {
            // Null maps to null, so callers can convert optional details without checking first.
            // The arguments are positional, so their order must match the API constructor's
            // parameter order.
            return info != null ? new ApiData.OrganizationDetailsInfo(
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
                info.FullAddressHouse) : null;
        }

        /// <summary>
        /// Converts a IxteMex.Api.Data.Payments.OrganizationDetailsInfo to CashServer.Services.Data.OrganizationDetailsInfo.
        /// </summary>
        /// <param name="info">Conversion data.</param>
        /// <returns>CashServer.Services.Data.OrganizationDetailsInfo.</returns>
        public static CashData.OrganizationDetailsInfo ConvertFromApi(this ApiData.OrganizationDetailsInfo info)
        {
            // Mirror of ConvertToApi with the same argument order; a field added to one list has
            // to be added to the other as well.
            return info != null ? new CashData.OrganizationDetailsInfo(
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
                info.FullAddressHouse) : null;
        }
    }
}
