/*
 * Converts the cash server's Ffd11CorrectionTask into the API's task of the same name. The cash
 * and card payment lists are rebuilt first as API ChequePayment lists, then the task is created
 * through a long positional constructor, and the remaining fields are set in an object
 * initializer. Nested values such as customer details, sales, document type, correction reason,
 * taxation system, operation kind and fiscal tags are each handed to their own ConvertToApi
 * extension.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

using Ffd11CorrectionTask = IxteMex.Api.Data.Device.Tasks.Ffd11CorrectionTask;
using LongRunningOperationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType;

namespace IxteMex.Api.V10.Extensions
{
    public static class Ffd11CorrectionTaskExtensions
    {
        public static Ffd11CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task)
        {
            // A null task throws ArgumentNullException before any member is read.
            if (task == null)
            {
               throw new System.ArgumentNullException("task");
            }

            // Both payment lists always end up non-null in the result: a null source list leaves
            // an empty list, and otherwise each payment is converted in its original order.
            var cashPayments = new List<ChequePayment>();
            if (task.CashPayments != null)
            {
                foreach (var chequeCardPayment in task.CashPayments)
                {
                    // Cash payments copy name, sum, payment register id, the default non-cash flag
                    // and comment; unlike card payments, no fiscal tags are set on them.
                    cashPayments.Add(new ChequePayment(chequeCardPayment.Name,
                                                       chequeCardPayment.Sum,
                                                       chequeCardPayment.PaymentRegisterId,
                                                       chequeCardPayment.IsDefaultNonCash,
                                                       chequeCardPayment.Comment));
                }
            }

            var cardPayments = new List<ChequePayment>();
            if (task.CardPayments != null)
            {
                foreach (var chequeCardPayment in task.CardPayments)
                {
                    // Card payments take the same five fields plus their FiscalTags, converted
                    // through that type's ConvertToApi.
                    cardPayments.Add(new ChequePayment(chequeCardPayment.Name, chequeCardPayment.Sum, chequeCardPayment.PaymentRegisterId, chequeCardPayment.IsDefaultNonCash, chequeCardPayment.Comment)
                    {
                        FiscalTags = chequeCardPayment.FiscalTags.ConvertToApi()
                    });
                }
            }

            // The constructor takes 27 arguments by position, so their order must match its
            // parameter list exactly; two values of the same type swapped here would still
            // compile.
            var apiTask = new Ffd11CorrectionTask(task.CashPayment,
                                                  task.SettlementAddress,
                                                  task.SettlementPlace,
                                                  task.CustomerDetailsInfo.ConvertToApi(),
                                                  task.Storno,
                                                  task.IsCancellation,
                                                  task.Sales.ConvertToApi(),
                                                  task.CancellingSaleNumber,
                                                  task.Discount,
                                                  task.Increase,
                                                  task.ResultSum,
                                                  task.DiscountSum,
                                                  task.IncreaseSum,
                                                  task.PrepaymentSum,
                                                  task.TableNumber,
                                                  task.OrderId,
                                                  task.OrderNum,
                                                  task.TableNum,
                                                  task.PrintNds,
                                                  task.PrintArticle,
                                                  task.TextAfterCheque,
                                                  task.TextBeforeCheque,
                                                  task.IsBuy,
                                                  task.Id,
                                                  task.CashierName,
                                                  task.CashierId,
                                                  task.CashierTaxpayerId)
                {
                    // Fields the constructor does not take are set here, including the payment
                    // lists built above, while PrepaymentIds is assigned as it stands.
                    // OperationKind is first cast to the long-running operation type so that the
                    // ConvertToApi extension for that type is the overload chosen.
                    DocumentType = task.DocumentType.ConvertToApi(),
                    CorrectionReason = task.CorrectionReason.ConvertToApi(),
                    DocumentDate = task.DocumentDate,
                    DocumentNumber = task.DocumentNumber,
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
                    AdditionalChequeAttribute = task.AdditionalChequeAttribute,
                    IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
                    FiscalTags = task.FiscalTags.ConvertToApi(),
                    OperationKind = ((LongRunningOperationType)task.OperationKind).ConvertToApi()
                };

            return apiTask;
        }
    }
}
