/*
 * Converts cash-server currency info to the API type, projecting the currency itself with a new
 * Projector. Null info yields null.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal static class CurrencyInfoExtensions
	{
		public static CurrencyInfo ConvertToApi(this Brarovo.CashServer.Services.Data.CurrencyInfo info)
		{
			var projector = new Data.Projector();
			if (info != null) return new CurrencyInfo(info.Rate, info.Sum, projector.CreateFrom(info.Currency));
			return null;
		}
	}
}
