extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using Ffd11CorrectionTask = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Ffd11CorrectionTask;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для <see cref="Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask"/> (as V10's).
  /// </summary>
  public static class Ffd11CorrectionTaskExtensions {
    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static Ffd11CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task) {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      // A null payment collection on the task becomes an empty list, so the plugin task never sees null.
      var cashPayments = new List<ChequePayment>();
      if (task.CashPayments != null) {
        foreach (var p in task.CashPayments) {
          cashPayments.Add(new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment));
        }
      }
      var cardPayments = new List<ChequePayment>();
      if (task.CardPayments != null) {
        foreach (var p in task.CardPayments) {
          cardPayments.Add(new ChequePayment(p.Name, p.Sum, p.PaymentRegisterId, p.IsDefaultNonCash, p.Comment));
        }
      }

      // Constructor arguments are positional and must follow the API constructor's order.
      var sales = task.Sales.ConvertToApi();
      var apiTask = new Ffd11CorrectionTask(task.CashPayment,
        task.SettlementAddress, task.SettlementPlace, task.CustomerDetailsInfo.ConvertToApi(),
        task.Storno, task.IsCancellation, sales, task.CancellingSaleNumber, task.Discount,
        task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum,
        task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds,
        task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.Id, task.CashierName,
        task.CashierId, task.CashierTaxpayerId
        ) {
        DocumentType = task.DocumentType.ConvertToApi(),
        CorrectionReason = task.CorrectionReason.ConvertToApi(),
        DocumentDate = task.DocumentDate,
        DocumentNumber = task.DocumentNumber,
        CreditSum = task.CreditSum,
        ConsiderationSum = task.ConsiderationSum,
        RoundSum = task.RoundSum,
        BillNumber = task.BillNumber,
        OperationTime = task.OperationTime,
        IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
        OfdPhoneNumber = task.OfdPhoneNumber,
        OfdEmail = task.OfdEmail,
        TaxationSystem = task.TaxationSystem.ConvertToApi(),
        CashPayments = cashPayments,
        CardPayments = cardPayments,
        Sales = sales,
        PrepaymentIds = task.PrepaymentIds,
        AdditionalChequeAttribute = task.AdditionalChequeAttribute
      };
      return apiTask;
    }
  }
}
