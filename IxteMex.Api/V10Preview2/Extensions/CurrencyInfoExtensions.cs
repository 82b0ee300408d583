/*
 * Converts service currency info into the API form, turns the nested currency into its API
 * projection, and keeps null as null.
 */
extern alias IxteMexApiV10;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class CurrencyInfoExtensions
  {
    [CanBeNull]
    public static IxteMexApiV10::IxteMex.Api.Data.Payments.CurrencyInfo ConvertToApi(
      [CanBeNull] this Brarovo.CashServer.Services.Data.CurrencyInfo info)
    {
      // A new projector is made on each call, including calls with null input.
      V10Preview2.Data.Projector projector = new V10Preview2.Data.Projector();
      if (info != null)
        return new IxteMexApiV10::IxteMex.Api.Data.Payments.CurrencyInfo(info.Rate, info.Sum, projector.CreateFrom(info.Currency));
      return null;
    }
  }
}
