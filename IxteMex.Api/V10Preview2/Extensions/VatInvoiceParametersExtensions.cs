/*
 * Converts server VAT invoice parameters into the API form.
 */
extern alias IxteMexApiV10;
using Res = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class VatInvoiceParametersExtensions
    {
        public static IxteMexApiV10::IxteMex.Api.Data.Orders.VatInvoiceParameters ConvertToApi(this Res.VatInvoiceParameters source)
        {
            if (source == null)
            {
                // A null source yields null rather than an exception.
                return null;
            }

            var apiParam = new IxteMexApiV10::IxteMex.Api.Data.Orders.VatInvoiceParameters();

            // Number is the only value copied into the new API object.
            apiParam.Number = source.Number;

            return apiParam;
        }
    }
}
