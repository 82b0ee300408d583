/*
 * Converts server currency info to the API form. Null input gives null; otherwise the rate and sum
 * are copied and the currency is built through a fresh Projector.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9.Extensions {
  internal static class CurrencyInfoExtensions {
    public static CurrencyInfo ConvertToApi(this Brarovo.CashServer.Services.Data.CurrencyInfo info) {
      var service = new Projector();
      return info == null ? null : new CurrencyInfo(info.Rate, info.Sum, service.CreateFrom(info.Currency));
    }
  }
}
