using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Extensions
{
  internal static class ChequeAdditionalInfoExtensions
  {
    /// <summary>
    /// Null in gives null out in both directions, and the same six fields are copied each way.
    /// </summary>
    [CanBeNull]
    public static IxteMex.Api.Data.Payments.ChequeAdditionalInfo ConvertToApi(
      [CanBeNull] this Brarovo.CashServer.Services.Data.ChequeAdditionalInfo info)
    {
      if (info != null)
        return new IxteMex.Api.Data.Payments.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
      return (IxteMex.Api.Data.Payments.ChequeAdditionalInfo) null;
    }

    [CanBeNull]
    public static Brarovo.CashServer.Services.Data.ChequeAdditionalInfo ConvertFromApi(
      [CanBeNull] this IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
    {
      if (info != null)
        return new Brarovo.CashServer.Services.Data.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
      return (Brarovo.CashServer.Services.Data.ChequeAdditionalInfo) null;
    }
  }
}
