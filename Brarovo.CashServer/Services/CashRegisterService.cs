/*
 * Builds fiscal cheque correction tasks (FFD 1.0 and 1.1/1.2) and sale or receipt cheque tasks,
 * and sends corrections to local cash registers. CreateFfd11CorrectionTask copies a finished
 * ChequeTask into an Ffd11CorrectionTask. DoFfd11Correction picks the cashier, calls
 * ProcessFfd11Correction, logs the outcome and turns a BrarovoException into an error result.
 * ProcessFfd11Correction prepares extra markup, converts the task to a DTO, and reuses or creates
 * a long-running operation builder. It then runs ExecuteSerialOperationWithExternalProcessors with
 * before, action and after callbacks. The two cheque-task creators check their arguments and pass
 * them to CreateChequeTaskImpl, differing mainly in how the full-cheque flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Data;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd10CorrectionTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PaymentTypeToRegisterIdMapping = Brarovo.CashServer.Data.PaymentTypeToRegisterIdMapping;
using ChequeTask = Brarovo.Data.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Отвечает за несетевые фискальные устройства (ККМ).
    /// </summary>
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        private ICashServer cashServer;

        private IMainCashInfoService mainCashInfoService;

        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Indexed by cash register in DoFfd11Correction to find that register's session, whose
        /// cashier is preferred over the caller's.
        /// </summary>
        private ICafeSessionService cafeSessionService;

        private ILocalDevicesService localDevicesService;

        private IStatusBarService statusBarService;

        private IBraratroCard51Service braratroCard51Service;

        /// <summary>
        /// Supplies the optional correction cheque addition markup that
        /// GetCorrectionChequeExtensions appends after the cheque.
        /// </summary>
        private ICashChequeService cashChequeService;

        private IUserInteractionService userInteractionService;

        private IPriceListService priceListService;

        private IDiscountService discountService;

        private IMainThreadDispatcher mainThreadDispatcher;

        /// <summary>
        /// Used to find an existing operation builder for a register, order and operation type, or
        /// to create a new one, before a correction is executed.
        /// </summary>
        private ILongRunningOperationsHelper longRunningOperationsHelper;

        private IEventsManagerBase eventsManager;

        private ILocalTransactionManagerBase localTransactionManager;

        private readonly IProductService productService;

        private readonly ILicensingService licensingService;

        private readonly IOrderService orderService;

        private readonly IConfigService configService;

        private readonly IMessageService messageService;

        private IStatusBarItem frRestaurantModeStatusBar;

        private IStatusBarItem frSessionStateStatusBar;

        private IStatusBarItem frExtendedStatusBarInfo;

        private readonly CancellationTokenSource pollCancelTokenSource;

        private readonly CancellationTokenSource ofdWarningTaskTokenSource;

        private readonly TimeSpan statusTaskDelay;

        private readonly TimeSpan ofdWarningTaskDelay;

        private readonly TimeSpan ofdMessageExpireTimeOut;

        private PaymentTypeToRegisterIdMapping defaultPaymentTypeToRegisterIdMapping;

        private readonly object syncCafeSessions;

        private CafeSessions cafeSessions;

        private IDisposable removeCafeSessionSubscription;

        private CashRegisterStatus prevCashRegisterStatus;

        private readonly object vatInvoiceCounterResetGate;

        private TaskCompletionSource<bool> vatInvoiceCounterResetPeriodUpdated;

        private CancellationTokenSource vatInvoiceCounterResetTokenSource;

        private Task vatInvoiceCounterResetTask;

        private VatInvoiceNumberCounterResetPeriodType vatInvoiceCounterResetPeriod;

        /// <summary>
        /// Создает коррекцию чека для ФФД 1.1/1.2.
        /// </summary>
        /// <param name="chequeTask">Чек с неправильными данными.</param>
        /// <param name="currentCashier">Текущий кассир.</param>
        /// <param name="documentType">Тип чека.</param>
        /// <param name="documentDate">Дата коррекции.</param>
        /// <param name="documentSign">Признак коррекции.</param>
        /// <param name="isOfdVersion12OrHigher">Флаг, показывающий, что версия ФФД >= 1.2.</param>
        /// <param name="session">Сессия заказа.</param>
        /// <returns>Коррекция чека для ФФД 1.1/1.2.</returns>
        /// <exception cref="T:System.ArgumentNullException">Параметр должен быть задан.</exception>
        /// <exception cref="T:System.ArgumentNullException">Дата коррекции должна быть задана</exception>
        /// <exception cref="T:System.ArgumentNullException">Признак коррекции задан не был</exception>
        [NotNull]
        public Ffd11CorrectionTask CreateFfd11CorrectionTask(
            [NotNull] ChequeTask chequeTask,
            [NotNull] IUser currentCashier,
            FfdDocumentType documentType,
            [NotNull] string documentDate,
            [NotNull] string documentSign,
            bool isOfdVersion12OrHigher,
            [CanBeNull] ICafeSession session)
        {
            // Only the reference arguments are checked; session may be null, and documentType and
            // isOfdVersion12OrHigher are used as given.
            if (chequeTask == null) {
                throw new ArgumentNullException("chequeTask");
            }
            if (currentCashier == null) {
                throw new ArgumentNullException("currentCashier");
            }
            if (documentDate == null) {
                throw new ArgumentNullException("documentDate");
            }
            if (documentSign == null) {
                throw new ArgumentNullException("documentSign");
            }

            // A cashier taken from the session wins; currentCashier is used when session is null
            // or TryGetCashier yields null.
            IUser cashier = TryGetCashier(session) ?? currentCashier;

            // ToList copies only the sequence. ChequeSale and its Ffd12 part must be reference
            // types for the assignment below to compile, so the inversion is also seen through
            // chequeTask.Sales.
            List<ChequeSale> chequeSales = chequeTask.Sales.ToList();

            // For FFD 1.2 and higher, each sale that has a marking status gets it replaced by
            // InvertMarkingFfd12Status; sales without a status keep null.
            if (isOfdVersion12OrHigher) {
                foreach (ChequeSale chequeSale in chequeSales.Where(s => s.Ffd12.Status.HasValue)) {
                    chequeSale.Ffd12.Status = CommodityMarkExtensions.InvertMarkingFfd12Status(chequeSale.Ffd12.Status.Value);
                }
            }

            // A null OrderId becomes Guid.Empty. The storno flag is true only for SaleRefund or
            // BuyRefund; for example, SaleRefund gives true, and DoFfd11Correction later logs the
            // "Return correction" message. Correction reason is always own initiative,
            // DocumentNumber is empty, IsBuy is always false, and documentSign is stored as
            // AdditionalChequeAttribute.
            Ffd11CorrectionTask correctionTask = new Ffd11CorrectionTask(
                chequeTask.DeviceId,
                cashier,
                decimal.Zero,
                chequeTask.OrderId.GetValueOrDefault(),
                documentType == FfdDocumentType.SaleRefund || documentType == FfdDocumentType.BuyRefund,
                false) {
                    DocumentType = documentType,
                    CorrectionReason = CorrectionReason.OwnInitiative,
                    DocumentDate = documentDate,
                    DocumentNumber = string.Empty,
                    CashPayment = chequeTask.CashPayment,
                    PrepaymentSum = chequeTask.PrepaymentSum,
                    CreditSum = chequeTask.CreditSum,
                    ConsiderationSum = chequeTask.ConsiderationSum,
                    Detailed = true,
                    IsBuy = false,
                    PrintNds = chequeTask.PrintNds,
                    ResultSum = chequeTask.ResultSum,
                    RoundSum = chequeTask.RoundSum,
                    SettlementAddress = chequeTask.SettlementAddress,
                    SettlementPlace = chequeTask.SettlementPlace,
                    TaxationSystem = chequeTask.TaxationSystem,
                    AdditionalChequeAttribute = documentSign,
                    OperationTime = DateTime.Now,
                    OrderNum = chequeTask.OrderNum,
                    OperationKind = chequeTask.OperationKind
            };
            // The sale objects added here are the same instances that chequeTask holds.
            correctionTask.Sales.AddRange(chequeSales);

            // Card payments are copied only when there is at least one.
            if (chequeTask.CardPayments.Any()) {
                correctionTask.CardPayments.AddRange(chequeTask.CardPayments);
            }

            return correctionTask;
        }

        /// <summary>
        /// Отправляет коррекцию чека через ККМ.
        /// </summary>
        /// <param name="cashRegister">ККМ.</param>
        /// <param name="correctionTask">Таск на корректировку чека.</param>
        /// <param name="currentCashier">Кассир</param>
        /// <param name="operationType">Тип вызывающей операции.</param>
        /// <param name="token">Токен блокировки объекта</param>
        /// <param name="changeProgressBarMessage">Возможность показать пользователю процесс выполнения</param>
        /// <returns>Результат выполнения операции.</returns>
        /// <exception cref="T:System.ArgumentNullException">Выбрасывается когда какие-то из параметров не переданы</exception>
        [NotNull]
        public AgentPostResult DoFfd11Correction(
            [NotNull] ICashRegister cashRegister,
            [NotNull] Ffd11CorrectionTask correctionTask,
            [NotNull] IUser currentCashier,
            OperationType operationType,
            [CanBeNull] ILockedObjectsToken token,
            [CanBeNull] Action<string> changeProgressBarMessage)
        {
            // Only the task is checked here; the register and the other arguments are checked in
            // ProcessFfd11Correction.
            if (correctionTask == null) {
                throw new ArgumentNullException("correctionTask");
            }

            // The cashier rule matches CreateFfd11CorrectionTask, but the session is looked up
            // from the register instead of being passed in.
            IUser cashier = TryGetCashier(cafeSessionService[cashRegister]) ?? currentCashier;

            // Only BrarovoException is turned into an error result. Any other exception
            // propagates to the caller.
            try {
                AgentPostResult postResult = ProcessFfd11Correction(
                    cashRegister,
                    correctionTask,
                    cashier,
                    operationType,
                    token,
                    changeProgressBarMessage);

                // Only a returned result is logged, with its Success flag and the order id.
                // Exceptions skip this line.
                Log.InfoFormat(
                    correctionTask.Storno
                        ? "Return correction cheque Ffd11 for order {0} result: {1}."
                        : "Correction cheque Ffd11 for order {0} result: {1}.",
                    correctionTask.OrderId,
                    postResult.Success);

                return postResult;
            }
            catch (BrarovoException ex) {
                Log.Warn("BrarovoException on correction cheque.", ex);
                // The exception message becomes the text of the failed result the caller receives.
                return AgentErrorResult.Create(ex.Message);
            }
        }

        /// <summary>
        /// Отправляет коррекцию чека по ФФД 1.1/1.2 через ККМ.
        /// </summary>
        /// <param name="cashRegister">ККМ.</param>
        /// <param name="ffd11CorrectionTask">Коррекция чека по ФФД 1.1/1.2.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="operationType">Тип вызывающей операции.</param>
        /// <param name="token">Токен блокировки объекта</param>
        /// <param name="changeProgressBarMessage">Возможность показать пользователю процесс выполнения</param>
        /// <returns>Результат выполнения операции.</returns>
        /// <exception cref="T:System.ArgumentNullException">Если не задан cashRegister или ffd11CorrectionTask.</exception>
        /// <exception cref="T:System.NotSupportedException">Если используемая ККМ не поддерживает ФФД >= 1.1.</exception>
        public AgentPostResult ProcessFfd11Correction(
            [NotNull] ICashRegister cashRegister,
            [NotNull] Ffd11CorrectionTask ffd11CorrectionTask,
            [NotNull] IUser cashier,
            OperationType operationType,
            [CanBeNull] ILockedObjectsToken token,
            [CanBeNull] Action<string> changeProgressBarMessage)
        {
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            if (ffd11CorrectionTask == null) {
                throw new ArgumentNullException("ffd11CorrectionTask");
            }
            // NotSupportedException is not a BrarovoException, so when this path is reached
            // through DoFfd11Correction it reaches the caller rather than becoming an error
            // result.
            if (!cashRegister.IsOfdVersion11OrHigher) {
                throw new NotSupportedException();
            }

            // The extensions are built once, before the operation. They are captured by both the
            // before callback and the register action, so each sees the same markup.
            CashRegisterChequeExtensions chequeExtensions = GetCorrectionChequeExtensions(ffd11CorrectionTask, cashRegister);
            // The DTO copy, not ffd11CorrectionTask, is handed as the task both to a newly created
            // builder and to ExecuteSerialOperationWithExternalProcessors.
            var dtoCorrectionTask = ffd11CorrectionTask.ConvertToDTO<Data.FrontAgentMessages.Ffd11CorrectionTask>();
            // An existing builder is searched for only when the order id is set and the operation
            // is not CashChequeIgnorePrint. It must match the register id, order id and operation
            // type. For example, Guid.Empty as OrderId skips the search and forces a new builder
            // below.
            ILongRunningOperationBuilder operationBuilder =
                // Не учитываем коррекции и зачеты предоплат (операция CashChequeIgnorePrint).
                ffd11CorrectionTask.OrderId == Guid.Empty || operationType == OperationType.CashChequeIgnorePrint
                    ? null
                    : longRunningOperationsHelper.TryGetBuilder(
                        item => item.CashRegisterId == cashRegister.Id
                            && item.OrderId == ffd11CorrectionTask.OrderId
                            && item.OperationType == operationType);

            // When no matching builder exists, a new one is created for this register, order and
            // agent, with no session id.
            operationBuilder = operationBuilder
                ?? longRunningOperationsHelper.CreateBuilder(
                    operationType,
                    sessionId: null,
                    cashRegisterId: cashRegister.Id,
                    orderId: ffd11CorrectionTask.OrderId,
                    agentId: cashRegister.AgentId,
                    task: dtoCorrectionTask);

            // The before callback receives the markup and the progress callback. The action writes
            // the cheque text and then performs the correction. The after callback also receives
            // the result and the lock token.
            return ExecuteSerialOperationWithExternalProcessors(
                cashRegister: cashRegister,
                cashier: cashier,
                lroBuilder: operationBuilder,
                task: dtoCorrectionTask,
                beforeOperation: (cr, correctionTask) =>
                        ChequePrinterDriverHelper.BeforeDoFfd11Correction(cr, correctionTask, chequeExtensions, changeProgressBarMessage),
                cashRegisterAction: (cr, correctionTask) => {
                    // The register's driver must be a ChequePrinterDriver, otherwise the cast
                    // throws InvalidCastException before the correction is sent.
                    SetChequeText(correctionTask, chequeExtensions, cr, (ChequePrinterDriver)cr.Driver);
                    return ChequePrinterDriverHelper.DoFfd11Correction(cr, correctionTask, cashier, changeProgressBarMessage);
                },
                afterOperation: (cr, correctionTask, res) =>
                    ChequePrinterDriverHelper.AfterDoFfd11Correction(cr, correctionTask, res, token, changeProgressBarMessage));
        }

        /// <summary>
        /// Подготавливает коррекцию чека по ФФД 1.1/1.2 к печати
        /// </summary>
        /// <param name="correctionTask">Коррекция чека по ФФД 1.1/1.2.</param>
        /// <param name="cashRegister">ККМ.</param>
        /// <returns>Список компонентов чека для печати.</returns>
        /// <exception cref="T:System.ArgumentNullException">Если не задан correctionTask или cashRegister.</exception>
        [NotNull]
        private CashRegisterChequeExtensions GetCorrectionChequeExtensions([NotNull] Ffd11CorrectionTask correctionTask, [NotNull] ICashRegister cashRegister)
        {
            if (correctionTask == null) {
                throw new ArgumentNullException("correctionTask");
            }
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            CashRegisterChequeExtensions cashRegisterChequeExtensions = new CashRegisterChequeExtensions();
            // Without configured addition markup, an empty extensions object is returned, so
            // nothing is appended to the cheque.
            if (!cashChequeService.HasCashRegisterCorrectionChequeAdditionMarkup()) {
                return cashRegisterChequeExtensions;
            }
            // Only the child elements of the returned markup are appended after the cheque; the
            // root element itself is not added.
            XElement correctionChequeApplicationMarkup = cashChequeService.GetCashRegisterCorrectionChequeAdditionMarkup(correctionTask, cashRegister, null);
            cashRegisterChequeExtensions.AfterCheque.AddRange(correctionChequeApplicationMarkup.Elements());
            return cashRegisterChequeExtensions;
        }

        /// <summary>
        /// У старой коррекции чеков по ФФД 1.0 нет методов для подготовки или последующей обработки
        /// </summary>
        /// <param name="cashRegister">ККМ</param>
        /// <param name="ffd10CorrectionTask">Таск для коррекции чека по ФФД 1.0</param>
        /// <param name="cashier">Текущий кассир</param>
        /// <param name="changeProgressBarMessage">Возможность показать пользователю процесс выполнения</param>
        /// <returns>Результат операции</returns>
        public AgentPostResult ProcessFfd10Correction(
            [NotNull] ICashRegister cashRegister,
            [NotNull] Ffd10CorrectionTask ffd10CorrectionTask,
            [NotNull] IUser cashier,
            [CanBeNull] Action<string> changeProgressBarMessage)
        {
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }

            if (ffd10CorrectionTask == null) {
                throw new ArgumentNullException("ffd10CorrectionTask");
            }

            // FFD 1.0 correction requires only OFD support, a weaker condition than the FFD 1.1
            // check in ProcessFfd11Correction.
            if (!cashRegister.IsOfdSupported) {
                throw new NotSupportedException();
            }

            // A new builder is always created here, with no lookup and no order id. It uses
            // CashChequeIgnorePrint as its operation type.
            ILongRunningOperationBuilder operationBuilder = longRunningOperationsHelper.CreateBuilder(
                OperationType.CashChequeIgnorePrint,
                sessionId: null,
                cashRegisterId: cashRegister.Id,
                agentId: cashRegister.AgentId,
                task: ffd10CorrectionTask);

            // Both callback arguments are ignored; the action uses the captured register and task
            // directly. No before or after processing is given.
            return ExecuteSerialOperationWithExternalProcessors(
                cashRegister: cashRegister,
                cashier: cashier,
                lroBuilder: operationBuilder,
                task: ffd10CorrectionTask,
                beforeOperation: null,
                cashRegisterAction: (_, __) => ChequePrinterDriverHelper.DoFfd10Correction(
                    device: cashRegister,
                    task: ffd10CorrectionTask,
                    cashier: cashier,
                    changeProgressBarMessage: changeProgressBarMessage));
        }

        /// <exception cref="T:System.ArgumentNullException">cashRegister</exception>
        [NotNull]
        public ChequeTask CreateChequeTask(
            [NotNull] ICashRegister cashRegister,
            [NotNull] IBaseOrder order,
            [CanBeNull] IOrderCloseInfo closeInfo,
            [NotNull] IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            bool storno,
            [CanBeNull] int? saleToCancel,
            [NotNull] IUser cashier,
            [NotNull] IOrderPrices orderPrices,
            [NotNull] IOrderTaxes orderTaxes,
            [CanBeNull] IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo,
            [CanBeNull] OrganizationDetailsInfo organizationDetails = null,
            bool isPaymentTypeFastReplacement = false,
            bool isNeedPrintEInvoiceCheque = false)
        {
            // cashier is not checked, and closeInfo, saleToCancel, paymentDiscounts and
            // chequeAdditionalInfo may be null.
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (orderPrices == null) {
                throw new ArgumentNullException("orderPrices");
            }
            if (orderTaxes == null) {
                throw new ArgumentNullException("orderTaxes");
            }
            if (chequePayments == null) {
                throw new ArgumentNullException("chequePayments");
            }

            // The fixed discounts are read once and used both for the zero-order check and as
            // orderDiscounts for CreateChequeTaskImpl.
            IReadOnlyCollection<IAppliedDiscountItem> fixedDiscounts = order.Discounts.FixedAppliedDiscounts;
            // In a zero order, a non-cash payment whose type has FiscalizeZeroBill set counts as
            // printed. A payment that is neither a discount, nor printed, nor such a zero-bill
            // payment makes fullCheque false.
            bool zeroOrder = IsZeroChequeOrder(order, chequePayments, cashRegister, orderPrices, fixedDiscounts, orderTaxes);
            // Важно: печатаем данные о полном или неполном расчете, только если все платежи должны быть напечатаны в чеке или фискализированы в ОФД
            bool fullCheque = chequePayments.All(
                p => p.IsDiscount || p.PaymentType.PrintCheque || (zeroOrder && (p.PaymentType as INonCashPaymentType)?.FiscalizeZeroBill == true));

            // When NeedToFillPrepayData is true, fullCheque is used as is. Otherwise the register
            // must also report FullCheque(), and it must either be virtual or the order's prepay
            // and externally fiscalized payments must sum to zero. For example, a non-virtual
            // register with 100 in prepayments gets false even when all payments print.
            bool isPrintedFullCheque = NeedToFillPrepayData(cashRegister)
                ? fullCheque
                : fullCheque && cashRegister.FullCheque() && (cashRegister.IsVirtual() || order.GetPrepayAndFiscalizedExternallyPaymentsSum() == decimal.Zero);

            // A sale cheque is never a receipt cheque here, and no non-cash change is passed.
            return CreateChequeTaskImpl(
                    cashRegister: cashRegister,
                    order: order,
                    closeInfo: closeInfo,
                    chequePayments: chequePayments,
                    storno: storno,
                    saleToCancel: saleToCancel,
                    fullCheque: isPrintedFullCheque,
                    forRecieptCheque: false,
                    nonCashChange: null,
                    cashier: cashier,
                    orderPrices: orderPrices,
                    orderTaxes: orderTaxes,
                    orderDiscounts: fixedDiscounts,
                    paymentDiscounts: paymentDiscounts,
                    info: chequeAdditionalInfo,
                    organizationDetails: organizationDetails,
                    isPaymentTypeFastReplacement: isPaymentTypeFastReplacement,
                    isNeedPrintEInvoiceCheque: isNeedPrintEInvoiceCheque);
        }

        /// <exception cref="T:System.ArgumentNullException">cashRegister</exception>
        [NotNull]
        public ChequeTask CreateReceiptChequeTask(
            [NotNull] ICashRegister cashRegister,
            [NotNull] IBaseOrder order,
            [CanBeNull] IOrderCloseInfo closeInfo,
            [NotNull] IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            bool storno,
            bool fullCheque,
            [CanBeNull] Pair<IPaymentType, decimal>? nonCashChange,
            [NotNull] IUser cashier,
            [NotNull] IOrderPrices orderPrices,
            [NotNull] IOrderTaxes orderTaxes,
            [CanBeNull] IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            [CanBeNull] OrganizationDetailsInfo organizationDetails = null)
        {
            // The receipt variant takes fullCheque from the caller instead of computing it, and it
            // accepts non-cash change.
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (chequePayments == null) {
                throw new ArgumentNullException("chequePayments");
            }
            if (orderPrices == null) {
                throw new ArgumentNullException("orderPrices");
            }
            if (orderTaxes == null) {
                throw new ArgumentNullException("orderTaxes");
            }
            // There is no sale to cancel, no additional info, no fast payment-type replacement and
            // no e-invoice printing. Order discounts come from the order's fixed applied
            // discounts.
            return CreateChequeTaskImpl(
                cashRegister: cashRegister,
                order: order,
                closeInfo: closeInfo,
                chequePayments: chequePayments,
                storno: storno,
                saleToCancel: null,
                fullCheque: fullCheque,
                forRecieptCheque: true,
                nonCashChange: nonCashChange,
                cashier: cashier,
                orderPrices: orderPrices,
                orderTaxes: orderTaxes,
                orderDiscounts: order.Discounts.FixedAppliedDiscounts,
                paymentDiscounts: paymentDiscounts,
                info: null,
                organizationDetails: organizationDetails,
                isPaymentTypeFastReplacement: false,
                isNeedPrintEInvoiceCheque: false);
        }
    }
}
