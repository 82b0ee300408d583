/*
 * Converts cheque additional info between the service and API classes in both directions, passing
 * the same six values in the same order. Null passes through as null, so optional info needs no
 * checks at call sites.
 */
extern alias IxteMexApiV10;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class ChequeAdditionalInfoExtensions
  {
    [CanBeNull]
    public static IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo ConvertToApi(
      [CanBeNull] this Brarovo.CashServer.Services.Data.ChequeAdditionalInfo info)
    {
      // Null stays null, as the CanBeNull annotations on both the parameter and the return value
      // declare.
      if (info != null)
        return new IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
      return null;
    }

    [CanBeNull]
    public static Brarovo.CashServer.Services.Data.ChequeAdditionalInfo ConvertFromApi(
      [CanBeNull] this IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
    {
      if (info != null)
        return new Brarovo.CashServer.Services.Data.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
      return null;
    }
  }
}
