/*
 * Converts server VAT invoice parameters to the API form, copying only Number; a null source gives
 * null instead of an exception.
 */
using IxteMex.Api.Data.Orders;
using ServerVatInvoiceParameters = Brarovo.CashServer.Services.Data.VatInvoiceParameters;

namespace IxteMex.Api.V10.Extensions
{
    internal static class VatInvoiceParametersExtensions
    {
        public static VatInvoiceParameters ConvertToApi(this ServerVatInvoiceParameters source)
        {
            return source != null
                ? new VatInvoiceParameters { Number = source.Number }
                : default;
        }
    }
}
