/*
 * Converts a server cheque task into the API ChequeTask. Cash and card payment lists are rebuilt
 * element by element, and most fields go positionally into the constructor. The remaining fields
 * are set in an object initializer, where nested values such as the taxation system, e-invoice
 * type, document type, fiscal tags, sales and customer details each go through their own
 * ConvertToApi extension.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMex.Api.V9;
using ChequePayment = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequePayment;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для <see cref="Brarovo.Data.ChequeTask"/>.
  /// </summary>
  public static class ChequeTaskExtensions {
    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task) {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      // A null payment collection on the source becomes an empty list rather than null, so API
      // consumers can always iterate CashPayments and CardPayments.
      var cashPayments = new List<ChequePayment>();
      if (task.CashPayments != null) {
        foreach (var p in task.CashPayments) {
          // Each payment's name, sum, register id, default-non-cash flag and comment are copied
          // into a new API payment, keeping the source order.
          cashPayments.Add(new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment));
        }
      }
      var cardPayments = new List<ChequePayment>();
      if (task.CardPayments != null) {
        foreach (var p in task.CardPayments) {
          cardPayments.Add(new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment));
        }
      }

      // This is a positional constructor call, so the argument order must match the API ChequeTask
      // constructor. Adjacent arguments of the same type would not be caught if swapped.
      var apiTask = new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTask(task.CashPayment,
        task.SettlementAddress, task.SettlementPlace, task.CustomerDetailsInfo.ConvertToApi(),
        task.Storno, task.IsCancellation, task.Sales.ConvertToApi(), task.CancellingSaleNumber, task.Discount,
        task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum,
        task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds,
        task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy, task.Id, task.CashierName,
        task.CashierId, task.CashierTaxpayerId
        ) {
        // These properties are assigned after construction. PrepaymentIds and the other plain
        // values are passed through unchanged, while only enum and structured fields are
        // converted.
        CreditSum = task.CreditSum,
        ConsiderationSum = task.ConsiderationSum,
        RoundSum = task.RoundSum,
        BillNumber = task.BillNumber,
        OperationTime = task.OperationTime,
        OpenTime = task.OpenTime,
        IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
        OfdPhoneNumber = task.OfdPhoneNumber,
        OfdEmail = task.OfdEmail,
        IsInternetPayment = task.IsInternetPayment,
        TaxationSystem = task.TaxationSystem.ConvertToApi(),
        CashPayments = cashPayments,
        CardPayments = cardPayments,
        PrepaymentIds = task.PrepaymentIds,
        IsProductRefund = task.IsProductRefund,
        AdditionalChequeAttribute = task.AdditionalChequeAttribute,
        IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
        EInvoiceType = task.EInvoiceType.ConvertToApi(),
        EInvoiceNumber = task.EInvoiceNumber,
        FiscalTags = task.FiscalTags.ConvertToApi(),
        DocumentType = task.DocumentType.ConvertToApi()
      };
      return apiTask;
    }
  }
}
