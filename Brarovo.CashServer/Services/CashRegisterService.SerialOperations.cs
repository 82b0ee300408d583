/*
 * Serializes cash register operations and decides which cheques a closing order needs. Every
 * serial operation waits on one shared event, CashRegisterSerialOperationEvent, for up to
 * SerialOperationTimeout and sets it again in a finally block, so only one such operation runs at
 * a time across all registers; the register id is used only in log text. ExecuteSerialOperation
 * optionally reads device info, checks the serial number against the cafe session and then either
 * runs the action directly or hands it to the operation verifier, recording progress in the
 * long-running-operation builder. The fiscal and non-fiscal predicates weigh cheque payments,
 * prepayments, externally fiscalized payments, licences and the routine. The status methods poll
 * the device to refresh status bars, store OFD data and send electronic cheques, and they remember
 * the previous OFD poll to detect a stalled send queue.
 */
namespace Brarovo.CashServer.Services
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Xml.Linq;

    using log4net;

    using Brarovo.CashServer.Agent.Print;
    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Position;
    using Brarovo.Common.Ui;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Device;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.FrontAgentMessages;
    using Brarovo.CashServer.Services.Data.LongRunningOperations;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Orders.Documents;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.LongRunningOperations;
    using Brarovo.CashServer.Services.Licensing;
    using Brarovo.CashServer.Services.OperationVerifier;
    using Brarovo.CashServer.Print;
    using Brarovo.CashServer.Configs.Template;
    using Brarovo.Data;
    using IxteMex.Localization.Resources;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.DateTimeToStringConvert;
    using Brarovo.Framework.Extensions;

    using DriverResources = IxteMex.Localization.Resources.CashServerLocalResources;
    using PaymentPageLocalResources = IxteMex.Localization.Resources.PaymentPageLocalResources;

    using Brarovo.Data.Reporting;
    using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
    using ChequeTask = Brarovo.Data.ChequeTask;
    using PointOfSale = Brarovo.CashServer.Data.PointOfSale;
    #endregion

    /// <summary>
    /// Технологический сервис для прямого обращения к кассовому оборудованию.
    /// </summary>
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        #region Fields

        private AgentPostResult ExecuteSerialOperation<TTask>(
            ICashRegister cashRegister,
            IUser cashier,
            ILongRunningOperationBuilder lroBuilder,
            CashRegisterOperationVerifier operationVerifier,
            TTask task,
            Func<ICashRegister, TTask, AgentPostResult> cashRegisterAction,
            bool skipDuplicateCheck,
            bool checkSerialNumber)
            where TTask : CashRegisterTask
        {
            // The lock is taken before the try block, so a timeout returns the busy message
            // without reaching the finally that would set the event for an operation that never
            // started.
            var result = TryBeginSerialOperation(cashRegister.Id);
            if (result != null)
            {
                return AgentErrorResult.Create(result);
            }

            Log.InfoFormat("Begin serial operation on CashRegister {0}. {1} {2}", cashRegister.Id, task.GetType().Name, task.Id);
            try
            {
                // With no verifier there is no device-info read, serial check or duplicate check:
                // the task runs directly and only its status is recorded.
                if (operationVerifier == null)
                {
                    // The InProgress state and request are saved before the device is touched. If
                    // the action throws, Completed is never saved, and the finally still releases
                    // the serial lock.
                    lroBuilder
                        .SetStatus(OperationStatus.InProgress)
                        .SetRequestData(task)
                        .Save();

                    var simpleResult = cashRegisterAction(cashRegister, task);

                    lroBuilder
                        .SetStatus(OperationStatus.Completed)
                        .SetResponseData(simpleResult)
                        .Save();

                    return simpleResult;
                }
                else
                {
                    // Reading register info also serves as a reachability check. A failed read, or
                    // any result that is not a CashRegisterResult, stops the operation before
                    // anything is printed.
                    var cashRegisterInfoResult = ChequePrinterDriverHelper.GetCashRegisterInfo(cashRegister);
                    var cashRegisterInfo = cashRegisterInfoResult as CashRegisterResult;
                    if (cashRegisterInfo == null || !cashRegisterInfoResult.Success)
                    {
                        Log.Info(string.Format("Couldn't get cash register info from “{0}” ({1}) before executing serial operation, received {2} “{3}” (success = {4})",
                            cashRegister.Name, cashRegister.Id, cashRegisterInfoResult.GetType().Name, cashRegisterInfoResult.Message, cashRegisterInfoResult.Success));
                        // When the driver gives no message, the localized fallback is formatted
                        // with an empty argument, so the message names no register.
                        return AgentErrorResult.Create(cashRegisterInfoResult.Message.IsNullOrEmpty() ?
                                   string.Format(CashServerLocalResources.NoCashRegisterInfoBeforeCashOperation, string.Empty) :
                                   cashRegisterInfoResult.Message);
                    }

                    // The early returns for a missing register or a serial mismatch are inside the
                    // try block, so the finally still sets the serial event.
                    if (checkSerialNumber)
                    {
                        var error = CheckSerialNumber(cashRegister, cashRegisterInfo);
                        if (!error.IsNullOrEmpty())
                        {
                            return AgentErrorResult.Create(error);
                        }
                    }

                    // The verifier receives the action as a closure and decides whether and how to
                    // run it. The skipDuplicateCheck flag and the device info read above let it
                    // detect a repeated print.
                    var operationVerifyResult = operationVerifier.DoCashRegisterAction(
                        () => cashRegisterAction(cashRegister, task),
                        lroBuilder,
                        task,
                        skipDuplicateCheck,
                        cashier,
                        cashRegisterInfo);

                    Log.InfoFormat("Executed operation with duplicate print check: result ({0}), message ({1}).", operationVerifyResult.Success, operationVerifyResult.Message);

                    return operationVerifyResult;
                }
            }
            finally
            {
                this.EndSerialOperation(cashRegister.Id);
            }
        }

        /// <summary>
        /// Returns an empty string when the operation may proceed, or a localized error text. The
        /// caller treats any non-empty result as a refusal.
        /// </summary>
        private string CheckSerialNumber(ICashRegister cashRegister, CashRegisterResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            // The check applies only when a cafe session exists for this register and has recorded
            // a serial. Otherwise any device is accepted.
            var cafeSession = this.cafeSessionService[cashRegister];
            if (cafeSession == null)
                return string.Empty;
            if (cafeSession.CashRegisterSerial.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // A serial configured on the register takes precedence over the one the device
            // reports. The device serial is used only when none is configured and the result says
            // it has one; otherwise the value is empty.
            var sn = cashRegister.SerialNumber.IsNullOrEmpty() ? (result.HaveSerial ? result.SerialNumber : string.Empty) : cashRegister.SerialNumber;

            // An unknown serial gets a separate error from a mismatch. For example, session serial
            // "A1" with an empty register serial and a device result without a serial returns
            // ErrorUnknownSerialNumber, while a device reporting "B2" returns ErrorSerialNumber.
            if (sn.IsNullOrEmpty())
            {
                Log.InfoFormat("Execute operation failed. CR serial {0}, but expected {1}.",
                   sn,
                   cafeSession.CashRegisterSerial);
                return DriverResources.ErrorUnknownSerialNumber;
            }
            if (cafeSession.CashRegisterSerial != sn)
            {
                Log.InfoFormat("Execute operation failed. CR serial {0}, but expected {1}.",
                   sn,
                   cafeSession.CashRegisterSerial);

                return DriverResources.ErrorSerialNumber;
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the operation under the same serial lock as ExecuteSerialOperation, but without
        /// device-info reads, serial checks, the verifier or any progress record.
        /// </summary>
        private AgentPostResult ExecuteSerialOperationWithoutCheckingDeviation<TTask>(
            ICashRegister cashRegister,
            TTask task,
            Func<ICashRegister, TTask, AgentPostResult> operation) where TTask : CashRegisterTask
        {
            var result = TryBeginSerialOperation(cashRegister.Id);
            if (result != null)
            {
                return AgentErrorResult.Create(result);
            }
            try
            {
                Log.Info("Execute operation without check sum deviation on cashregister.");

                return operation(cashRegister, task);
            }
            finally
            {
                this.EndSerialOperation(cashRegister.Id);
            }
        }

        /// <summary>
        /// Returns null on success and a localized busy message on timeout. Callers must call
        /// EndSerialOperation exactly once after a null result, and only then.
        /// </summary>
        private string TryBeginSerialOperation(Guid cashRegisterId)
        {
            if (!CashRegisterSerialOperationEvent.WaitOne(SerialOperationTimeout))
            {
                Log.WarnFormat("Cannot execute serial operation on CashRegister {0}: timeout.", cashRegisterId);
                return DriverResources.CashRegisterIsBusy;
            }
            return null;
        }

        private void EndSerialOperation(Guid cashRegisterId)
        {
            Log.InfoFormat("End serial operation on CashRegister {0}.", cashRegisterId);
            // Setting the shared event lets the next waiting serial operation proceed, whichever
            // register it targets.
            CashRegisterSerialOperationEvent.Set();
        }

        /// <summary>
        /// Asks the user whether to retry a failed register operation and returns true for the
        /// continue button. Error details are shown only when the result is an AgentErrorResult
        /// with non-empty Details.
        /// </summary>
        private bool AskIfToRepeatOperation(ICashRegister cashRegister, AgentPostResult res)
        {
            var title = CommonLocalResources.Attention;
            string message;
            var errorResult = res as AgentErrorResult;
            if(errorResult != null && !string.IsNullOrEmpty(errorResult.Details))
            {
                message = String.Format(CashServerLocalResources.CashRegisterErrorInfoWithDetails, cashRegister.Name, res.Message, errorResult.Details);
            }
            else
            {
                message = String.Format(CashServerLocalResources.CashRegisterErrorInfo, cashRegister.Name, res.Message);
            }
            var btnRepeatTitle = CashServerLocalResources.ContinueOrderPrinting;
            var btnCancelTitle = CashServerLocalResources.CancelOrderPrinting;

            var answer = false;
            answer = this.userInteractionService.SendTrueFalseRequest(title, message, btnRepeatTitle, btnCancelTitle);

            Log.InfoFormat("Error on cash register {0}. Try to repeat operation: {1}", cashRegister.Name, answer);
            return answer;
        }

        #endregion

        #region Services
        /// <summary>
        /// Проверяет, имеются ли положительные юр. платежи.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="chequePayments">Платежи по чеку.</param>
        /// <param name="cashRegister">Касса, на которую печатается.</param>
        /// <param name="orderPrices">Цена заказа.</param>
        /// <param name="discounts">Применённые скидки.</param>
        /// <param name="orderTaxes">Налоги для заказа.</param>
        /// <returns>
        /// Отрицательное значение, если необходимо только напечатать внутренний чек.
        /// Положительное - если необходимо напечатать фискальный чек.
        /// </returns>
        /// <exception cref="ArgumentNullException">Если <paramref name="chequePayments"/> равен <c>null</c>.</exception>
        public bool HasPositiveFiscalPayments(
            IBaseOrder order,
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            ICashRegister cashRegister,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderTaxes orderTaxes)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (chequePayments == null)
            {
                throw new ArgumentNullException("chequePayments");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            // Only payments whose type prints a cheque count here. Cash is summed separately from
            // card and credit, and both sums serve only as "is there any positive fiscal payment"
            // flags.
            var cashSum = 0m;
            var cardCreditSum = 0m;
            foreach (var payment in chequePayments.Where(p => p.PaymentType.PrintCheque))
            {
                if (payment.TransactionType == TransactionType.CASH) cashSum += payment.Sum;
                if (payment.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT)) cardCreditSum += payment.Sum;
            }

            // Prepayments already taken on this same register with a cheque-printing type,
            // excluding discount payments, count as already fiscalized.
            var depositCashSum = order.Payments.Where(p => p.Prepay &&
                !p.IsDiscount() &&
                p.CashRegister == cashRegister &&
                p.Type.PrintCheque).Sum(p => p.Sum);
            // Non-prepay payments that were fiscalized externally are also subtracted from what
            // still needs a fiscal cheque.
            var externalPaymentsSum = order.Payments.Where(p => p.IsFiscalizedExternally && !p.Prepay).Sum(p => p.Sum);
            // Example: 500 in cash against an order total of 1000 with 300 of prepay and 200 of
            // external payments gives 1000 > 500, so a fiscal cheque is needed. With a total of
            // 500 the comparison fails and the method falls through to the later checks.
            if ((cashSum > 0m || cardCreditSum > 0m) &&
                this.orderService.GetResultSum(order, orderPrices, discounts, orderTaxes) > depositCashSum + externalPaymentsSum)
            {
                return true;
            }

            // A zero-bill set of transactions also needs fiscalizing, whatever the sums above.
            if (ZeroBillTransactions(chequePayments))
            {
                return true;
            }

            // When the order is already covered by prepay or external payments, a fiscal cheque is
            // printed only if some such amount exists and the register reports
            // IsOfdVersionHigher10.
            return depositCashSum + externalPaymentsSum > 0m && cashRegister.IsOfdVersionHigher10;
        }

        /// <summary>
        /// Требуется ли печатать фискальный чек.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="chequePayments">Платежи по чеку.</param>
        /// <param name="cashRegister">Текущая касса.</param>
        /// <param name="orderPrices">Цена заказа.</param>
        /// <param name="discounts">Применённые скидки.</param>
        /// <param name="orderTaxes">Налоги для заказа.</param>
        /// <param name="closeInfo">Информация о текущем закрытии заказа.</param>
        /// <returns><c>True</c> - если требуется напечатать фискальный чек.</returns>
        /// <exception cref="ArgumentNullException">
        /// Если <paramref name="chequePayments"/> или <paramref name="closeInfo"/> равен <c>null</c>.
        /// </exception>
        public bool NeedPrintFiscalCheque(
            IBaseOrder order,
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, 
            ICashRegister cashRegister,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderTaxes orderTaxes,
            IOrderCloseInfo closeInfo)
        {
            if (chequePayments == null)
            {
                throw new ArgumentNullException("chequePayments");
            }

            if (closeInfo == null)
            {
                throw new ArgumentNullException("closeInfo");
            }

            // A write-off never produces a fiscal cheque, and this check runs before every other
            // rule, including the licence rules.
            if (closeInfo.IsWriteoff)
            {
                Log.Debug("Need print fiscal cheque: false [writeoff payment]");
                return false;
            }

            // An order with no included items can be closed by a fiscal zero cheque, but only when
            // both the zero-payment deletion feature and zero-cheque fiscalization are allowed.
            if (this.licensingService
                    .IsRegionalFeatureAllowed(RegionalFeatureId.DELETE_ORDERS_USING_ZERO_PAYMENT) &&
                this.orderService.GetIncludedItems(order).IsEmpty() &&
                this.IsZeroChequeTaskSupported())
            {
                return true;
            }

            if (this.HasPositiveFiscalPayments(order, chequePayments, cashRegister, orderPrices, discounts, orderTaxes))
            {
                Log.Debug("Need print fiscal cheque: true [positive fiscal payments]/[fiscalize zero bill]/[zero cheque with prepay]");
                return true;
            }

            // Если в заказе есть только закупки - печатаем фискальный, иначе - внутренний.
            if (cashRegister.IsBuyChequeSupported() && order.IsPurchasesOnly())
            {
                return true;
            }

            // The final fallback prints a fiscal zero cheque when that feature is supported and at
            // least one item is not deleted.
            var result = this.IsZeroChequeTaskSupported() && order.Items.Any(i => !i.IsDeleted());
            Log.Debug($"Need print fiscal cheque: {result} [zero cheque enable case]");
            return result;
        }

        /// <summary>
        /// Zero-cheque fiscalization has to be licensed. When Belarus fiscalization is enforced, it
        /// is also limited to the TableService routine.
        /// </summary>
        private bool IsZeroChequeTaskSupported()
        {
            // Example: with zero-cheque fiscalization licensed and Belarus enforcement also
            // allowed, this returns true only under the TableService routine. Without the
            // enforcement feature, any routine qualifies.
            return this.licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.ZERO_CHEQUE_FISCALIZATION)
                   && (
                        !this.licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION)
                        || this.configService.Routine == CashServerRoutine.TableService
                       );
        }

        /// <summary>
        /// Требуется ли печатать нефискальный чек.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="chequePayments">Платежи по чеку.</param>
        /// <param name="cashRegister">Касса, для которой проверяются условия печати чека.</param>
        /// <param name="orderPrices">Цена заказа.</param>
        /// <param name="discounts">Применённые скидки.</param>
        /// <param name="orderTaxes">Налоги для заказа.</param>
        /// <param name="closeInfo">Информация о текущем закрытии заказа.</param>
        /// <returns><c>True</c> - если требуется напечатать нефискальный чек.</returns>
        /// <exception cref="ArgumentNullException">
        /// Если <paramref name="chequePayments"/> или <paramref name="closeInfo"/> равен <c>null</c>.
        /// </exception>
        private bool NeedPrintNonFiscalCheque(
            IBaseOrder order,
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderTaxes orderTaxes,
            IOrderCloseInfo closeInfo,
            ICashRegister cashRegister = null)
        {
            if (chequePayments == null)
            {
                throw new ArgumentNullException("chequePayments");
            }

            if (closeInfo == null)
            {
                throw new ArgumentNullException("closeInfo");
            }

            // The purchase-only rule runs first, so a purchase-only order on a register that
            // supports buy cheques gets no internal cheque even for a write-off.
            if (cashRegister.IsBuyChequeSupported() && order.IsPurchasesOnly())
            {
                return false;
            }

            // A write-off always gets an internal cheque, which matches NeedPrintFiscalCheque
            // returning false for it.
            if (closeInfo.IsWriteoff)
            {
                return true;
            }

            // A negative total across cheque payments, such as a refund, is handled with an
            // internal cheque.
            if (chequePayments.Sum(i => i.Sum) < 0m)
            {
                return true;
            }

            // A zero-sum order still gets an internal cheque when it contains a real, non-deleted
            // line. Product and compound items always count.
            if (this.orderService.GetResultSum(order, orderPrices, discounts, orderTaxes) == decimal.Zero)
            {
                if (order.Items.Any(item =>
                {
                    if (item.IsDeleted())
                    {
                        return false;
                    }

                    if (item is IProductOrderItem)
                    {
                        return true;
                    }

                    if (item is ICompoundOrderItem)
                    {
                        return true;
                    }

                    // Any other non-deleted item is treated as a time-pay service item. It counts
                    // when it has a non-zero cost or at least one rate schedule entry.
                    var timePayServiceOrderItem = (ITimePayServiceOrderItem)item;
                    return timePayServiceOrderItem.Cost != 0m || timePayServiceOrderItem.RateScheduleEntries.Count > 0;
                }))
                {
                    return true;
                }
            }

            // Otherwise an internal cheque is printed only if some payment type does not print a
            // fiscal cheque and some payment type asks for a non-fiscal one. These need not be the
            // same payment.
            return chequePayments.Any(i => !i.PaymentType.PrintCheque) ?
                       chequePayments.Any(i => i.PaymentType.PrintNonFiscalCheque) : false;
        }

        private bool SuspendCashDrawOpening { get; set; }

        /// <summary>
        /// Возвращает название точки продаж, за пределами которой можно выводить и пополнять выручку, для кассового оборудования.
        /// </summary>
        /// <param name="cashRegister">Касса.</param>
        /// <returns>Точка продаж, за пределами которой можно модифицировать выручку.</returns>
        /// <exception cref="ArgumentNullException">Если <paramref name="cashRegister"/> равен null.</exception>
        public string GetPointOfSaleNameByCashRegister(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            // Looks up the point of sale in the current group's configuration. If no point of sale
            // is bound to the register, the register's friendly name is returned instead of
            // failing.
            IPointOfSale pointOfSale = configService.Group.Current.PointsOfSale.FirstOrDefault(p => p.CashRegister == cashRegister);
            if (pointOfSale == null)
            {
                return cashRegister.FriendlyName;
            }

            return pointOfSale.Name;
        }

        /// <summary>
        /// Получение точки продаж по её кассовому оборудованию.
        /// </summary>
        /// <param name="cashRegister">Кассовое оборудование, по которому необходимо получить точку продаж.</param>
        /// <returns>Точка продаж.</returns>
        /// <exception cref="ArgumentNullException">Если <paramref name="cashRegister"/> равен null.</exception>
        public IPointOfSale TryGetPointOfSaleByCashRegister(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            // Unlike GetPointOfSaleNameByCashRegister, this uses PointOfSale.ByCashRegister rather
            // than the configured group list, and may return null.
            return PointOfSale.ByCashRegister(cashRegister);
        }

        public IPointOfSale GetPointOfSaleByCashRegister(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            var pointOfSale = this.TryGetPointOfSaleByCashRegister(cashRegister);
            if (pointOfSale == null)
            {
                // A register with no point of sale is a configuration error here. The localized
                // message names the register so it can be assigned one.
                throw new InvalidOperationException(string.Format(PaymentPageLocalResources.ConfigurePointOfSaleFormat, cashRegister.FriendlyName));
            }

            return pointOfSale;
        }

        /// <summary>
        /// Проводит дополнительные операции над чеком: сохраняет данные ОФД и отправляет электронную версию чека.
        /// </summary>
        /// <param name="orderSum">Сумма заказа.</param>
        /// <param name="info">Информация о способе получения чека.</param>
        /// <param name="cashRegister">Касса, на которой печатался чек.</param>
        /// <param name="cashier">Кассир, для контекстов ОФД.</param>
        /// <param name="cashRegisterResult">Результат печати чека.</param>
        public void ProcessChequeAdditionalInfo(
            decimal orderSum,
            ChequeAdditionalInfo info,
            ICashRegister cashRegister,
            IUser cashier,
            CashRegisterResult cashRegisterResult)
        {
            // Registers without OFD support produce no OFD data or electronic cheque.
            if (!cashRegister.IsOfdSupported)
            {
                return;
            }

            // The print result is only checked for presence. The OFD fields are read again from
            // the device by ProcessCrResult.
            if (cashRegisterResult == null)
            {
                Log.Warn("No data in answer to send.");
                return;
            }
            ProcessCrResult(cashRegister, cashier, info, orderSum);

        }

        public void ProcessVirtualCrChequeAdditionalInfo(
            ICashRegister cashRegister,
            ChequeAdditionalInfo chequeAdditionalInfo,
            XElement chequeMarkup,
            ChequeTask doChequeTask)
        {
            // Only virtual registers send their e-mail from here, and only with delivery info that
            // is not marked NoSend and an actual cheque task. The cheque markup is passed on as
            // the content.
            if (!cashRegister.IsVirtual() ||
                chequeAdditionalInfo == null ||
                chequeAdditionalInfo.NoSend ||
                doChequeTask == null)
            {
                return;
            }

            this.ProcessVirtualCrEmail(chequeAdditionalInfo, chequeMarkup);
        }

        internal void ProcessRegisterStatus(ICashRegister cashRegister)
        {
            const int GameScreenModuleId = 21099401;

            // The status bars are not refreshed in service mode or when the module with this id is
            // licensed.
            if (this.configService.RunInServiceMode ||
                this.licensingService.IsModulePresent(GameScreenModuleId))
            {
                return;
            }

            // This status read does not take the serial lock, unlike ProcessOfdWarning. Only the
            // three fields that feed the three bars are requested.
            var taskResult = ChequePrinterDriverHelper.GetCashRegisterStatus(
                cashRegister,
                null,
                statusFields: new [] { CashRegisterStatusField.SessionStatus, CashRegisterStatusField.RestaurantMode, CashRegisterStatusField.StatusBarInfo },
                skipAutorun: true);
            if (taskResult.Success)
            {
                var cashRegisterStatus = taskResult as CashRegisterStatus;
                if (cashRegisterStatus != null)
                {
                    if (cashRegisterStatus.HaveRestaurantMode)
                    {
                        // The register's restaurant mode has to match the routine: restaurant mode
                        // for TableService, fast-food mode otherwise. External registers are never
                        // flagged and show their actual mode.
                        var isRequiredModeRestaurant = this.configService.Routine == CashServerRoutine.TableService;
                        // Example: under TableService a register reporting fast-food mode shows
                        // the wrong-mode text with a warning sign and warn flag. A register
                        // reporting restaurant mode shows its actual mode.
                        var restaurantModeMatchesSingMode = (cashRegisterStatus.RestaurantMode == isRequiredModeRestaurant);
                        var needWarn = !(restaurantModeMatchesSingMode || cashRegister.IsExternal);
                        this.SetBarStatus(ref this.frRestaurantModeStatusBar,
                            restaurantModeMatchesSingMode || cashRegister.IsExternal
                                ? (cashRegisterStatus.RestaurantMode
                                    ? CashServerLocalResources.FrRestaurantMode
                                    : CashServerLocalResources.FrFastFoodMode)
                                : CashServerLocalResources.FrModeWrong+ CashServerLocalResources.StatusBarWarnSign,
                            needWarn, rank: 255, widthRate: 2.4);
                    }
                    else
                    {
                        this.DisposeBar(ref this.frRestaurantModeStatusBar);
                    }

                    if (cashRegisterStatus.HaveSessionStatus)
                    {
                        // Open shows as open, SessionExceed shows the exceed text with a warning
                        // sign, and any other value shows as closed. Closed and exceeded sessions
                        // both set the warn flag.
                        var sessionStatusString = (cashRegisterStatus.SessionStatus == (int) SessionState.Open
                            ? CashServerLocalResources.SessionStatusOpen
                            : cashRegisterStatus.SessionStatus == (int) SessionState.SessionExceed
                                ? CashServerLocalResources.SessionStatusExceed + CashServerLocalResources.StatusBarWarnSign
                                : CashServerLocalResources.SessionStatusClosed);
                        var needWarn = (cashRegisterStatus.SessionStatus == (int) SessionState.Closed ||
                                        cashRegisterStatus.SessionStatus == (int) SessionState.SessionExceed);
                        this.SetBarStatus(ref this.frSessionStateStatusBar, sessionStatusString, needWarn, rank: 255, widthRate: 1.6);
                    }
                    else
                    {
                        this.DisposeBar(ref this.frSessionStateStatusBar);
                    }

                    // Driver-supplied text is shown as is and never flagged as a warning.
                    if (cashRegisterStatus.HaveStatusBarInfo)
                    {
                        this.SetBarStatus(ref this.frExtendedStatusBarInfo, cashRegisterStatus.StatusBarInfo, false, rank: 255, widthRate: 1.7);
                    }
                    else
                    {
                        this.DisposeBar(ref this.frExtendedStatusBarInfo);
                    }

                    // Returning here keeps the cleanup below from removing bars that were just
                    // set.
                    return;
                }
            }

            // A failed read, or a result that is not a CashRegisterStatus, clears all three bars.
            // A failure with a message then reuses the session bar, at a wider width, to show that
            // message as a warning.
            this.DisposeBar(ref this.frSessionStateStatusBar);
            this.DisposeBar(ref this.frRestaurantModeStatusBar);
            this.DisposeBar(ref this.frExtendedStatusBarInfo);
            if (!taskResult.Success && !string.IsNullOrWhiteSpace(taskResult.Message))
            {
                this.SetBarStatus(ref this.frSessionStateStatusBar, taskResult.Message, true, rank: 255, widthRate: 4);
            }
        }

        private void ProcessOfdWarning(ICashRegister cashRegister)
        {
            // Polls the OFD queue state through the serial lock, so it waits behind any cheque
            // printing in progress. The status fields are built into the task, and the lambda
            // reads them back from it.
            var taskResult = this.ExecuteSerialOperationWithoutCheckingDeviation(
                                    cashRegister,
                                    new Data.AgentTasks.GetCashRegisterStatusTask(cashRegister.Id, null, statusFields:
                                        new[]
                                            {
                                                CashRegisterStatusField.IsOfdConnected,
                                                CashRegisterStatusField.OfdResponseCode,
                                                CashRegisterStatusField.OfdBufferedDocuments,
                                                CashRegisterStatusField.FnResponseCode,
                                                CashRegisterStatusField.OfdFirstUnsentDocumentNumber
                                            }).ConvertToDTO<GetCashRegisterStatusTask>(),
                                    (_, task) => ChequePrinterDriverHelper.GetCashRegisterStatus(
                                                cashRegister,
                                                null,
                                                task.StatusFields,
                                                skipAutorun: true));

            if (taskResult.Success)
            {
                var cashRegisterStatus = taskResult as CashRegisterStatus;
                if (cashRegisterStatus != null)
                {
                    // A warning is raised only when the first unsent document number is the same
                    // as in the previous successful poll and the buffer is not empty. Example: two
                    // polls both reporting first unsent document 57 with 3 buffered documents mean
                    // the queue has not moved.
                    if (this.prevCashRegisterStatus != null &&
                        this.prevCashRegisterStatus.HaveOfdFirstUnsentDocumentNumber &&
                        cashRegisterStatus.HaveOfdFirstUnsentDocumentNumber &&
                        cashRegisterStatus.OfdFirstUnsentDocumentNumber == this.prevCashRegisterStatus.OfdFirstUnsentDocumentNumber &&
                        cashRegisterStatus.HaveOfdBufferedDocuments &&
                        cashRegisterStatus.OfdBufferedDocuments > 0)
                    {
                        var message = BuildOfdWarningMessage(
                            cashRegisterStatus.IsOfdConnected,
                            cashRegisterStatus.OfdResponseCode,
                            cashRegisterStatus.FnResponseCode,
                            cashRegisterStatus.OfdBufferedDocuments);

                        Log.Warn(message);

                        this.messageService.AddWarningMessage(
                            message,
                            PaymentPageLocalResources.ChequeAdditionalInfoTitle,
                            this.ofdMessageExpireTimeOut);
                    }

                    // Every successful poll replaces the stored status, even when no warning was
                    // raised. The comparison is always against the previous successful poll.
                    this.prevCashRegisterStatus = cashRegisterStatus;
                }
            }
        }

        private void ProcessCrResult(
            ICashRegister cashRegister,
            IUser cashier,
            ChequeAdditionalInfo info,
            decimal orderSum)
        {
            // Unlike the OFD warning poll, this read passes the cashier and requests the OFD,
            // registration and address fields needed to save OFD data and build the electronic
            // cheque.
            var taskResult = ChequePrinterDriverHelper.GetCashRegisterStatus(
                cashRegister,
                cashier,
                statusFields:
                    new[]
                        {
                            CashRegisterStatusField.IsOfdConnected,
                            CashRegisterStatusField.OfdResponseCode,
                            CashRegisterStatusField.OfdBufferedDocuments,
                            CashRegisterStatusField.FnResponseCode,
                            CashRegisterStatusField.OfdUrl,
                            CashRegisterStatusField.OfdOrgName,
                            CashRegisterStatusField.RegistrationNumber,
                            CashRegisterStatusField.OfdDocumentNumber,
                            CashRegisterStatusField.OfdSalesAddress
                        },
                skipAutorun: true);
            if (taskResult.Success)
            {
                var cashRegisterStatus = taskResult as CashRegisterStatus;
                if (cashRegisterStatus != null)
                {
                    // The && binds before the ||. The error is logged when the device reports
                    // being disconnected, or when either response code is non-zero.
                    if (!cashRegisterStatus.IsOfdConnected && cashRegisterStatus.HaveIsOfdConnected ||
                        cashRegisterStatus.OfdResponseCode != 0 ||
                        cashRegisterStatus.FnResponseCode != 0)
                    {
                        var haveAnyOfdChequeInfo = cashRegisterStatus.HaveIsOfdConnected || cashRegisterStatus.HaveOfdBufferedDocuments || cashRegisterStatus.HaveOfdResponseCode ||
                                                   cashRegisterStatus.HaveFnResponseCode;
                        Log.WarnFormat(
                            "Ofd Error: FnResponseCode: '{0}', OfdResponseCode: '{1}', BufferedDocuments: '{2}', IsOfdConnected: '{3}', IsOfdSupported: '{4}', HaveAnyOfdChequeInfo: '{5}'",
                            cashRegisterStatus.FnResponseCode,
                            cashRegisterStatus.OfdResponseCode,
                            cashRegisterStatus.OfdBufferedDocuments,
                            cashRegisterStatus.IsOfdConnected,
                            cashRegister.IsOfdSupported,
                            haveAnyOfdChequeInfo);
                        
                    }

                    // OFD data is saved whether or not an error was logged. Only the customer
                    // delivery below depends on the delivery info.
                    this.SaveOfdData(cashRegisterStatus);

                    if (info == null || info.NoSend)
                    {
                        return;
                    }

                    // The send time is taken when the e-mail is processed, not when the cheque was
                    // printed.
                    var date = DateTime.Now;
                    Log.Info("Sending digital info to customer.");
                    this.ProcessEmail(info, cashRegisterStatus, orderSum, date);
                }
            }
        }

        /// <summary>
        /// Builds the text in a fixed order: offline notice, OFD error, storage error, then the
        /// queue count. Codes that are null or zero are skipped.
        /// </summary>
        private static string BuildOfdWarningMessage(bool? isOfdConnected, int? ofdResponseCode, int? fnResponseCode, int ofdBufferedDocuments)
        {
            // Нужно показывать уведомления о том, что оффлайн (если isOfdConnected == false) и неотправленные чеки
            var warningMessage = new StringBuilder();
            if (isOfdConnected.HasValue && !isOfdConnected.Value)
            {
                warningMessage.Append(CashServerLocalResources.OfdOffline);
            }

            if (ofdResponseCode.HasValue && ofdResponseCode != 0)
            {
                warningMessage.AppendFormat(CashServerLocalResources.OfdResponseErrorFormat, ofdResponseCode);
            }

            if (fnResponseCode.HasValue && fnResponseCode != 0)
            {
                warningMessage.AppendFormat(CashServerLocalResources.FnResponseErrorFormat, fnResponseCode);
            }

            // The queue count is always appended, so the message is never empty, even when every
            // flag is clear.
            warningMessage.Append(string.Format(CashServerLocalResources.OfdQueueCountFormat, ofdBufferedDocuments));

            return warningMessage.ToString();
        }

        #endregion
    }
}
