/*
 * Builds the API form of an FFD 1.1 correction task from the server-side task. Cash and card
 * payment entries are copied into ChequePayment lists. Non-comment sale lines become ChequeSale
 * items, and their nested data is converted through other ConvertToApi extensions. The scalar
 * header fields go to the constructor, and the correction-specific fields are set through the
 * initializer.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static public class Ffd11CorrectionTaskExtensions
    {
        public static Ffd11CorrectionTask ConvertToApi(this CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task)
        {
            // Only the task itself is required. Its collections may be null and are handled below.
            if (task == null)
                throw new ArgumentNullException(nameof(task));
 
            // A null CashPayments collection yields an empty list, not null, so consumers of the
            // API task always get a list. Each entry keeps its name, sum, register id,
            // default-non-cash flag and comment.
            var cashPayments = new List<ChequePayment>();
            if (task.CashPayments != null)
            {
                foreach (var cashPayment in task.CashPayments)
                {
                    cashPayments.Add(new ChequePayment(cashPayment.Name, cashPayment.Sum, cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment));
                }
            }

            // Card payments follow the same rules as cash payments: null gives an empty list, and
            // the fields are copied one by one.
            var cardPayments = new List<ChequePayment>();
            if (task.CardPayments != null)
            {
                foreach (var cardPayment in task.CardPayments)
                {
                    cardPayments.Add(new ChequePayment(cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment));
                }
            }

            // A null Sales collection also gives an empty list. The result can be shorter than the
            // source because comment lines are dropped.
            var sales = new List<ChequeSale>();
            if (task.Sales != null)
            {
                foreach (var sale in task.Sales)
                {
                    // Sales flagged as comments are skipped entirely, so only real items reach the
                    // cheque. For example, three source lines with one comment produce two
                    // ChequeSale items.
                    if (!sale.IsComment)
                    {
                        // The nested Contractor, Ffd12, KzChequeSaleData and UkraineChequeSaleData
                        // objects use ?. so a missing block stays null. TransferType is converted
                        // directly.
                        var newSale = new ChequeSale(
                            name: sale.Name,
                            code: sale.Code,
                            price: sale.Price,
                            amount: sale.Amount,
                            guestName: sale.GuestName,
                            section: sale.Section,
                            nds: sale.Nds,
                            discountSum: sale.DiscountSum, 
                            increaseSum: sale.IncreaseSum,
                            sum: sale.Sum,
                            taxId: sale.TaxId)
                                        {
                                            IsTaxable = sale.IsTaxable,
                                            Comment = sale.Comment,
                                            CommodityCode = sale.CommodityCode,
                                            CommodityMark = sale.CommodityMark,
                                            Discount = sale.Discount,
                                            Increase = sale.Increase,
                                            TransferType = sale.TransferType.ConvertToApi(),
                                            ItemCategory = sale.ItemCategory,
                                            Contractor = sale.Contractor?.ConvertToApi(),
                                            GtinCode = sale.GtinCode,
                                            ProductId = sale.ProductId,
                                            TaricCode = sale.TaricCode,
                                            Ffd12 = sale.Ffd12?.ConvertToApi(),
                                            KzChequeSaleData = sale.KzChequeSaleData?.ConvertToApi(),
                                            UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi()
                                        };
                        sales.Add(newSale);
                    }

                }
            }

            // The constructor takes the header, customer, totals, order, print and cashier fields
            // in a fixed order, and the initializer adds the correction document data. The same
            // filtered sales list goes to the constructor and to Sales.
            var ffd11Task = new Ffd11CorrectionTask(
                task.ReferringFiscalNumber,
                task.CashPayment,
                task.SettlementAddress, 
                task.SettlementPlace, 
                task.CustomerName, 
                task.CustomerTin,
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
                task.OrderId,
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
                                   DocumentType = task.DocumentType.ConvertToApi(),
                                   CorrectionReason = task.CorrectionReason.ConvertToApi(),
                                   DocumentDate = task.DocumentDate,
                                   DocumentNumber = task.DocumentNumber,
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
                                   CashPayments = cashPayments,
                                   CardPayments = cardPayments,
                                   Sales = sales,
                                   PrepaymentIds = task.PrepaymentIds
                               };

            // A new object is returned each time; the source task is never modified.
            return ffd11Task;
        }
    }
}
