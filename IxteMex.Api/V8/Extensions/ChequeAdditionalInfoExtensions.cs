/*
 * Converts receipt delivery details (receipt flag, phone, email, settlement place) between the
 * cash-server and V8 API forms, turning null into null in both directions.
 */
extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Data;
using ApiChequeAdditionalInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V8.Extensions
{
    internal static class ChequeAdditionalInfoExtensions
    {
        public static ApiChequeAdditionalInfo ConvertToApi(this ChequeAdditionalInfo info)
        {
            return info != null ? new ApiChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.SettlementPlace) : null;
        }

        public static ChequeAdditionalInfo ConvertFromApi(this ApiChequeAdditionalInfo info)
        {
            // The API form carries only four fields, so the fourth and sixth constructor arguments
            // are always filled with null and false. A round trip through ConvertToApi and back
            // therefore resets them.
            return info != null ? new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, null, info.SettlementPlace, false) : null;
        }
    }
}
