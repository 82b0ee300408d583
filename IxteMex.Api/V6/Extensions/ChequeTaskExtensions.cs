/*
 * Converts the internal cheque task into the API ChequeTask. Card payments and sale lines are each
 * copied into new API lists, with null source collections giving empty lists and comment sale
 * lines skipped. Both lists then go into the ChequeTask constructor alongside payment, settlement,
 * customer, totals, table, print and cashier fields. An object initializer then sets prepayment,
 * credit, rounding, bill number, operation time, electronic receipt contacts and taxation system.
 * Sale conversion matches the bill task conversion field for field.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;

    /// <summary>
    /// The <see cref="ChequeTask"/> extensions.
    /// </summary>
    public static class ChequeTaskExtensions
    {
        /// <summary>
        /// Преобразовать объект внутреннего представления задания агента в объект представления АПИ.
        /// </summary>
        /// <param name="task">
        /// Объект внутреннего представления задания.
        /// </param>
        /// <returns>
        /// Объект представления АПИ задания агента.
        /// </returns>
        public static ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Card payments are copied without filtering, so the API list keeps the count and
            // order of task.CardPayments; a null source gives an empty list.
            var cardPayments = new List<ChequeCardPayment>();
            if (task.CardPayments != null)
            {
                foreach (var cardPayment in task.CardPayments)
                {
                    cardPayments.Add(new ChequeCardPayment(cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment));
                }
            }

            var sales = new List<ChequeSale>();
            if (task.Sales != null)
            {
                foreach (var sale in task.Sales)
                {
                    // Comment sale lines never reach the API Sales list, and a null Sales
                    // collection leaves the list empty.
                    if (!sale.IsComment)
                    {
                        sales.Add(new ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId)
                        {
                            IsTaxable = sale.IsTaxable,
                            Comment = sale.Comment,
                            CommodityCode = sale.CommodityCode,
                            Discount = sale.Discount,
                            Increase = sale.Increase,
#pragma warning disable 618
                            TransferType = sale.TransferType.ConvertToApi(),
#pragma warning restore 618
                            ItemCategory = sale.ItemCategory,
                            Contractor = sale.Contractor?.ConvertToApi(),
                            GtinCode = sale.GtinCode,
                            ProductId = sale.ProductId
                        });
                    }
                }
            }

            // Customer name and code use null-conditional access, so a task without customer
            // details passes null for both instead of throwing. The taxation system is converted
            // by its own ConvertToApi extension in the initializer.
            var chequeTask = new ChequeTask(
                task.CashPayment,
                task.OrderId,
                task.SettlementAddress,
                task.SettlementPlace,
                task.CustomerDetailsInfo?.Name,
                task.CustomerDetailsInfo?.Code,
                task.Storno,
                task.IsCancellation,
                sales,
                task.CancellingSaleNumber,
                task.Discount,
                task.Increase,
                task.ResultSum,
                task.DiscountSum,
                task.IncreaseSum,
                task.TableNumber,
                task.OrderNum,
                task.TableNum,
                task.PrintNds,
                task.PrintArticle,
                task.TextAfterChequeString,
                task.TextBeforeChequeString,
                task.Id,
                task.CashierName,
                task.CashierId,
                task.CashierTaxpayerId)
            {
                IsPrepay = task.IsPrepay,
                CreditSum = task.CreditSum,
                ConsiderationSum = task.ConsiderationSum,
                PrepaymentSum = task.PrepaymentSum,
                RoundSum = task.RoundSum,
                BillNumber = task.BillNumber,
                OperationTime = task.OperationTime,
                IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
                OfdPhoneNumber = task.OfdPhoneNumber,
                OfdEmail = task.OfdEmail,
                TaxationSystem = task.TaxationSystem.ConvertToApi(),
                CardPayments = cardPayments,
                Sales = sales
            };

            return chequeTask;
        }
    }
}
