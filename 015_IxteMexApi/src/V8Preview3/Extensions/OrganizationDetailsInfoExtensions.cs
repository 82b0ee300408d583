/*
 * Converts organization details in both directions between the server type and the API type. Each
 * direction returns null for null input and otherwise copies customer id, name, code, accounting
 * reason code and address. Named arguments keep each field matched to the right parameter even
 * though the two constructors order them differently.
 */
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class OrganizationDetailsInfoExtensions
    {
        /// <summary>
        /// Null input gives null output, so an absent organization stays absent in the API.
        /// </summary>
        public static OrganizationDetailsInfo ConvertToApi(this CashServer.Services.Data.OrganizationDetailsInfo info)
        {
            return info == null
                       ? null
                       : new OrganizationDetailsInfo(
                             customerId: info.CustomerId, 
                             name: info.Name,
                             code: info.Code,
                             accountingReasonCode: info.AccountingReasonCode,
                             address: info.Address);
        }

        /// <summary>
        /// This is the reverse of ConvertToApi, so a round trip keeps all five fields.
        /// </summary>
        public static CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(this OrganizationDetailsInfo info)
        {
            return info == null
                       ? null
                       : new CashServer.Services.Data.OrganizationDetailsInfo(
                             customerId: info.CustomerId,
                             name: info.Name,
                             address: info.Address,
                             code: info.Code,
                             accountingReasonCode: info.AccountingReasonCode);
        }
    }
}
