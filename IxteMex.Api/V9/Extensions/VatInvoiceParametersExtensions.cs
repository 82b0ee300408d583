/*
 * Converts VAT invoice parameters to the API type, copying only Number; null input returns null.
 */
extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9.Extensions
{
	internal static class VatInvoiceParametersExtensions
	{
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.VatInvoiceParameters ConvertToApi(this VatInvoiceParameters source)
		{
			if (source != null)
			{
				var result = new IxteMexApiV9::IxteMex.Api.Data.Orders.VatInvoiceParameters();
				result.Number = source.Number;

				return result;
			}
			
			return null;
		}
	}
}
