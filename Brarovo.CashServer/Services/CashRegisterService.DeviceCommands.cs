/*
 * Runs device-level cash register commands for the service: refund cheques for orders fiscalized
 * before payment, Z reports, pay-ins and pay-outs, drawer control, direct device I/O, settings
 * autosearch and configuration, marking checks and fiscal tag queries, and it computes book cash
 * from the cafe session. Most commands build a long-running operation record through
 * longRunningOperationsHelper and hand before, do and after lambdas to
 * ExecuteSerialOperationUntilSuccess or ExecuteSerialOperationWithExternalProcessors, which
 * receive the register and the DTO task. The remaining commands call ChequePrinterDriverHelper
 * directly. Book cash values come from the session that cafeSessionService returns for the
 * register, with decimal.MinValue returned when the session data yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;
using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using ChequeTask = Brarovo.Data.ChequeTask;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Произвести печать возвратного чека на один фискальный кассовый аппарат по фискализированному заказу.
        /// </summary>
        /// <param name="order"> Заказ. </param>
        /// <param name="cashRegister"> ПО кассового аппарата. </param>
        /// <param name="chequeTask"> Задача на печать чека. </param>
        /// <param name="cashier"> Кассир. </param>
        /// <param name="chequeExtensions"> Расширения печатаемого чека. </param>
        /// <param name="token"> Токен проведения. </param>
        /// <param name="orderPrices">Цены заказа.</param>
        /// <param name="orderTaxes">Налоги заказа.</param>
        /// <param name="determinator"> Определитель вызывателя. </param>
        /// <param name="operationType">Тип операции.</param>
        /// <param name="changeProgressBarMessage"> Коллбэк для изменения сообщения на прогрессбаре. </param>
        public AgentPostResult PrintReturnChequeForFiscalizedBeforePaymentOrder(IBaseOrder order, ICashRegister cashRegister,
            ChequeTask chequeTask, IUser cashier, CashRegisterChequeExtensions chequeExtensions, ILockedObjectsToken token, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
            CallerDeterminator determinator, OperationType operationType,
            Action<string> changeProgressBarMessage = null)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            // The caller's cheque task is edited in place before the OFD check, so these storno,
            // refund and operation-kind settings remain on it even when printing is skipped below.
            chequeTask.Storno = true;
            chequeTask.DocumentType = FfdDocumentType.SaleRefund;
            chequeTask.OperationKind = (int)operationType;

            // Only sales with FFD 1.2 data and a non-null marking status are touched, and each
            // status is replaced by the value InvertMarkingFfd12Status returns for it. Sales
            // without Ffd12 data, or with a null status, keep what they have.
            foreach (var fiscalizedChequeSale in from s in chequeTask.Sales
                                                 where s.Ffd12 != null && s.Ffd12.Status != null
                                                 select s)
            {
                fiscalizedChequeSale.Ffd12.Status = CommodityMarkExtensions.InvertMarkingFfd12Status(fiscalizedChequeSale.Ffd12.Status.Value);
            }
            
            // A register without OFD support returns a successful result without printing
            // anything, so the caller cannot tell a skipped refund from a printed one.
            // GetDocumentFiscalTags handles the same case differently and throws instead.
            if (!cashRegister.IsOfdSupported)
            {
                Log.InfoFormat("Printing the return cheque on cash register {0} for fiscalized order {1} was skipped.",
                    cashRegister.Name, order.ToLogString());
                return new AgentOkResult {Success = true};
            }
            
            // The DTO is built only after the storno flags and marking statuses have been set, so
            // it is converted from the already edited task.
            var dtoChequeTask = chequeTask.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
            // This flag controls all of the operation bookkeeping below: setting the operation id,
            // saving InProgress and Completed, and returning a saved result early. It is also
            // passed into the serial executor.
            var needToSplitChequeTask = NeedToSplitChequeTask(cashRegister, dtoChequeTask);

            // GetOrCreateBuilder is keyed by operation type, order, register and agent, so a
            // repeated refund for the same order can get back an existing operation. The status
            // check below depends on that.
            var operationBuilder = this.longRunningOperationsHelper.GetOrCreateBuilder(
                operationType,
                orderId: order.Id,
                cashRegisterId: cashRegister.Id,
                agentId: cashRegister.AgentId,
                task: dtoChequeTask);

            // An earlier completed run is reused only when it saved a successful result. A missing
            // or failed saved response falls through, and the cheque is printed again.
            if (needToSplitChequeTask && operationBuilder.Operation.Status == OperationStatus.Completed)
            {
                var savedResult = operationBuilder.Response?.Result;
                if (savedResult != null && savedResult.Success)
                {
                    Log.InfoFormat(
                        "The return cheque on cash register {0} for fiscalized order {1} is already printed.",
                        cashRegister.Name, order.ToLogString());
                    // Problem cheque tasks for the order are deleted on this early return as well,
                    // matching the cleanup after a fresh successful print.
                    TryDeleteProblemChequeTasks(order.Id);
                    return savedResult;
                }
            }

            try
            {
                Log.InfoFormat("Printing the return cheque on cash register {0} for fiscalized order {1}.",
                    cashRegister.Name, order.ToLogString());

                if (needToSplitChequeTask)
                {
                    // The operation id goes onto the DTO, and InProgress is saved before the
                    // device is called. An interrupted run therefore leaves a stored operation in
                    // a state other than Completed, and the next call does not return a saved
                    // result for it.
                    dtoChequeTask.OperationId = operationBuilder.Operation.Id;
                    operationBuilder.SetStatus(OperationStatus.InProgress).Save();
                }

                // The do-step passes null for one of DoStornoCheque's arguments. Compared with
                // DoZReport, the refund passes the split flag where the Z report passes false,
                // false where it passes suggestRepeatOnError, and true as the last flag instead of
                // false.
                var result = ExecuteSerialOperationUntilSuccess(
                    cashRegister,
                    cashier,
                    operationBuilder,
                    dtoChequeTask,
                    (cr, task) =>
                        ChequePrinterDriverHelper.BeforeDoCheque(cr, task, chequeExtensions,
                            changeProgressBarMessage),
                    (cr, task) =>
                        DoStornoCheque(cr, task, chequeExtensions, null, 
                            orderPrices, orderTaxes, token,
                            changeProgressBarMessage),
                    (cr, task, res) =>
                        ChequePrinterDriverHelper.AfterDoCheque(cr, task, res, token, changeProgressBarMessage),
                    needToSplitChequeTask,
                    false,
                    determinator,
                    true
                );

                // The response is saved with Completed status whether or not the print succeeded.
                // Problem cheque tasks are deleted only on success, and a later call reprints
                // after a failure because the check above requires Success.
                if (needToSplitChequeTask)
                {
                    operationBuilder.SetStatus(OperationStatus.Completed)
                        .SetResponseData(result).Save();
                    if (result.Success)
                    {
                        TryDeleteProblemChequeTasks(order.Id);
                    }
                }

                Log.DebugFormat("Return cheque result: {0}.", result.Success);
                return result;
            }
            catch (BrarovoException e)
            {
                // Only BrarovoException is turned into an error result. Other exception types
                // propagate to the caller, and in split mode the stored operation keeps the
                // InProgress status saved before execution.
                Log.Warn("BrarovoException on return cheque.", e);
                return AgentErrorResult.Create(e.Message);
            }
        }

        /// <summary>
        /// Платежи по счету фискализированы с нулевой суммой?
        /// </summary>
        /// <param name="chequePayments"> Оплаты на чеке продажи. </param>
        /// <returns> <c>true</c>, если особый платеж или все платежи по счету фискализированы с нулевой суммой. </returns>
        /// <exception cref="ArgumentNullException"><paramref name="chequePayments"/> равен <c>null</c>.</exception>
        private static bool ZeroBillTransactions(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments)
        {
            // The checks below return true only when at least one payment has a non-cash type with
            // FiscalizeZeroBill. Every other payment must then either not print a cheque or be
            // fiscalized as a discount. An empty collection gives false.
            if (chequePayments == null)
            {
                throw new ArgumentNullException(nameof(chequePayments));
            }

            // Example: a card payment with FiscalizeZeroBill plus a payment whose type has
            // PrintCheque false gives true. The same card plus a cash payment that prints and is
            // not a discount gives false. If every payment is zero-bill, the filtered set is empty
            // and All returns true.
            if (chequePayments.Any(
                p =>
                {
                    var nonCashPaymentType = p.PaymentType as INonCashPaymentType;
                    return nonCashPaymentType != null && nonCashPaymentType.FiscalizeZeroBill;
                }))
            {
                return chequePayments
                    .Where(
                        p =>
                        {
                            var nonCashPaymentType = p.PaymentType as INonCashPaymentType;
                            return nonCashPaymentType == null || !nonCashPaymentType.FiscalizeZeroBill;
                        })
                    .All(p => !p.PaymentType.PrintCheque || p.IsFiscalizedAsDiscount);
            }

            return false;
        }

        /// <summary>
        /// Throws for a null order and returns whatever XElement braratroCard51Service produces for
        /// the printed cheque. SetChequeText takes cheque extensions as sequences of XElements.
        /// </summary>
        private XElement GetBraratroCard5CashRegisterChequeExtension(IBaseOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            return this.braratroCard51Service.OnCashRegisterChequePrinted(order);
        }

        internal static void SetChequeText(Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask task, CashRegisterChequeExtensions chequeExtensions, ICashRegister cashRegister, ChequePrinterDriver driver)
        {
            // Two separate Doc instances are built, one for the after-cheque text and one for the
            // before-cheque text. Each is formatted for the register and driver into both the
            // element property and the string property of the task.
            var doc = new Doc();
            var afterCheque = chequeExtensions.AfterCheque;
            if (afterCheque != null)
            {
                // Null entries are skipped. When AfterCheque itself is null, an empty Doc is still
                // formatted, and its result overwrites the task's after-cheque fields.
                foreach (var element in afterCheque.Where(element => element != null))
                {
                    // An element whose local name matches the TagDoc tag is unwrapped: its
                    // children are added instead, so a document root inside the extensions does
                    // not become a nested document.
                    if (element.Name.LocalName != Brarovo.Framework.Common.Print.Tags.TagDoc.Instance.Name)
                    {
                        doc.Add(element);
                    }
                    else
                    {
                        doc.Add(element.Elements());
                    }
                }
            }
            (task.TextAfterCheque, task.TextAfterChequeString) = PrintHelper.FormatChequeTextForCashRegister(doc, cashRegister, driver); 
            
            var beforeCheque = chequeExtensions.BeforeCheque;
            // A fresh Doc is created so that no after-cheque content leaks into the before-cheque
            // text. The same null-skipping and TagDoc unwrapping rules then apply.
            doc = new Doc();
            if (beforeCheque != null)
            {
                foreach (var element in beforeCheque.Where(element => element != null))
                {
                    if (element.Name.LocalName != Brarovo.Framework.Common.Print.Tags.TagDoc.Instance.Name)
                    {
                        doc.Add(element);
                    }
                    else
                    {
                        doc.Add(element.Elements());
                    }
                }
            }
            (task.TextBeforeCheque, task.TextBeforeChequeString) = PrintHelper.FormatChequeTextForCashRegister(doc, cashRegister, driver);
        }

        /// <summary>
        /// В случае успешной операции нуллифицирует продажи в текущей кассовой смене.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="zReportTask">Задача на снятие z-отчёта.</param>
        /// <param name="zReportMarkup">Вёрстка для z-отчёта.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="cashRest">Наличность в кассе.</param>
        /// <param name="determinator">Определитель вызывателя.</param>
        /// <param name="suggestRepeatOnError">Определяет, должно ли появиться окно о повторе (только для сеанса администратора).</param>
        /// <param name="changeProgressBarMessage">Коллбэк для изменения сообщения на прогрессбаре.</param>
        public AgentPostResult DoZReport(ICashRegister cashRegister, ZReportTask zReportTask, XElement zReportMarkup,
            IUser cashier, decimal cashRest, CallerDeterminator determinator, bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage = null)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            // Unlike the refund, this uses CreateBuilder rather than GetOrCreateBuilder, with a
            // null session id. The Z report does not take the split path, because false is passed
            // as the first flag below.
            var dtoZReportTask = zReportTask.ConvertToDTO<Data.FrontAgentMessages.ZReportTask>();
            var lroBuilder = this.longRunningOperationsHelper.CreateBuilder(
                OperationType.ZReport,
                sessionId: null,
                cashRegisterId: cashRegister.Id,
                agentId: cashRegister.AgentId,
                task: dtoZReportTask
            );

            return ExecuteSerialOperationUntilSuccess(cashRegister, cashier,
                lroBuilder,
                dtoZReportTask,
                (cr, task) =>
                {
                    // The before-step only runs the driver's pre-Z-report work with the cash rest
                    // and the cashier, and it returns the task unchanged.
                    ChequePrinterDriverHelper.BeforeDoZReport(cr, cashRest, cashier, changeProgressBarMessage);
                    return task;
                },
                (cr, task) => ChequePrinterDriverHelper.DoZReport(cashRegister, task, zReportMarkup, cashier,
                    changeProgressBarMessage),
                (cr, task, res) => ChequePrinterDriverHelper.AfterDoZReport(cr, res, cashier, changeProgressBarMessage),
                false,
                suggestRepeatOnError,
                determinator,
                false
            );
        }

        /// <summary>
        /// Открытие денежного ящика кассового аппарата.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="cashDrawer">Денежный ящик.</param>
        /// <param name="ignoreSuspending">Флаг, показывающий, следует ли игнорировать запрет на открытие ящика.
        /// Если true, то ящик будет открыт при любом положении SuspendCashDrawOpeningState.</param>
        /// <param name="changeProgressBarMessage"> Коллбэк для изменения сообщения на прогрессбаре. </param>
        public void OpenDrawer(ICashRegister cashRegister, ICashDrawer cashDrawer, bool ignoreSuspending = false, Action<string> changeProgressBarMessage = null)
        {
            // When opening is suspended and ignoreSuspending is false, the method only logs and
            // returns, and the caller gets no indication that the drawer stayed closed.
            if (!ignoreSuspending && SuspendCashDrawOpening)
            {
                Log.Info("Cash draw opening suspended");
                return;
            }

            ChequePrinterDriverHelper.OpenDrawer(cashRegister, cashDrawer, changeProgressBarMessage);
        }

        /// <summary>
        /// Опрашивает кассовый аппарат на предмет того, открыт ли сейчас ящик.
        /// По умолчанию всегда использует внутренний проводник.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="externalCashDrawer">Внешний кэш-драйвер (не выполнять опрос внутреннего проводника)</param>
        public bool IsDrawerOpened(ICashRegister cashRegister, ICashDrawer externalCashDrawer)
        {
            // Delegates directly to the driver helper with whatever external drawer is given. This
            // method does no null checks or operation tracking of its own.
            return ChequePrinterDriverHelper.IsDrawerOpened(cashRegister, externalCashDrawer);
        }

        /// <summary> Проверяет поддержку аппаратом печати чековой ленты. </summary>
        /// <param name="cashRegister"> ПО кассового аппарата. </param>
        public bool IsCashRegisterTapeSupported(ICashRegister cashRegister)
        {
            // Delegates directly to the driver helper. It creates no long-running operation.
            return ChequePrinterDriverHelper.IsCashRegisterTapeSupported(cashRegister);
        }

        /// <summary>
        /// Метод управления принтером.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="task">Задача на прямое управление кассовым аппаратом.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="changeProgressBarMessage">Коллбэк для изменения сообщения на прогрессбаре.</param>
        public AgentPostResult DirectIo(ICashRegister cashRegister, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Each direct I/O call creates a new operation of type Other with no session id. No
            // before-processor is supplied, so only the do-step runs.
            var operationBuilder =
                this.longRunningOperationsHelper.CreateBuilder(
                    OperationType.Other,
                    sessionId: null,
                    cashRegisterId: cashRegister.Id,
                    agentId: cashRegister.AgentId,
                    task: task);

            // The do-step uses the method's cashRegister and the task given to it by the executor.
            // Serial number checking is switched on here, unlike in AutosearchSettings.
            return ExecuteSerialOperationWithExternalProcessors(cashRegister, cashier,
                operationBuilder,
                task,
                null,
                (cr, directIoTask) => ChequePrinterDriverHelper.DirectIo(cashRegister, directIoTask, cashier, changeProgressBarMessage),
                checkSerialNumber: true
            );
        }

        /// <summary>
        /// Метод управления принтером v2. Запускает автопоиск и запрашивает настройки.
        /// Требует вмешательства пользователя (интерактивный)
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="task">Настройки на применение.</param>
        /// <param name="cashier">Кассир.</param>
        public AgentPostResult AutosearchSettings(ICashRegister cashRegister, AutosearchDeviceSettingsTask task, IUser cashier)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The operation record matches the one DirectIo creates. The difference is that
            // checkSerialNumber is false, and the do-step uses the register passed in by the
            // executor.
            var operationBuilder =
                this.longRunningOperationsHelper.CreateBuilder(
                    OperationType.Other,
                    sessionId: null,
                    cashRegisterId: cashRegister.Id,
                    agentId: cashRegister.AgentId,
                    task: task);

            return ExecuteSerialOperationWithExternalProcessors(cashRegister, cashier,
                operationBuilder,
                task,
                null,
                (cr, innerTask) => ChequePrinterDriverHelper.AutosearchSettings(cr, innerTask, cashier),
                checkSerialNumber: false);
        }

        /// <summary>
        /// Метод управления принтером v2. Применяет указанные настройки к кассовому аппарату.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="task">Настройки на применение.</param>
        /// <param name="cashier">Кассир.</param>
        public AgentPostResult ConfigureSettings(ICashRegister cashRegister, ConfigureDeviceSettingsTask task, IUser cashier)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Clean is called on the long-running operations helper before the new settings are
            // applied. The settings themselves go straight to the driver helper rather than
            // through a serial operation.
            this.longRunningOperationsHelper.Clean();
            return ChequePrinterDriverHelper.ConfigureSettings(cashRegister, task, cashier);
        }

        /// <summary>
        /// Метод запроса проверки валидности маркировки продукции в формате ФФД 1.2
        /// </summary>
        public AgentPostResult CheckFfd12Marking(ICashRegister cashRegister, CheckFfd12MarkingTask task, IUser cashier)
        {
            // No argument checks or operation tracking happen here. Whatever the driver helper
            // returns, or throws, reaches the caller unchanged.
            return ChequePrinterDriverHelper.CheckFfd12Marking(cashRegister, task, cashier);
        }

        /// <summary>
        /// Метод запроса фискальных тегов документа.
        /// </summary>
        /// <param name="cashRegister">ПО кассового аппарата.</param>
        /// <param name="getFiscalTagsTask">Параметры запроса фискальных тегов.</param>
        /// <param name="cashier">Кассир.</param>
        /// <returns>Ответ на запрос фискальных тегов документа.</returns>
        public AgentPostResult GetDocumentFiscalTags(ICashRegister cashRegister, GetFiscalTagsTask getFiscalTagsTask, IUser cashier)
        {
            // This throws NotSupportedException for registers without OFD support, while the
            // refund method reports success in the same situation.
            if (!cashRegister.IsOfdSupported)
            {
                throw new NotSupportedException();
            }

            // The agent task is converted to its front-agent DTO before it is passed to the driver
            // helper.
            return ChequePrinterDriverHelper.GetDocumentFiscalTags(cashRegister, getFiscalTagsTask.ConvertToDTO<Data.FrontAgentMessages.GetFiscalTagsTask>(), cashier);
        }

        /// <summary>
        /// Запрос расширенного набора команд ККМ.
        /// </summary>
        /// <param name="cashRegister"> ПО кассового аппарата. </param>
        /// <returns> Возвращает набор поддерживаемых команд. </returns>
        public IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister cashRegister)
        {
            // Delegates directly to the driver helper and returns its collection of supported
            // commands unchanged.
            return ChequePrinterDriverHelper.GetExtendedCommands(cashRegister);
        }
        
        /// <summary>
        /// Запрос запраса из аппарата.
        /// </summary>
        /// <param name="cashRegister"> ПО кассового аппарата. </param>
        public AgentPostResult GetQueryInfo(ICashRegister cashRegister)
        {
            // Delegates directly to the driver helper without argument checks.
            return ChequePrinterDriverHelper.GetQueryInfo(cashRegister);
        }

        public AgentPostResult DoPayIn(
            ICashRegister cashRegister,
            IUser cashier,
            ILongRunningOperationBuilder lroBuilder,
            PayInTask payInTask,
            Action<string> changeProgressBarMessage,
            out decimal actualSum,
            bool checkSumDeviation = true)
        {
            // actualSum starts as the requested sum, so a BrarovoException still leaves the
            // caller with the requested value.
            var operationSum = payInTask.Sum;
            // operationSum is captured by all of the lambdas below. BeforeDoPayIn can change it
            // through ref, and the do-step and after-step then use the changed value.
            actualSum = operationSum;

            try
            {
                // checkSumDeviation picks the path. True runs separate before, do and after steps
                // through the tracked executor with lroBuilder. False runs all three steps inside
                // one lambda through ExecuteSerialOperationWithoutCheckingDeviation, which is not
                // given lroBuilder.
                var result = checkSumDeviation
                    ? ExecuteSerialOperationWithExternalProcessors(
                        cashRegister,
                        cashier,
                        lroBuilder,
                        payInTask,
                        (cr, task) =>
                        {
                            ChequePrinterDriverHelper.BeforeDoPayIn(cr, ref operationSum, false, cashier, changeProgressBarMessage);
                            return task;
                        },
                        (cr, task) =>
                        {
                            // task.Sum is swapped to the possibly adjusted sum only for the driver
                            // call and then put back, so the task object keeps the requested sum.
                            // The value is not put back if DoPayIn throws.
                            var operationSumSave = task.Sum;
                            task.Sum = operationSum;
                            var res = ChequePrinterDriverHelper.DoPayIn(cr, task, cashier, changeProgressBarMessage);
                            task.Sum = operationSumSave;

                            return res;
                        },
                        (cr, task, res) =>
                        {
                            ChequePrinterDriverHelper.AfterDoPayIn(cr, operationSum, res, changeProgressBarMessage);
                        },
                        checkSerialNumber: false)
                    : ExecuteSerialOperationWithoutCheckingDeviation(
                        cashRegister,
                        payInTask,
                        (cr, task) =>
                        {
                            // This path passes true as BeforeDoPayIn's flag, where the other path
                            // passes false. The same swap-and-restore of task.Sum follows.
                            ChequePrinterDriverHelper.BeforeDoPayIn(cr, ref operationSum, true, cashier, changeProgressBarMessage);
                            var operationSumSave = task.Sum;
                            task.Sum = operationSum;
                            var res = ChequePrinterDriverHelper.DoPayIn(cr, task, cashier, changeProgressBarMessage);
                            task.Sum = operationSumSave;
                            ChequePrinterDriverHelper.AfterDoPayIn(cr, operationSum, res, changeProgressBarMessage);
                            return res;
                        });

                // Example: a requested 100 that BeforeDoPayIn adjusts to 95 ends with actualSum
                // 95. A BrarovoException leaves the requested 100 set above.
                actualSum = operationSum;
                return result;
            }
            catch (BrarovoException e)
            {
                Log.Error(e);
                return AgentErrorResult.Create(e.Message);
            }
        }

        public AgentPostResult DoPayOut(
            ICashRegister cashRegister,
            IUser cashier,
            ILongRunningOperationBuilder lroBuilder,
            PayOutTask payOutTask,
            Action<string> changeProgressBarMessage,
            out decimal actualSum,
            bool checkSerialNumber = true)
        {
            // The pay-out follows the pay-in pattern, but it always goes through the tracked
            // executor. Its checkSerialNumber flag is also passed to the executor and inverted for
            // the before-step.
            var operationSum = payOutTask.Sum;
            actualSum = operationSum;

            try
            {
                var result = ExecuteSerialOperationWithExternalProcessors(
                    cashRegister,
                    cashier,
                    lroBuilder,
                    payOutTask,
                    (cr, task) =>
                    {
                        // The same variable is passed both by value and by ref, so BeforeDoPayOut
                        // receives the current sum and can also overwrite it.
                        ChequePrinterDriverHelper.BeforeDoPayOut(cr, operationSum, ref operationSum, !checkSerialNumber, cashier, changeProgressBarMessage);
                        return task;
                    },
                    (cr, task) =>
                    {
                        var operationSumSave = task.Sum;
                        // As in the pay-in, the adjusted sum is used only during the driver call,
                        // and the task's requested sum is restored afterwards.
                        task.Sum = operationSum;
                        var res = ChequePrinterDriverHelper.DoPayOut(cr, task, cashier, changeProgressBarMessage);
                        task.Sum = operationSumSave;

                        return res;
                    },
                    (cr, task, res) =>
                    {
                        // With serial checking on, the after-step gets the possibly adjusted sum.
                        // With it off, the after-step gets task.Sum, which is the requested sum
                        // again once the do-step has restored it.
                        ChequePrinterDriverHelper.AfterDoPayOut(cr, checkSerialNumber ? operationSum : task.Sum, res, changeProgressBarMessage);
                    },
                    checkSerialNumber: checkSerialNumber);

                // actualSum takes the adjusted sum only when no BrarovoException was thrown. On an
                // exception, it keeps the requested sum assigned at the start.
                actualSum = operationSum;

                return result;
            }
            catch (BrarovoException e)
            {
                Log.Error(e);
                return AgentErrorResult.Create(e.Message);
            }
        }

        public decimal GetCalculatedBookCash(ICashRegister cashRegister)
        {
            var calculatedStartCash = GetCalculatedStartCash(cashRegister);
            var calculatedCashSum = GetNullableCalculatedCashSum(cashRegister);
            // + binds tighter than ??, so a null start cash or a null transaction sum gives
            // decimal.MinValue. Example: start 100 and sum 50 give 150, while no session for the
            // register gives decimal.MinValue.
            return calculatedStartCash + calculatedCashSum ?? decimal.MinValue;
        }

        public decimal GetCalculatedBookCash(ICashRegister cashRegister, ICashDrawerHolder cashDrawerHolder)
        {
            // When the holder has a specific drawer, start cash counts as 0 and only that drawer's
            // transactions are summed. Without a drawer, the session's start cash is added, and
            // the sum is asked for with a null drawer id.
            var calculatedStartCash = cashDrawerHolder.CashDrawer is null
                ? GetCalculatedStartCash(cashRegister)
                : 0;
            var calculatedCashSum = GetNullableCalculatedCashSum(cashRegister, cashDrawerHolder.CashDrawer);
            return calculatedStartCash + calculatedCashSum ?? decimal.MinValue;
        }

        private decimal? GetCalculatedStartCash(ICashRegister cashRegister)
        {
            // The session is looked up by the register, and a missing session yields null instead
            // of throwing.
            return this.cafeSessionService[cashRegister]
                ?.StartCash;
        }

        private decimal? GetNullableCalculatedCashSum(ICashRegister cashRegister)
        {
            // This returns null when there is no session, and the callers turn that null into
            // decimal.MinValue.
            return this.cafeSessionService[cashRegister]
                ?.GetCashTransactionSum();
        }

        private decimal? GetNullableCalculatedCashSum(ICashRegister cashRegister, ICashDrawer cashDrawer)
        {
            // The drawer id is passed as null when no drawer is given. That is a different call
            // from the parameterless GetCashTransactionSum used by the other overload.
            return this.cafeSessionService[cashRegister]
                ?.GetCashTransactionSum(cashDrawer?.Id);
        }
    }
}
