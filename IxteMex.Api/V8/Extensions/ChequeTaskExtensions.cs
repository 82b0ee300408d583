/*
 * Builds the V8 API cheque task from a cash-server cheque task. Cash and card payments are first
 * copied into two new API payment lists. The shared cheque fields then go through the positional
 * constructor and the remaining ones through an object initializer. Nested values such as sales,
 * customer details, taxation system and e-invoice type are converted by their own ConvertToApi
 * extensions.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using ApiChequeTask = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequeTask;
using ApiChequePayment = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequePayment;

namespace IxteMex.Api.V8.Extensions
{
    public static class ChequeTaskExtensions
    {
        public static ApiChequeTask ConvertToApi(this ChequeTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // A null CashPayments collection yields an empty list rather than null. Each element
            // is read as ChequeCardPayment, the same type the card loop uses, and copied field by
            // field.
            var apiCashPayments = new List<ApiChequePayment>();
            if (task.CashPayments != null) {
                foreach (ChequeCardPayment cashPayment in task.CashPayments) {
                    apiCashPayments.Add(new ApiChequePayment(cashPayment.Name, cashPayment.Sum,
                        cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment));
                }
            }

            // Same copy as for cash payments, and a null CardPayments also becomes an empty list.
            var apiCardPayments = new List<ApiChequePayment>();
            if (task.CardPayments != null) {
                foreach (ChequeCardPayment cardPayment in task.CardPayments) {
                    apiCardPayments.Add(new ApiChequePayment(cardPayment.Name, cardPayment.Sum,
                        cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment));
                }
            }

            // Constructor arguments are positional and many share a type, so their order must
            // match the API constructor exactly. Fields the constructor does not take are set in
            // the initializer after construction.
            var chequeTask = new ApiChequeTask(
                task.CashPayment,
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
                task.Id,
                task.CashierName,
                task.CashierId,
                task.CashierTaxpayerId)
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
                TaxationSystem = task.TaxationSystem.ConvertToApi(),
                CashPayments = apiCashPayments,
                CardPayments = apiCardPayments,
                PrepaymentIds = task.PrepaymentIds,
                IsProductRefund = task.IsProductRefund,
                AdditionalChequeAttribute = task.AdditionalChequeAttribute,
                IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
                EInvoiceType = task.EInvoiceType.ConvertToApi()
            };

            return chequeTask;
        }
    }
}
