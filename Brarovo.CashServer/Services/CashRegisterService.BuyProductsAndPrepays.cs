/*
 * Builds and prints fiscal cheques for two kinds of operation, and holds helpers that build local
 * tax lines for a cheque task. FfdBuyProducts flattens the products together with their children
 * and uses the total and zero-cheque support to decide whether a cheque is needed. It then fills a
 * ChequeTask with a sale for each printable line and a single cash or card payment, and sends it
 * to the register through ExecuteSerialOperationUntilSuccess. After a successful result it fires a
 * front event and, for cash, records a pay-in or pay-out transaction against the session.
 * PrintPrepays gets its task from CreateChequeTaskForPrepays, may add extra markup after the
 * cheque, and runs the before, do and after cheque steps with the lock token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontAgentMessages;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Cash;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PaymentCategories;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.Data.ChequeTask;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Задача на печать чека
        /// </summary>
        /// <param name="session">Сессия, которой принадлежит чек</param>
        /// <param name="paymentType">Платежный тип, по которому выполняется возврат средств безналичными</param>
        /// <param name="products">Возвращаемые товары</param>
        /// <param name="cashier">Пользователь, который выбил чек</param>
        /// <param name="authData">Информация об аутентификации</param>
        /// <param name="chequeAdditionalInfo">Информация об адрес и дате оплаты (нужно форме 9 до ФФД1.1)</param>
        /// <param name="taxationSystem">Используемая система НО</param>
        /// <param name="organizationDetails">Анонимные реквизиты организации чека</param>
        /// <param name="documentType">Тип фискального документа</param>
        /// <param name="changeProgressBarMessage">Действие для изменения состояния загрузочной полосы. Если не null, то при выборе урезанного протокола печати чека у пользователя будет спрашиваться подтверждение на печать чека</param>
        /// <param name="determinator">Определитель места вызова удаленного сервиса</param>
        /// <param name="suggestRepeatOnError">Признак того, что при получении решения COMPLETE, нужно предложить повторить операцию</param>
        /// <returns>Задача для ККМ, в которой будет производиться печать</returns>
        public AgentPostResult FfdBuyProducts(ICafeSession session, IPaymentType paymentType,
            IReadOnlyCollection<ReturnProductData> products, IUser cashier, IAuthData authData,
            ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails,
            FfdDocumentType documentType,
            Action<string> changeProgressBarMessage, CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            // Only these five arguments are required; chequeAdditionalInfo may be null and is
            // checked before use further down.
            if (session == null)
                throw new ArgumentNullException("session");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            if (products == null)
                throw new ArgumentNullException("products");
            if (cashier == null)
                throw new ArgumentNullException("cashier");
            if (authData == null)
                throw new ArgumentNullException("authData");

            // StartWith puts each parent ahead of its own children, so a product A with children B
            // and C becomes [A, B, C], and the flat array keeps every line in print order.
            var allProducts = products.SelectMany(p => p.Children.StartWith(p)).ToArray();
            // The total covers children as well as parents, so for A = 100, B = 20 and C = 0 it is
            // 120; this one figure drives the zero-sum decision, the cheque result sum, the
            // payment and the cash movement.
            decimal totalSum = allProducts.Sum(s => s.Sum);

            var cashRegister = session.CashRegister;
            var messageId = Guid.NewGuid();
            AgentPostResult result = null;
            // A zero total skips the fiscal cheque only when the register cannot take zero
            // cheques; the call still counts as a success, so the events further down fire with a
            // sum of 0.
            if (totalSum == 0 && !IsZeroChequeTaskSupported())
            {
                Log.Debug($"Total sum of products for storno = {totalSum}. No fiscal cheque is required.");
                result = new AgentOkResult {Success = true};
            }
            else
            {
                // The mapping is read before the PrintCheque check, but only the card payment
                // branch uses it.
                var paymentTypeToRegisterId = cashRegister.GetPaymentTypeToRegisterIdMapping(paymentType);

                // When the payment type does not print cheques, no task is built, result stays
                // null and is later set to success, so the events and cash transaction are still
                // recorded.
                if (paymentType.PrintCheque)
                {
                    // The new messageId is passed into the task, so each call to this method
                    // produces a task with its own id.
                    var bill = GetEmptyChequeTask(cashRegister, taxationSystem, true, null, messageId, null, cashier,
                                                organizationDetails);

                    bill.DocumentType = documentType;
                    // Buy and BuyRefund are purchases; SaleRefund and BuyRefund are reversals.
                    // Storno also marks the cheque as a product refund.
                    bill.IsBuy = documentType == FfdDocumentType.Buy || documentType == FfdDocumentType.BuyRefund;
                    // SaleRefund also sets Storno while IsBuy stays false, so that document type
                    // is sent as a refund that is not a purchase.
                    bill.Storno = documentType == FfdDocumentType.SaleRefund || documentType == FfdDocumentType.BuyRefund;
                    bill.IsProductRefund = bill.Storno;

                    if (chequeAdditionalInfo != null)
                    {
                        // A customer who does not need a printed receipt gets only the electronic
                        // cheque; a null phone or email is sent as an empty string instead.
                        bill.IsOfdElectronicChequeOnly = !chequeAdditionalInfo.NeedReceipt;
                        bill.OfdPhoneNumber = chequeAdditionalInfo.Phone ?? string.Empty;
                        bill.OfdEmail = chequeAdditionalInfo.Email ?? string.Empty;
                    }

                    // A line gets onto the cheque if it is a main dish, has a non-zero sum, or its
                    // dish is marked printable; for example, a free modifier that is not printable
                    // is left off, and because its sum is zero the cheque still balances with the
                    // total.
                    foreach (var product in
                        allProducts.Where(p => p.IsMainDish || p.Sum != 0 || p.Dish.ChequePrintable))
                    {

                        // The department comes from the group's fiscal section map keyed by
                        // cooking place type, and falls back to 1 when the dish has no type or the
                        // map has no entry for it.
                        var department = product.Dish.CookingPlaceType != null
                            ? configService.Group.Current.FiscalSectionMap.GetOrDefault(product.Dish.CookingPlaceType, 1)
                            : 1;
                        var name = product.Dish.GetLocalizedName();
                        // The size name is added to the product name through the localized format
                        // only when the line has a size.
                        var productNameWithSize = product.Size != null
                            ? string.Format(ChequeLocalResources.ProductNameWithSizeFormat, name, product.Size.Name)
                            : name;
                        // Each line keeps its own price, amount, VAT and sum. A line with no tax
                        // category is marked non-taxable, and IsCalculated is true only when a
                        // category exists and is itself calculated.
                        bill.Sales.Add(new ChequeSale(productNameWithSize, product.Price, product.Amount, department, product.Nds, 0, 0, product.Sum)
                        {
                            IsTaxable = product.TaxCategory != null,
                            IsCalculated = product.TaxCategory?.IsCalculated == true,
                            Code = product.Dish.Num,
                            ProductId = product.Dish.Id,
                            TaxId = cashRegister.GetTaxId(product.TaxCategory?.Id),
                            GtinCode = product.Dish.GetGtinCode(),
                            ItemCategory = product.Dish.ItemCategory?.Code,
                            Ffd12 = GetFfd12Data(cashRegister, product.Dish, false),
                            MeasuringUnit = product.Dish.MeasuringUnit.ConvertToInfo(),
                            OrderItemIds = null,
                        });
                    }

                    // The cheque is always detailed here, so the sale lines above are printed
                    // rather than just a total.
                    bill.Detailed = true;
                    bill.ResultSum = totalSum;
                    // Only Buy maps to ProductsBuy; every other document type, including
                    // SaleRefund, is logged as ProductsBuyRefund.
                    bill.OperationKind = (int)((documentType == FfdDocumentType.Buy) ? Data.LongRunningOperations.OperationType.ProductsBuy : Data.LongRunningOperations.OperationType.ProductsBuyRefund);
                    // The whole total goes into a single payment: the cash amount for cash
                    // transactions, otherwise one card payment tied to the mapped register id.
                    if (paymentType.TransactionType == TransactionType.CASH)
                    {
                        bill.CashPayment = totalSum;
                    }
                    else
                    {
                        bill.CardPayments.Add(
                            new ChequeCardPayment(string.Empty, totalSum, string.Empty)
                            {
                                PaymentRegisterId = paymentTypeToRegisterId.RegisterId,
                                IsDefaultNonCash = paymentTypeToRegisterId.IsDefaultNonCash
                            });
                    }
                    var cashRegisterChequeExtensions = new CashRegisterChequeExtensions();

                    // When the setting is on, the register fills in the extra user data and gets
                    // the department code from the corporate properties.
                    if (AdditionalUserDataInCheque)
                    {
                        bill.FillAdditionalUserData = true;
                        bill.DepartmentCode = FrontCorporatedProperties.Instance.DepartmentCode;
                    }

                    // The same DTO object is given to the log builder and to the print call, so
                    // the logged task is the one that is printed.
                    var dtoBill = bill.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
                    var dataForLog = this.longRunningOperationsHelper.CreateBuilder(
                        documentType == FfdDocumentType.Buy ? Data.LongRunningOperations.OperationType.ProductsBuy : Data.LongRunningOperations.OperationType.ProductsBuyRefund,
                        sessionId: null,
                        cashRegisterId: cashRegister.Id,
                        agentId: cashRegister.AgentId,
                        task: dtoBill);

                    try
                    {
                        // Only the main print step is given, with no before or after step. The
                        // lambda ignores its parameters and uses the captured register and DTO,
                        // and it passes no order prices, taxes or lock token.
                        result = ExecuteSerialOperationUntilSuccess(cashRegister, cashier, dataForLog, dtoBill,
                            null,
                            (cr, t) => ChequePrinterDriverHelper.DoCheque(cashRegister, dtoBill, chequeAdditionalInfo,
                                cashRegisterChequeExtensions, null, null,
                                LockedObjectsTokenExtensions.Empty, changeProgressBarMessage),
                            null,
                            false,
                            suggestRepeatOnError,
                            determinator,
                            true);
                        // A failed print returns at once, so neither the front event nor the cash
                        // transaction is recorded for it.
                        if (!result.Success)
                            return result;
                    }
                    catch (BrarovoException exc)
                    {
                        // Only BrarovoException is turned into an error result; any other
                        // exception is passed on to the caller.
                        Log.Warn("BrarovoException on cheque processing (prepay).", exc);
                        return AgentErrorResult.Create(exc.Message);
                    }
                }
                if (result == null)
                {
                    result = new AgentOkResult { Success = true };
                }
            }

            // This runs for every success, including the cases where no cheque was printed because
            // the sum was zero or the payment type does not print.
            if (result != null && result.Success)
            {
                bool isBuy = (documentType == FfdDocumentType.Buy);
                string comment = isBuy ? BuyChequeLocalResources.BuyTransactionComment : BuyChequeLocalResources.BuyRefundTransactionComment;
                // The front event gets the localized buy or refund comment and the payment type
                // name, which tell the two cases apart.
                FrontEventsHelper.FireBuyChequePrint(cashier, session, totalSum, comment, paymentType.Name, isBuy);
            }

            // Cash movement is recorded only for cash payment types; card payments change nothing
            // in the drawer here.
            if (result != null && result.Success && (paymentType.TransactionType == TransactionType.CASH))
            {
                bool isBuy = (documentType == FfdDocumentType.Buy);
                string comment = (documentType == FfdDocumentType.Buy) ? BuyChequeLocalResources.BuyTransactionComment : BuyChequeLocalResources.BuyRefundTransactionComment;
                var eventType = isBuy ? UserActionEventType.PAY_OUT : UserActionEventType.PAY_IN;
                var transactionType = isBuy ? TransactionType.PAYOUT : TransactionType.PAYIN;
                // The sign follows the direction of the money: with a total of 150, Buy gives -150
                // as a pay-out and a refund gives +150 as a pay-in; Math.Abs keeps the sign
                // correct even if the total comes in negative.
                decimal resultSum = isBuy ? -Math.Abs(totalSum) : Math.Abs(totalSum);
                // The event is posted to the cash registers account from the chart of accounts and
                // time-stamped with the local clock.
                var payInEvent = new CashServer.Data.PayInOutEvent(DateTime.Now, transactionType, eventType, configService.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount, null, resultSum, comment, cashier, authData, session, null);
                // The steps must run in this order: save the event and queue it, build the
                // transaction from the saved event, save and queue that, and then add it to the
                // session's close event so session totals include it.
                this.eventsManager.Save(payInEvent);
                this.cashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(payInEvent.NullSafeConvertTo<Brarovo.Data.PayInOutEvent>());
                var payInEventTransaction = new CashServer.Data.Entities.PayInOutTransaction(payInEvent, payInEvent.IsFiscal);
                this.localTransactionManager.SaveTransactions(new[] { payInEventTransaction });
                this.cashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(payInEventTransaction.NullSafeConvertTo<Brarovo.Data.PayInOutTransaction>());
                session.PartialUpdateCloseSessionEvent(null, null, null, new[] { payInEventTransaction }, null, false);
            }
            return result;
        }

        private void FillPastOrderLocalTax(
            ChequeTask chequeTask,
            IClosedOrderItemLocalTaxes localTaxes,
            int index)
        {
            PastOrderLocalTaxInfo pastOrderLocalTax;
            // Each index 0 to 4 picks the matching Tax1 to Tax5 slot; a missing PastOrderTaxes
            // gives null and the method returns without changing anything.
            switch (index)
            {
                case 0:
                    pastOrderLocalTax = localTaxes.PastOrderTaxes?.Tax1;
                    break;
                case 1:
                    pastOrderLocalTax = localTaxes.PastOrderTaxes?.Tax2;
                    break;
                case 2:
                    pastOrderLocalTax = localTaxes.PastOrderTaxes?.Tax3;
                    break;
                case 3:
                    pastOrderLocalTax = localTaxes.PastOrderTaxes?.Tax4;
                    break;
                case 4:
                    pastOrderLocalTax = localTaxes.PastOrderTaxes?.Tax5;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("index", index, "Local tax index is out of the range from 0 to 4");
            }

            if (pastOrderLocalTax == null)
                return;

            // A missing ratio counts as 1, and a fractional one such as 2.5 is replaced by 1, so
            // sums are divided only by whole ratios; with ratio 2, a tax sum of 10.00 adds 5.00.
            decimal pastOrderLocalTaxRatio = localTaxes.PastOrderTaxes?.TaxRatio ?? 1m;
            if (!DecimalUtils.IsIntegral(pastOrderLocalTaxRatio))
                pastOrderLocalTaxRatio = 1m;

            // If the list already has an entry at this index, the new sum is added to it.
            // Otherwise a new item is appended to the end of the list, but only when its percent
            // is not zero.
            if (chequeTask.LocalTaxes.Count > index)
            {
                chequeTask.LocalTaxes[index] = GetPastOrderLocalTaxItem(pastOrderLocalTax.Info, pastOrderLocalTaxRatio, chequeTask.LocalTaxes[index], false);
            }
            else
            {
                var localTax = GetPastOrderLocalTaxItem(pastOrderLocalTax.Info, pastOrderLocalTaxRatio, null, false);
                if (localTax != null && localTax.Percent != 0)
                    chequeTask.LocalTaxes.Add(localTax);
            }

            // The VAT list is handled the same way; when an existing VAT entry is updated, the
            // method stops there.
            if (chequeTask.LocalTaxVats.Count > index)
            {
                chequeTask.LocalTaxVats[index] = GetPastOrderLocalTaxItem(pastOrderLocalTax.Info, pastOrderLocalTaxRatio, chequeTask.LocalTaxVats[index], true);
                return;
            }

            var localTaxVat = GetPastOrderLocalTaxItem(pastOrderLocalTax.Info, pastOrderLocalTaxRatio, null, true);
            if (localTaxVat != null && localTaxVat.Percent != 0)
                chequeTask.LocalTaxVats.Add(localTaxVat);
        }
        
        private ChequeTaskDiscountIncreaseItem GetPastOrderLocalTaxItem(
            LocalTaxInfo info,
            decimal ratio,
            ChequeTaskDiscountIncreaseItem tax,
            bool vat)
        {
            // The VAT sum counts as 0 when it is missing. The amount is divided by the ratio and
            // rounded by currency rules, so 10.01 over 2 gives 5.005 before rounding.
            var sum = CurrencyHelper.CurrencySpecificFractionalMoneyRound((vat ? info.VatSum ?? 0 : info.Sum) / ratio);

            // A new item takes the tax's name and its percent, or its VAT percent (0 when
            // missing).
            if (tax == null)
            {
                tax = new ChequeTaskDiscountIncreaseItem(
                    info.LocalTax.Name.Value,
                    vat ? info.VatPercent ?? 0 : info.Percent,
                    sum);
            }
            else
            {
                // An existing item keeps its name and percent and gets a new object with the
                // summed amount; for example, 3.00 plus 5.00 gives 8.00.
                tax = new ChequeTaskDiscountIncreaseItem(
                    tax.Name,
                    tax.Percent,
                    tax.Sum + sum);
            }

            return tax;
        }

        private ChequeTaskDiscountIncreaseItem GetLocalTaxItem(IOrderEntryLocalTax info, ChequeTaskDiscountIncreaseItem tax, int index, bool vat = false)
        {
            // When the entry has no tax at this index, the incoming item is returned unchanged,
            // and it may be null.
            if (info == null)
                throw new ArgumentNullException("info");
            var taxInfo = info.GetTax(index);
            if (taxInfo == null)
                return tax;
            if (tax == null)
            {
                // This follows GetPastOrderLocalTaxItem but uses the total amounts and no ratio; a
                // missing VAT sum adds 0.
                tax = new ChequeTaskDiscountIncreaseItem(
                    taxInfo.LocalTax.Name,
                    vat ? taxInfo.VatPercent ?? 0 : taxInfo.Percent,
                    vat ? taxInfo.VatSum?.Total ?? 0 : taxInfo.Sum.Total);
            }
            else
            {
                tax = new ChequeTaskDiscountIncreaseItem(
                    tax.Name,
                    tax.Percent,
                    tax.Sum + (vat ? taxInfo.VatSum?.Total ?? 0 : taxInfo.Sum.Total));
            }
            return tax;
        }

        #region Prepay operations

        /// <summary>
        /// Выполняет печать предоплат или скидок в карте на чек.
        /// </summary>
        /// <param name="cashRegister">Касса печати чека</param>
        /// <param name="order">Счет, для которого выполняется печать счета</param>
        /// <param name="transactions">Транзакции предоплат в заказ</param>
        /// <param name="discountPrepays">Суммы скидок, которые нужно вывести на чек оплаты в карте</param>
        /// <param name="cashier">Кассир, с из под которого выводится чек.</param>
        /// <param name="changeProgressBarMessage">Действие для изменения состояния загрузочной полосы. Если не null, то при выборе урезанного протокола печати чека у пользователя будет спрашиваться подтверждение на печать чека</param>
        /// <param name="chequeAdditionalInfo">Информация об адресе и дате оплаты для каждой компании по анонимному RNM (для чека).</param>
        /// <param name="taxationSystem">Используемая система НО.</param>
        /// <param name="organizationDetails">Анонимные реквизиты организации</param>
        /// <param name="preferDetailed">Если true, чек будет печататься подробный, независимо от настроек подсистемы групп счетов (кроме шаблонов)</param>
        /// <param name="discounts">Данные о скидках</param>
        /// <param name="orderPrices">Данные о ценах в счете</param>
        /// <param name="token">Токен блокировок счёта для данной задачи печати.</param>
        /// <param name="determinator">Место вызова</param>
        /// <param name="suggestRepeatOnError">Признак того, что при получении решения COMPLETE, нужно предложить повторить операцию</param>
        /// <returns>Результат аргегации команд в агент.</returns>
        public AgentPostResult PrintPrepays(
            ICashRegister cashRegister,
            IBaseOrderBuilder order,
            IReadOnlyCollection<IOrderPrepayTransaction> transactions,
            IReadOnlyCollection<Guid> fiscalPrepayIds,
            IReadOnlyCollection<IPaymentItem> discountPrepays,
            IUser cashier,
            Action<string> changeProgressBarMessage,
            ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails,
            Guid? guestId,
            bool preferDetailed,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            ILockedObjectsToken token,
            CallerDeterminator determinator,
            bool suggestRepeatOnError)
        {
            // The task is built by CreateChequeTaskForPrepays with this method's own arguments,
            // and it is then marked as a Close operation for logging.
            var task = CreateChequeTaskForPrepays(cashRegister, order, transactions, fiscalPrepayIds, discountPrepays, false, null, cashier,
                                chequeAdditionalInfo, taxationSystem, organizationDetails, guestId, preferDetailed, discounts, orderPrices);
            task.OperationKind = (int)Data.LongRunningOperations.OperationType.Close;
            var cashRegisterChequeExtensions = new CashRegisterChequeExtensions();

            // The extra markup is added only when the cheque service supports it.
            if (this.cashChequeService.HasCashRegisterChequeAdditionMarkup())
            {
                var resultSumWithoutExcludedVat = orderService.GetResultSumWithoutExcludedVat(order, discounts,
                    orderPrices);
                var excludedVatSum = orderService.GetExcludedTaxSumForOrder(order, orderPrices, orderTaxes, true);

                // The markup is added only when the cheque total equals the order total, that is
                // the result sum without excluded VAT plus the excluded VAT. For example, 900 +
                // 100 matches a 1000 cheque, while a 500 cheque gets no markup.
                if(task.ResultSum == resultSumWithoutExcludedVat + excludedVatSum)
                {
                    var cashRegisterChequeAdditionMarkup =
                        this.cashChequeService.GetCashRegisterChequeAdditionMarkup(
                            order, task, cashRegister, organizationDetails);

                    // Inserting at position 0 puts this markup before anything already queued to
                    // print after the cheque.
                    cashRegisterChequeExtensions.AfterCheque.InsertRange(0,
                        cashRegisterChequeAdditionMarkup.Elements().ToList());
                }
            }

            try
            {
                var dtoTask = task.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
                var dataForLog = this.longRunningOperationsHelper.CreateBuilder(
                    Data.LongRunningOperations.OperationType.Close,
                    sessionId: null,
                    cashRegisterId: cashRegister.Id,
                    agentId: cashRegister.AgentId,
                    task: dtoTask);
                // Unlike the buy cheque, this runs the before, do and after steps; the lock token
                // goes to both the print and the after step, together with the order prices and
                // taxes.
                return
                    ExecuteSerialOperationUntilSuccess(cashRegister, cashier, dataForLog, dtoTask,
                        (cr, t) => ChequePrinterDriverHelper.BeforeDoCheque(cr, t, cashRegisterChequeExtensions, changeProgressBarMessage),
                        (cr, t) => ChequePrinterDriverHelper.DoCheque(cr, t, chequeAdditionalInfo, cashRegisterChequeExtensions,
                                orderPrices, orderTaxes, token, changeProgressBarMessage),
                        (cr, t, res) => ChequePrinterDriverHelper.AfterDoCheque(cr, t, res, token, changeProgressBarMessage),
                        false,
                        suggestRepeatOnError,
                        determinator,
                        true);
            }
            catch (BrarovoException exc)
            {
                // As in FfdBuyProducts, only BrarovoException becomes an error result with its
                // message; any other exception is passed on to the caller.
                Log.Warn("BrarovoException on do cheque.", exc);
                return AgentErrorResult.Create(exc.Message);
            }
        }
        #endregion
    }
}
