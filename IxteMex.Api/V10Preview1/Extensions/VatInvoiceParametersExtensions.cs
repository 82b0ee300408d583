/*
 * Converts server VAT invoice parameters to the API model, copying only Number.
 */
extern alias IxteMexApiV10Preview1;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using Brarovo.Framework.Data;
using VatInvoiceParameters = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.VatInvoiceParameters;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Extension snippet for converting
    /// Brarovo.CashServer.Services.Data.VatInvoiceParameters to IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.VatInvoiceParameters
    /// </summary>
    internal static class VatInvoiceParametersExtensions
    {
        /// <summary>
        /// Converts a Brarovo.CashServer.Services.Data.VatInvoiceParameters instance
        /// to IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.VatInvoiceParameters instance.
        /// </summary>
        /// <param name="source">Source instance.</param>
        /// <returns>New conversion destination instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validated by derived or child snippets.")]
        public static VatInvoiceParameters ConvertToApi(this Brarovo.CashServer.Services.Data.VatInvoiceParameters source)
        {
            // Null input returns null instead of throwing, so callers can pass optional parameters
            // straight through. Any other field on the server object does not reach the API
            // object.
            return source != null
                ? new VatInvoiceParameters
                {
                    Number = source.Number,
                }
                : null;
        }
    }
}
