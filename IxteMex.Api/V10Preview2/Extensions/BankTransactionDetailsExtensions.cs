/*
 * Converts bank transaction details between the service interface and the API class in both
 * directions, and returns null for null input either way. Every field is copied by name. The
 * initiation time is the one field whose form changes: it is text on the service side and a
 * DateTime in the API. The two methods therefore round-trip it through parsing in one direction
 * and ISO 8601 formatting in the other.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class BankTransactionDetailsExtensions
  {
    public static IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails ConvertToApi(
      this Brarovo.CashServer.Services.Data.Payment.IBankTransactionDetails details)
    {
      if (details == null)
        return null;
      // InitiatedAt receives whatever the parse writes to dateTime; the success flag returned by
      // TryParseDateTime is not read.
      DateTimeExtensions.TryParseDateTime(details.InitiatedAt, out DateTime dateTime);
      return new IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails()
      {
        Amount = details.Amount,
        CurrencyCode = details.CurrencyCode,
        InitiatedAt = dateTime,
        OperationKind = details.OperationKind,
        ProviderTransactionId = details.ProviderTransactionId,
        Rrn = details.Rrn,
        AuthCode = details.AuthCode,
        TerminalId = details.TerminalId,
        AcquirerId = details.AcquirerId,
        MerchantId = details.MerchantId,
        PaymentChannel = details.PaymentChannel,
        PaymentMethod = details.PaymentMethod,
        PaymentSystem = details.PaymentSystem,
        PaymentInitiationMethod = details.PaymentInitiationMethod,
        Extensions = details.Extensions
      };
    }

    public static Brarovo.CashServer.Services.Data.Payment.IBankTransactionDetails ConvertFromApi(
      this IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails details)
    {
      if (details == null)
        return null;
      string str = details.InitiatedAt.ToIso8601();
      // Service objects come from the shared data factory rather than a constructor. The
      // extensions dictionary is passed as a new copy, so later edits to the API object's
      // dictionary do not reach the result, and a null dictionary stays null.
      return ServiceFactory.Instance.DataFactory.CreateBankTransactionDetails(details.Amount, details.CurrencyCode, str, details.OperationKind, details.ProviderTransactionId, details.Rrn, details.AuthCode, details.TerminalId, details.AcquirerId, details.MerchantId, details.PaymentChannel, details.PaymentMethod, details.PaymentSystem, details.PaymentInitiationMethod, details.Extensions != null ? new System.Collections.Generic.Dictionary<string, string>(details.Extensions) : null);
    }
  }
}
