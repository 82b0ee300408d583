/*
 * Builds the API cheque task from the service cheque task. Plain fields are copied by name. Nested
 * data goes through the agent task and organization details conversions: sales, customer details,
 * taxation system, e-invoice type, fiscal tags, document type and operation kind. The payment
 * lists are converted first, so the result never holds null payment lists.
 */
extern alias IxteMexApiV10;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Common;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using ChequePayment = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequePayment;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  public static class ChequeTaskExtensions
  {
    public static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      List<ChequePayment> cashPayments;
      // A missing cash payment list becomes an empty list; otherwise each cash payment keeps its
      // name, sum, register id, default non-cash flag and comment.
      if (task.CashPayments == null)
        cashPayments = new List<ChequePayment>();
      else
        cashPayments = task.CashPayments.Select(p => new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment)).ToList();
      List<ChequePayment> cardPayments;
      // Card payments are converted like cash payments, but they also carry their fiscal tags,
      // which the cash payments here do not.
      if (task.CardPayments == null)
        cardPayments = new List<ChequePayment>();
      else
        cardPayments = task.CardPayments.Select<ChequeCardPayment, ChequePayment>(p => new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment)
        {
            FiscalTags = AgentTasksExtensions.ConvertToApi(p.FiscalTags)
        }).ToList();
      // The constructor takes the settlement, customer and cash payment values, then the same
      // positional fields the bill task constructor takes; everything else is set in the
      // initializer.
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeTask(task.CashPayment, task.SettlementAddress, task.SettlementPlace, OrganizationDetailsInfoExtensions.ConvertToApi(task.CustomerDetailsInfo), task.Storno, task.IsCancellation, AgentTasksExtensions.ConvertToApi(task.Sales), task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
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
        TaxationSystem = AgentTasksExtensions.ConvertToApi(task.TaxationSystem),
        CashPayments = cashPayments,
        CardPayments = cardPayments,
        PrepaymentIds = task.PrepaymentIds,
        IsProductRefund = task.IsProductRefund,
        AdditionalChequeAttribute = task.AdditionalChequeAttribute,
        IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
        EInvoiceType = AgentTasksExtensions.ConvertToApi(task.EInvoiceType),
        EInvoiceNumber = task.EInvoiceNumber,
        FiscalTags = AgentTasksExtensions.ConvertToApi(task.FiscalTags),
        DocumentType = AgentTasksExtensions.ConvertToApi(task.DocumentType),
        OperationKind = AgentTasksExtensions.ConvertToApi((OperationType) task.OperationKind)
      };
    }
  }
}
