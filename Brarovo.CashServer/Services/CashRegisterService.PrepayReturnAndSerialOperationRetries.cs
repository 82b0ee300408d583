/*
 * Builds prepayment cheques and prints them on a cash register as serial fiscal operations,
 * repeating failed attempts if the user agrees. PrintPrepayReturn turns one prepay transaction
 * into a cheque task with CreateChequeTaskForPrepays, converts it to its message form and passes
 * it to ExecuteSerialOperationUntilSuccess together with before, main and after delegates. That
 * loop calls ExecuteSerialOperationWithExternalProcessors on each attempt, which creates a
 * verifier, runs the before hook, then ExecuteSerialOperation, then the after hook.
 * CreateChequeTaskForPrepays picks a full-order cheque, a detailed or VAT-grouped guest cheque, or
 * a single prepay line by comparing the paid sum with order and guest totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.OperationVerifier;
using Brarovo.Data;
using Brarovo.Framework.Common;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
using ChequeTask = Brarovo.Data.ChequeTask;
using CardOrderTransaction = Brarovo.CashServer.Data.CardOrderTransaction;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        public AgentPostResult PrintPrepayReturn(ICashRegister cashRegister, IBaseOrderBuilder order, IOrderPrepayTransaction transaction, Guid fiscalPrepayId, IReadOnlyCollection<IPaymentItem> discountPrepays, IUser cashier, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, TaxationSystem taxationSystem, Guid? guestId, bool preferDetailed, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, int? saleToCancel, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            // The storno flag is true only when saleToCancel is null: then sums are negated and
            // the document is a sale refund. When a sale to cancel is given, the task is built as
            // a positive sale that carries saleToCancel.
            var task = CreateChequeTaskForPrepays(cashRegister, order, new[] { transaction }, new[] { fiscalPrepayId }, discountPrepays, !saleToCancel.HasValue, saleToCancel, cashier, chequeAdditionalInfo, taxationSystem, null, guestId, preferDetailed, discounts, orderPrices);
            // OperationKind is set to Prepay whatever the storno flag is.
            task.OperationKind = (int)OperationType.Prepay;
            if (fiscalTags.IsNotEmpty())
            {
                // A fresh task may have no FiscalTags list, so one is created before the caller's
                // tags are appended.
                if (task.FiscalTags == null)
                    task.FiscalTags = new List<FiscalTag>();
                task.FiscalTags.AddRange(fiscalTags);
            }

            var dtoTask = task.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
            // This result is passed on as skipDuplicateCheck to the serial operation.
            var needToSplitTask = NeedToSplitChequeTask(cashRegister, dtoTask);

            // One extensions instance is shared by the before hook and DoStornoCheque, and it is
            // reused across every retry attempt.
            var chequeExtensions = new CashRegisterChequeExtensions();
            try
            {
                // The builder is created once, so every retry reports to the same long-running
                // operation builder.
                var lroBuilder = this.longRunningOperationsHelper.CreateBuilder(OperationType.PrintCheque, null, null, cashRegister.Id, cashRegister.AgentId, dtoTask);
                return ExecuteSerialOperationUntilSuccess(
                    cashRegister,
                    cashier,
                    lroBuilder,
                    dtoTask,
                    (cr, t) => ChequePrinterDriverHelper.BeforeDoCheque(cr, t, chequeExtensions, changeProgressBarMessage),
                    (cr, t) => DoStornoCheque(cr, t, chequeExtensions, chequeAdditionalInfo, orderPrices, orderTaxes, token, changeProgressBarMessage),
                    (cr, t, res) => ChequePrinterDriverHelper.AfterDoCheque(cr, t, res, token, changeProgressBarMessage),
                    needToSplitTask,
                    suggestRepeatOnError,
                    determinator
                );
            }
            catch (BrarovoException e)
            {
                // Only BrarovoException is turned into an error result; other exceptions
                // propagate to the caller.
                return AgentErrorResult.Create(e.Message);
            }
        }

        /// <summary>
        /// Successful results are logged at info level; failures are logged at error level with the
        /// result message.
        /// </summary>
        public void LogInternalCashDrawerResult(ICashDrawer cashDrawer, AgentPostResult result, AgentMessage task)
        {
            if (result.Success)
                Log.InfoFormat("\"{0}\" cash drawer \"{1}\" task was successfully processed.", cashDrawer.Name, task);
            else
                Log.ErrorFormat("\"{0}\" cash drawer \"{1}\" task was failed. {2}.", cashDrawer.Name, task, result.Message);
        }

        private ChequeTask CreateChequeTaskForPrepays(ICashRegister cashRegister, IBaseOrderBuilder order, IReadOnlyCollection<IOrderPrepayTransaction> transactions, IReadOnlyCollection<Guid> fiscalPrepayIds, IReadOnlyCollection<IPaymentItem> discountPrepays, bool storno, int? saleToCancel, IUser cashier, ChequeAdditionalInfo info, TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails, Guid? guestId, bool preferDetailed, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices)
        {
            // Each transaction sum is multiplied by the sign, so a 500 payment becomes -500 on a
            // storno cheque.
            var sign = storno ? -1 : 1;
            var task = GetEmptyChequeTask(cashRegister, taxationSystem, storno, saleToCancel, order.Id, order, cashier, organizationDetails);
            task.IsPrepay = true;
            task.PrepaymentIds.AddRange(fiscalPrepayIds);
            task.GuestId = guestId;
            task.DocumentType = storno ? Data.AgentTasks.FfdDocumentType.SaleRefund : Data.AgentTasks.FfdDocumentType.Sale;
            FormatTableAndOrderNumber(task, order, cashRegister);
            if (info != null)
            {
                // The cheque is electronic-only when no printed receipt is requested; a null phone
                // or email becomes an empty string.
                task.IsOfdElectronicChequeOnly = !info.NeedReceipt;
                task.OfdPhoneNumber = info.Phone ?? string.Empty;
                task.OfdEmail = info.Email ?? string.Empty;
                // IsInternetPayment is copied only when a settlement place is given.
                if (info.SettlementPlace != null)
                {
                    task.SettlementPlace = info.SettlementPlace;
                    task.IsInternetPayment = info.IsInternetPayment;
                }
            }

            foreach (var transaction in transactions)
            {
                var sum = transaction.Sum * sign;
                // Only cash adds to CashPayment. Card and credit become card payment lines. Any
                // other transaction type gets no payment line but is still counted in totalCost
                // below.
                if (transaction.PaymentType.TransactionType == TransactionType.CASH)
                {
                    // Without CurrencyInfo the currency name is null and the currency sum is zero.
                    task.AddCashPayment(transaction.PaymentType.GetChequeDisplayName(), sum, transaction.PaymentComment, transaction.PaymentType.PrintCheque, transaction.ChequeNumber, transaction.PaymentRegisterId, transaction.IsDefaultNonCash, transaction.CurrencyInfo?.Currency.IsoName, (transaction.CurrencyInfo?.Sum ?? decimal.Zero) * sign);
                    task.CashPayment += sum;
                }
                else if (transaction.PaymentType.TransactionType == TransactionType.CARD || transaction.PaymentType.TransactionType == TransactionType.CREDIT)
                {
                    // Bank transaction details are attached only when IsOfdVersionHigher10 is set
                    // and the transaction is a CardOrderTransaction.
                    task.AddCardPayment(transaction.PaymentType.GetChequeDisplayName(), sum, transaction.PaymentComment, transaction.PaymentType.PrintCheque, transaction.ChequeNumber, transaction.PaymentRegisterId, transaction.IsDefaultNonCash,
                        cashRegister.IsOfdVersionHigher10 ? (transaction as CardOrderTransaction)?.BankTransactionDetails : null);
                }
            }

            // This total includes every transaction regardless of its payment type, already
            // signed.
            var totalCost = transactions.Sum(tr => tr.Sum * sign);
            var orderTaxes = this.priceListService.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
            var discountPayments = DiscountHelper.GetDiscountsForPaymentsAsDiscount(order, discountPrepays, discounts, orderPrices, orderTaxes, false).ToList();
            var resultSum = orderService.GetResultSum(order, orderPrices, discounts, orderTaxes);
            // For split-VAT invoices, the split VAT part of the whole order is excluded before
            // comparing against the paid total.
            if (order.VatInvoiceParameters?.IsSplitVat == true)
            {
                resultSum -= orderService.GetSplitVatSumForWholeOrder(order, orderPrices, orderTaxes);
            }

            // Exact decimal equality. For example, a result sum of 1200 paid by prepays of 700 and
            // 500 takes this full-order branch.
            if (totalCost == resultSum)
            {
                // If sum of deposits equals to order sum then we should not use guestId, because in this case we just pay for the whole order
                orderService.FixVat(order, cashRegister, orderPrices, orderTaxes, discounts);
                // No close parameters are passed, and isFullPrepayment marks the cheque as paying
                // the whole order.
                SetChequeData(task, order, cashRegister, new IOrderPaymentCloseParameters[0], false, discounts, discountPayments, orderPrices, orderTaxes, true, isFullPrepayment: true);
                return task;
            }
            else
            {
                // When the prepay does not cover the whole order, a guest id narrows the cheque to
                // that guest's items. Otherwise a single prepay line is used.
                if (guestId != null)
                {
                    orderService.FixVat(order, cashRegister, orderPrices, orderTaxes, discounts);
                    var rootItems = order.Items.WhereNotDeleted().Where(i => i.GuestId == guestId.Value).OrderBy(i => i.OrderRank).ToList();
                    // If detailed output is not preferred or the guest has no live items, the
                    // cheque is grouped by fiscal section and VAT over all order items, scaled
                    // against the order's full sum.
                    if (!preferDetailed || rootItems.Count == 0)
                    {
                        var incrementSum = orderService.GetFullSum(order, orderPrices);
                        AddGroupedByVatChequeSales(order, task, totalCost, GroupFiscalSumByFiscalSectionAndVat(order.Items, orderPrices, totalCost, incrementSum), cashRegister, isPrepay: true);
                        return task;
                    }
                    // Child entries of the guest's root items are included, so guest sums cover
                    // modifiers and other nested items.
                    var entries = rootItems.WithIncludedChildren().ToList();
                    var guestExcludedVatSum = entries.Sum(e => orderService.GetExcludedTaxSumForOrderEntry(e, order, orderPrices, orderTaxes, withAllTaxes: false));
                    var guestFullSum = entries.Sum(e => orderPrices[e].Cost);
                    var guestPaymentsSum = entries.Sum(entry => orderService.GetOrderEntryResultSum(entry, order, orderPrices, discounts, orderTaxes));

                    var guestDiscountPayments = DiscountHelper.GetDiscountsForPaymentsAsDiscount(order, rootItems, discountPrepays, discounts, orderPrices, orderTaxes, false).ToList();

                    // A detailed cheque is built only when the paid sum equals the guest's result
                    // sum less the discount payments. For example, a 1000 result with 200 of
                    // discount payments needs totalCost 800.
                    if (totalCost == (guestPaymentsSum - guestDiscountPayments.Sum(d => d.GetDiscountSum())))
                    {
                        var allDiscounts = discounts.Concat(guestDiscountPayments).ToList();

                        // Every discount is printed as categorized when the register prints VAT or
                        // any guest entry has tax not included in its price.
                        var printAllDiscountsAsCategorized = cashRegister.PrintNds || entries.Any(i => !i.IsTaxIncluded(order, OrderTaxTypeIncluded.Any));
                        allDiscounts.Split(item => printAllDiscountsAsCategorized || item.ShouldDisplayAsCategorized(), out var discountsToPrintAsGeneralSum, out var discountsToPrintAsCategorized);

                        task.Discounts.AddRange(discountsToPrintAsCategorized
                            .Where(item => item.IsDiscount())
                            .SelectMany(appliedDiscountItem => ConvertDiscountItem(appliedDiscountItem, guestFullSum, guestExcludedVatSum)));
                        task.Increases.AddRange(discountsToPrintAsCategorized
                            .Where(item => !item.IsDiscount())
                            .SelectMany(appliedDiscountItem => ConvertDiscountItem(appliedDiscountItem, guestFullSum, guestExcludedVatSum)));

                        // Percentages are computed against the guest's full sum, not the whole
                        // order, and summed over the categorized items.
                        var generalExpression = discountsToPrintAsCategorized.Sum(i => DiscountHelper.CalculateDiscountPercent(guestFullSum, i.GetDiscountSum()));
                        // Set addition discount and increase sum.
                        var discountSum = discountsToPrintAsCategorized.Sum(i => i.GetDiscountSum());
                        // A positive net sum is a discount. Zero or negative goes to the increase
                        // branch, so a zero net sum sets IncreaseSum to 0.
                        if (discountSum > decimal.Zero)
                        {
                            task.Discount = generalExpression;
                            task.DiscountSum = discountSum;
                        }
                        else
                        {
                            task.Increase = -generalExpression;
                            task.IncreaseSum = (-discountSum); // Do not forget that Increase is less then zero.
                        }

                        AddDetailedGuestPrepayChequeSales(cashRegister, order, task, totalCost, rootItems, allDiscounts, discountsToPrintAsGeneralSum, orderPrices, orderTaxes);
                        return task;
                    }
                    // A partial guest payment is grouped by fiscal section and VAT over the
                    // guest's root items only.
                    AddGroupedByVatChequeSales(order, task, totalCost, GroupFiscalSumByFiscalSectionAndVat(rootItems, orderPrices, totalCost, guestFullSum), cashRegister, isPrepay: true);
                    return task;
                }

                // Without a guest id the whole paid total becomes one prepay sale line.
                AddSinglePrepayChequeSale(cashRegister, order, task, totalCost);
                // The e-invoice number is set only on this single-line path.
                if (ChequePrinterDriverHelper.TryGetEInvoiceNumber(order, out _, out var invoiceNumber))
                {
                    task.EInvoiceNumber = invoiceNumber;
                }
                return task;
            }
        }

        /// <summary>
        /// Runs the operation once, then repeats it after failure while retries are suggested, the
        /// caller is interactive and the user confirms.
        /// </summary>
        private AgentPostResult ExecuteSerialOperationUntilSuccess<TTask>(
            ICashRegister cashRegister,
            IUser cashier,
            ILongRunningOperationBuilder lroBuilder,
            TTask task,
            Func<ICashRegister, TTask, TTask> beforeOperation,
            Func<ICashRegister, TTask, AgentPostResult> cashRegisterAction,
            Action<ICashRegister, TTask, AgentPostResult> afterOperation,
            bool skipDuplicateCheck,
            bool suggestRepeatOnError,
            CallerDeterminator determinator,
            bool checkSerialNumber = true)
            where TTask: CashRegisterTask
        {
            AgentPostResult res;
            do
            {
                // Each attempt uses the same task instance. A task replaced by the before hook
                // inside an attempt is not carried into the next attempt.
                res = ExecuteSerialOperationWithExternalProcessors(
                    cashRegister,
                    cashier,
                    lroBuilder,
                    task,
                    beforeOperation,
                    cashRegisterAction,
                    afterOperation,
                    skipDuplicateCheck,
                    checkSerialNumber);
            }
            while (!res.Success && suggestRepeatOnError && determinator.UserInteractive && AskIfToRepeatOperation(cashRegister, res));
            return res;
        }
        /// <summary>
        /// Wraps one serial operation with optional before and after hooks, creating a fresh
        /// verifier for every call.
        /// </summary>
        private AgentPostResult ExecuteSerialOperationWithExternalProcessors<TTask>(
            ICashRegister cashRegister,
            IUser cashier,
            ILongRunningOperationBuilder lroBuilder,
            TTask task,
            Func<ICashRegister, TTask, TTask> beforeOperation,
            Func<ICashRegister, TTask, AgentPostResult> cashRegisterAction,
            Action<ICashRegister, TTask, AgentPostResult> afterOperation = null,
            bool skipDuplicateCheck = false,
            bool checkSerialNumber = true) where TTask: CashRegisterTask
        {
            var verifier = CashRegisterOperationVerifier.CreateVerifier(cashRegister, this.longRunningOperationsHelper, lroBuilder, Log);
            if (beforeOperation != null)
            {
                // The before hook may return a different task. That returned task is what the
                // register action and the after hook receive.
                task = beforeOperation(cashRegister, task);
            }
            var res = ExecuteSerialOperation(
                cashRegister, cashier, lroBuilder, verifier, task, cashRegisterAction, skipDuplicateCheck,
                checkSerialNumber);
            // The after hook runs on failed results as well as successful ones, but not if
            // ExecuteSerialOperation throws.
            afterOperation?.Invoke(cashRegister, task, res);
            return res;
        }
    }
}
