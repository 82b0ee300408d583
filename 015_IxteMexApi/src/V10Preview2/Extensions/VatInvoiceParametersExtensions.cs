using Res = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    static class VatInvoiceParametersExtensions
    {
        /// <summary>
        /// Null passes through as null instead of throwing. Only Number is copied.
        /// </summary>
        public static IxteMex.Api.Data.Orders.VatInvoiceParameters ConvertToApi(this Res.VatInvoiceParameters source)
        {
            if (source == null)
            {
                return null;
            }

            var apiParam = new IxteMex.Api.Data.Orders.VatInvoiceParameters();

            apiParam.Number = source.Number;

            return apiParam;
        }
    }
}
