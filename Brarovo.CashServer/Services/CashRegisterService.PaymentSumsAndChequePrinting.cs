/*
 * Part of the master cash register service: it works out the payment sums a fiscal cheque needs
 * and drives cheque printing on a register. The payment helpers keep only payments whose type
 * prints on the cheque and that are not discounts, then filter by transaction type and payment
 * method flags and add up the sums. TrySetPaymentMethodSum writes a credit, consideration or
 * prepayment sum into a ChequeTask for the payment methods that the card filter leaves out when
 * OFD is supported. PrintCheque decides whether a fiscal cheque is needed, builds the cheque task
 * and an optional receipt task, collects extra cheque blocks through GetChequeExtensions and runs
 * the print as one serial operation. On success for a virtual register it returns the task and
 * extensions, which PrintDelayedReceiptChequeIfRequired later uses to print the receipt. The
 * constructor sets up the cancellation sources, delays and lock objects, and Dispose releases
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Config;
using Brarovo.CashServer.Core;
using Brarovo.CashServer.Core.Extensions;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Utils;
using Brarovo.CashServer.Data.Utils.RepositoryAccess;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.CashRegisters;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.DocumentsHistory;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.License;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Licensing;
using ILicensingService = Brarovo.CashServer.Services.Licensing.ILicensingService;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using IxteMex.Common.Core;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Joins;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.RephToFop;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api;
using IxteMex.Api.Ffd12.IdentifiersCollecting;
using PaymentType = Brarovo.Data.PaymentType;
using ChequeTask = Brarovo.Data.ChequeTask;
using CafeSetup = Brarovo.CashServer.Data.CafeSetup;
using PrintManager = Brarovo.CashServer.Agent.Print.PrintManager;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис мастер-кассы
    /// </summary>
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Получить список наличных платежей для фискального чека
        /// </summary>
        /// <param name="chequePayments">Платежи по заказу.</param>
        /// <returns>Список платежей.</returns>
        private static IReadOnlyCollection<IOrderPaymentCloseParameters> GetCashPayments(
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments)
        {
            // A null collection is rejected at once, so callers always get a materialized array
            // and never a deferred query.
            if (chequePayments == null) throw new ArgumentNullException("chequePayments");

            return chequePayments.Where( // Выборка нал платежей из заказа
                p =>
                    p.PaymentType.PrintCheque && !p.IsDiscount && p.TransactionType == TransactionType.CASH).ToArray();
        }

        /// <summary>
        /// Adds up the sums from GetCardPayments, so the same OFD rule applies. For example, with
        /// OFD on, a card payment of 300 with a non-cash method and a card payment of 200 with a
        /// postpay method give 300, not 500.
        /// </summary>
        public decimal GetCardPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            bool isOfdSupported)
        {
            if (chequePayments == null) throw new ArgumentNullException("chequePayments");

            return GetCardPayments(chequePayments, isOfdSupported).Sum(p => p.Sum);
        }

        /// <summary>
        /// Получить список безналичных платежей для фискального чека
        /// </summary>
        /// <param name="chequePayments">Платежи по заказу.</param>
        /// <param name="isOfdSupported">Поддержка ОФД?</param>
        /// <returns>Список платежей.</returns>
        private static IReadOnlyCollection<IOrderPaymentCloseParameters> GetCardPayments(
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            bool isOfdSupported)
        {
            // The result is copied into an array, so callers can enumerate it more than once
            // without rerunning the filter.
            if (chequePayments == null) throw new ArgumentNullException("chequePayments");

            // Both CARD and CREDIT count as card payments. When OFD is not supported the payment
            // method is ignored. When it is supported, only payments with no method or a non-cash
            // method stay, because TrySetPaymentMethodSum routes the other methods into their own
            // sums.
            return chequePayments.Where( // Выборка безнал платежей из заказа
                p =>
                    p.PaymentType.PrintCheque
                    && !p.IsDiscount
                    && p.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT)
                    && (!isOfdSupported || (p.PaymentMethod == null || p.PaymentMethod.IsNonCash))).ToArray();
        }

        /// <summary>
        /// Adds up the order's payment items whose type prints on the cheque, leaving out partially
        /// bill-printed items. A payment counts in three cases: it is a visible, non-discount
        /// prepayment; it is not a prepayment but was fiscalized externally; or its method is a
        /// prepay method on a CARD or CREDIT transaction. For example, a 100 prepayment plus a 50
        /// card payment with a prepay method gives 150.
        /// </summary>
        public decimal GetPrepaymentSum(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            return order.Payments
                .Where(p => p.Type.PrintCheque &&
                            p.Status != PaymentItemStatus.PartiallyBillPrinted &&
                            ((p.Prepay && p.IsVisibleInPrepayments() && !p.IsDiscount()) ||
                             (!p.Prepay && p.IsFiscalizedExternally) ||
                             (p.Type.PaymentMethod?.IsPrepay == true &&
                              p.Type.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT))))
                .Sum(p => p.Sum);
        }

        /// <summary>
        /// Unlike GetCardPayments, this ignores the OFD flag. It keeps only CARD or CREDIT payments
        /// whose method is marked postpay. A null method counts as not postpay, so such payments
        /// are left out.
        /// </summary>
        public decimal GetCreditPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments)
        {
            if (chequePayments == null) throw new ArgumentNullException("chequePayments");

            return chequePayments.Where( // Выборка безнал платежей из заказа
                p =>
                    p.PaymentType.PrintCheque && !p.IsDiscount &&
                    p.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT)
                    && (p.PaymentMethod?.IsPostpay == true)).Sum(p => p.Sum);
        }

        /// <summary>
        /// Same filter as GetCreditPaymentSum, but it keeps methods marked as consideration. A
        /// payment with a null method is left out.
        /// </summary>
        public decimal GetConsiderationPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments)
        {
            if (chequePayments == null) throw new ArgumentNullException("chequePayments");

            return chequePayments.Where( // Выборка безнал платежей из заказа
                p =>
                    p.PaymentType.PrintCheque && !p.IsDiscount &&
                    p.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT)
                    && (p.PaymentMethod?.IsConsideration == true)).Sum(p => p.Sum);
        }

        /// <summary>
        /// Returns true only when it wrote one of the task's special sums. The caller then knows
        /// the amount belongs there and not with the ordinary payments.
        /// </summary>
        public bool TrySetPaymentMethodSum(ChequeTask task, ICashRegister cashRegister, IPaymentType paymentType,
            decimal sum)
        {
            if (task == null) throw new ArgumentNullException("task");
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // Without OFD support no special sums are set, which matches GetCardPayments ignoring
            // the payment method in that case.
            if (!cashRegister.IsOfdSupported)
                return false;

            var paymentMethod = paymentType.PaymentMethod;

            // Payments with no method or a non-cash method stay as ordinary card payments. This is
            // the complement of the filter in GetCardPayments.
            if (paymentMethod == null
                || paymentMethod.IsNonCash)
            {
                return false;
            }

            // The checks run in order: postpay first, then consideration, then prepay. A method
            // flagged as both postpay and consideration fills only CreditSum. For example, postpay
            // with sum 500 sets CreditSum to 500 and returns true.
            if (paymentMethod.IsPostpay)
            {
                task.CreditSum = sum;
                return true;
            }

            if (paymentMethod.IsConsideration)
            {
                task.ConsiderationSum = sum;
                return true;
            }

            // A prepay method fills PrepaymentSum only when NeedToFillPrepayData agrees for this
            // register. Otherwise the method returns false and the sum is not placed anywhere
            // here.
            if (paymentMethod.IsPrepay && NeedToFillPrepayData(cashRegister))
            {
                task.PrepaymentSum = sum;
                return true;
            }

            return false;
        }

        private static FfdDocumentType GetFfdDocumentType(bool storno, bool isBuy)
        {
            if (!isBuy)
            {
                // The result is Sale or Buy by isBuy, and a refund by storno. For example,
                // storno=true with isBuy=false gives SaleRefund.
                return !storno ? FfdDocumentType.Sale : FfdDocumentType.SaleRefund;
            }

            // Buy branch: storno=false gives Buy and storno=true gives BuyRefund.
            return !storno ? FfdDocumentType.Buy : FfdDocumentType.BuyRefund;
        }

        #region .. ctor() ..

        /// <summary>
        /// КОнструктор.
        /// </summary>
        /// <param name="cashServer">КасСервер.</param>
        /// <param name="mainCashInfoService">Сервис информации о мастер-кассе.</param>
        /// <param name="entitiesManager">Менеджер сущностей.</param>
        /// <param name="configService">сервис конфигурации</param>
        /// <param name="licensingService">Сервис лицензий.</param>
        /// <param name="cafeSessionService">Сервис кассовой сессии.</param>
        /// <param name="orderService">Сервис заказов.</param>
        /// <param name="messageService">Сервис сообщений.</param>
        /// <param name="localDevicesService">Сервис локальных устройств.</param>
        /// <param name="statusBarService">Сервис строки состояния.</param>
        public CashRegisterService(
            ICashServer cashServer,
            IMainCashInfoService mainCashInfoService,
            IEntitiesManager entitiesManager,
            IConfigService configService,
            ILicensingService licensingService,
            ICafeSessionService cafeSessionService,
            IOrderService orderService,
            IMessageService messageService,
            ILocalDevicesService localDevicesService,
            IStatusBarService statusBarService,
            IBraratroCard51Service braratroCard51Service,
            ICashChequeService cashChequeService,
            IUserInteractionService userInteractionService,
            IPriceListService priceListService,
            IProductService productService,
            IDiscountService discountService,
            IMainThreadDispatcher mainThreadDispatcher,
            ILongRunningOperationsHelper longRunningOperationsHelper,
            IEventsManagerBase eventsManagerBase,
            ILocalTransactionManagerBase localTransactionManagerBase,
            IServiceProvider serviceProvider) : base(serviceProvider)
        {
            // Every dependency is stored as given. No null checks are made here, so a null service
            // only fails when it is first used.
            this.cashServer = cashServer;
            this.mainCashInfoService = mainCashInfoService;
            this.entitiesManager = entitiesManager;
            this.productService = productService;
            this.licensingService = licensingService;
            this.cafeSessionService = cafeSessionService;
            this.orderService = orderService;
            this.configService = configService;
            this.messageService = messageService;
            this.localDevicesService = localDevicesService;
            this.statusBarService = statusBarService;
            this.braratroCard51Service = braratroCard51Service;
            this.cashChequeService = cashChequeService;
            this.userInteractionService = userInteractionService;
            this.priceListService = priceListService;
            this.discountService = discountService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.longRunningOperationsHelper = longRunningOperationsHelper;
            this.eventsManager = eventsManagerBase;
            this.localTransactionManager = localTransactionManagerBase;
            // Both token sources are created here and disposed in Dispose, so they must not be
            // replaced without disposing the old ones.
            pollCancelTokenSource = new CancellationTokenSource();
            ofdWarningTaskTokenSource = new CancellationTokenSource();
            // The status delay is 45 seconds, the OFD warning delay is 10 minutes and the OFD
            // message expiry is 30 seconds.
            statusTaskDelay = new TimeSpan(0, 0, 45);
            ofdWarningTaskDelay = new TimeSpan(0, 10, 0);
            ofdMessageExpireTimeOut = new TimeSpan(0, 0, 30);
            // Plain lock objects: one guards the cafe sessions and one guards the VAT invoice
            // counter reset state.
            syncCafeSessions = new object();
            vatInvoiceCounterResetGate = new object();
            // RunContinuationsAsynchronously makes code waiting on this source run asynchronously,
            // not inline on the thread that completes it.
            vatInvoiceCounterResetPeriodUpdated =
                new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        #endregion

        /// <summary>
        /// Being expression-bodied, this asks the licensing service again on every read, so a
        /// module change is seen without restarting.
        /// </summary>
        private bool AdditionalUserDataInCheque => licensingService.IsModulePresent(42055101);

        public void Dispose()
        {
            // The subscription is disposed and then set to null, so a second Dispose call skips
            // it.
            if (removeCafeSessionSubscription != null)
            {
                removeCafeSessionSubscription.Dispose();
                removeCafeSessionSubscription = null;
            }

            cafeSessions = null;

            prevCashRegisterStatus = null;

            // The cancellation sources are disposed but not cancelled first. The VAT reset source
            // may be null if it was never created, hence the null-conditional call.
            ofdWarningTaskTokenSource.Dispose();
            pollCancelTokenSource.Dispose();
            this.entitiesManager.ServerEntities.RemoveListener<CafeSetup>(_ => UpdateVatInvoiceCounterReset());
            vatInvoiceCounterResetTokenSource?.Dispose();
        }

        /// <summary>
        /// Получить реализовавную сумму в кассе
        /// </summary>
        public decimal? GetRealBookCash(ICashRegister cashRegister)
        {
            // Returns null when the driver result is not a CashRegisterResult, the request failed
            // or the register reports no cash sum. A reported sum that is itself null becomes 0.
            var cashRegisterInfo = ChequePrinterDriverHelper.GetCashRegisterInfo(cashRegister);
            var cashRegisterResult = cashRegisterInfo as CashRegisterResult;
            if (cashRegisterResult == null || !cashRegisterInfo.Success)
                return null;
            if (!cashRegisterResult.HaveCashSum)
                return null;

            return cashRegisterResult.CashSum ?? 0;
        }

        /// <summary>
        /// Текущий номер сессии кассы
        /// </summary>
        public int GetSessionNumber(ICashRegister cashRegister)
        {
            // The session number is only needed for the duplicate print check. When that check is
            // disabled, Int32.MinValue is returned without querying the register.
            Log.Debug($"Getting cash register sum, CheckDuplicatePrint={configService.CashServerConfig.CheckDuplicatePrint}");
            if (!configService.CashServerConfig.CheckDuplicatePrint)
                return Int32.MinValue;

            var cashRegisterInfo = ChequePrinterDriverHelper.GetCashRegisterInfo(cashRegister);
            var cashRegisterResult = cashRegisterInfo as CashRegisterResult;
            // Int32.MinValue also marks a failed query, a result that is not a CashRegisterResult,
            // or a result with no session. Callers cannot tell these apart from the disabled
            // check.
            var sessionNumber = !cashRegisterInfo.Success || cashRegisterResult == null || !cashRegisterResult.HaveSession
                ? Int32.MinValue
                : cashRegisterResult.Session;
            Log.Debug($"Cash register session: {sessionNumber}");
            return sessionNumber;
        }

        /// <summary>
        /// Синхронизировать состояние мастер-кассы
        /// </summary>
        /// <param name="cashRegister">мастер-касса</param>
        /// <param name="result">Результат получения сведений об устройстве</param>
        public void SynchronizeStatus(ICashRegister cashRegister, CashRegisterResult result = null)
        {
            // With no driver result, only the register status processing runs.
            if (result != null)
            {
                // The stored serial number changes only when the driver reports a non-empty one.
                // Otherwise the old value is kept and a warning is logged.
                if (result.HaveSerial && !String.IsNullOrEmpty(result.SerialNumber))
                    cashRegister.SerialNumber = result.SerialNumber;
                else
                    Log.Warn($"Invalid serial number: {result}");

                // Without an active cafe session for this register, the method returns before
                // ProcessRegisterStatus runs.
                if (this.cafeSessionService[cashRegister] == null)
                    return;

                //есть активная кассовая сессия, нужно чтобы деньги в ней отображались верно
                if (!result.CashSum.HasValue || result.CashSum < decimal.Zero)
                    Log.Warn($"Invalid result sum: {result}");
            }

            // A missing or negative cash sum is only logged above and does not stop this call.
            ProcessRegisterStatus(cashRegister);
        }

        public void PrintDelayedReceiptChequeIfRequired(
            ICashRegister cashRegister,
            IBaseOrderEntity order,
            [CanBeNull] ChequeTask chequeTask,
            [CanBeNull] CashRegisterChequeExtensions chequeExtensions,
            IOrderCloseParameters closeParameters)
        {
            // Runs only for virtual registers with module 21058901 present, and only when
            // PrintCheque returned a task and extensions. PrintCheque sets these only on a
            // successful fiscalized print under the same two conditions.
            if (chequeTask == null ||
                chequeExtensions == null ||
                cashRegister.IsVirtual() == false ||
                licensingService.IsModulePresent(21058901) == false)
            {
                return;
            }

            Log.Debug($"Start printing delayed receipt cheque for order {order.Id}");

            // Externally fiscalized payment items are excluded before the close parameters are
            // built, the same way PrintCheque builds them.
            var chequePayments =
                orderService.GetOrderPaymentCloseParameters(order.GetNonFiscalizedExternallyPaymentItems(), cashRegister);
            // The fiscal-cheque check is repeated with the current close data, so nothing is
            // printed if the order no longer needs a fiscal cheque.
            if (!NeedPrintFiscalCheque(
                order,
                chequePayments,
                cashRegister,
                closeParameters.OrderPrices,
                order.Discounts.FixedAppliedDiscounts,
                closeParameters.OrderTaxes,
                closeParameters.GetCloseInfo()))
            {
                return;
            }

            // The stored task and extensions are reused, so the receipt matches what was
            // fiscalized. The markup comes from the cash cheque service, not from
            // VirtualChequePrinterBridge as in PrintReceiptChequeIfRequired.
            var chequeMarkup = this.cashChequeService.GetReceiptMarkup(chequeTask,
                chequeExtensions,
                cashRegister.FullCheque,
                cashRegister, // Забиваем тип чека. Полный/Короткий
                closeParameters.OrderPrices,
                closeParameters.OrderTaxes);
            PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(cashRegister, chequeMarkup, false), null);
        }

        public void PrintReceiptChequeIfRequired(ICashRegister cashRegister, IBaseOrderEntity order,
            IOrderCloseInfo closeInfo,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            Pair<IPaymentType, decimal>? nonCashChange,
            IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            [CanBeNull] OrganizationDetailsInfo organizationDetails = null)
        {
            // Orders with only purchases produce no receipt when the register supports buy
            // cheques.
            if (cashRegister.IsBuyChequeSupported() && order.IsPurchasesOnly())
                return;

            var chequePayments = orderService.GetOrderPaymentCloseParameters(order.GetNonFiscalizedExternallyPaymentItems(), cashRegister);
            // Printing goes ahead when order printing is enabled in the config, or otherwise when
            // NeedPrintNonFiscalCheque says a non-fiscal cheque is needed.
            if (!configService.CashServerConfig.EnableOrderPrint
                && !NeedPrintNonFiscalCheque(order, chequePayments, orderPrices,
                    order.Discounts.FixedAppliedDiscounts, orderTaxes, closeInfo))
            {
                return;
            }
            // When the close info has no cashier, the order's waiter is used.
            var cashier = closeInfo.Cashier ?? order.Waiter;

            // The task is built with fullCheque set to true, while the markup below uses the
            // register's own FullCheque setting.
            var chequeTask = CreateReceiptChequeTask(cashRegister, order, closeInfo, chequePayments,
                false, fullCheque: true, nonCashChange, cashier, orderPrices, orderTaxes,
                paymentDiscounts, organizationDetails);

            CashRegisterChequeExtensions chequeExtensions = GetChequeExtensions(cashRegister, order, chequeTask, organizationDetails);
            PrinterHelper.ContinueWithStandardPrintContinuation(
                PrintManager.PrintReceiptCheque(cashRegister,
                    VirtualChequePrinterBridge.GetChequeMarkup(chequeTask,
                        chequeExtensions,
                        cashRegister.FullCheque,
                        cashRegister,
                        orderPrices,
                        orderTaxes),
                    false),
                null);
        }

        /// <summary>
        /// Starts from the blocks returned by the cash cheque printing notification for the order
        /// and adds local blocks in front of the after-cheque list.
        /// </summary>
        private CashRegisterChequeExtensions GetChequeExtensions(ICashRegister cashRegister, IBaseOrderEntity order,
            [CanBeNull] ChequeTask receiptChequeTask, [CanBeNull] OrganizationDetailsInfo organizationDetails = null)
        {
            var extensions = IxteMex.Api.Common.ServiceProviderFactory.Extensions.Notifications.OnCashChequePrinting(order.Id);
            // The Braratro card block is added when the service is available and module 21099401 is
            // absent. It is placed first among the after-cheque blocks.
            if (this.braratroCard51Service.IsAvailable && !Services.License.IsModulePresent(21099401))
            {
                var extension = GetBraratroCard5CashRegisterChequeExtension(order);
                if (extension != null)
                {
                    extensions.AfterCheque.Insert(0, extension);
                }
            }

            // The addition markup is inserted at position 0 after the Braratro card block, so it
            // ends up in front of it. For example, additions A, B, card block C and notification
            // block N give A, B, C, N.
            if (receiptChequeTask != null)
            {
                var additions = this.cashChequeService.GetCashRegisterChequeAdditionMarkup(order, receiptChequeTask,
                    cashRegister, organizationDetails);
                // The element list is copied before insertion, so the markup's own element
                // collection is not enumerated while the list changes.
                extensions.AfterCheque.InsertRange(0, additions.Elements().ToList());
            }

            return extensions;
        }

        public AgentPostResult PrintCheque(ICashRegister cashRegister, IBaseOrderEntity order,
            IOrderCloseInfo closeInfo,
            Pair<IPaymentType, decimal>? nonCashChange,
            ICashDrawer externalCashDrawer,
            bool needHideOnCashRegister,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            ILockedObjectsToken token,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            OperationType operationType,
            out ChequeTask task,
            out CashRegisterChequeExtensions registerChequeExtensions,
            Action<string> changeProgressBarMessage = null,
            [CanBeNull] OrganizationDetailsInfo organizationDetails = null,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo = null,
            [CanBeNull] TaxationSystem taxationSystem = null,
            bool needOpenDrawer = true,
            bool isPaymentTypeFastReplacement = false,
            bool isNeedPrintEInvoiceCheque = false)
        {
            Log.Debug("Sending task to CR");
            // The out values stay null unless a successful fiscalized print on a virtual register
            // with module 21058901 sets them at the end.
            task = null;
            registerChequeExtensions = null;

            var chequePayments = orderService.GetOrderPaymentCloseParameters(order.GetNonFiscalizedExternallyPaymentItems(), cashRegister);
            var paymentDiscountItems = order.Discounts.FixedAppliedDiscounts;
            // No fiscal cheque is printed while a bill is in progress or when the cheque must be
            // hidden on the register, even if the order would otherwise need one.
            var needPrintFiscalCheque = NeedPrintFiscalCheque(order, chequePayments, cashRegister, orderPrices,
                                            paymentDiscountItems, orderTaxes, closeInfo) && !order.BillInProgress
                                        && !needHideOnCashRegister;

            var cashier = closeInfo.Cashier ?? order.Waiter;

            if (!needPrintFiscalCheque)
            {
                // Skipping the print still reports success, so callers go on with closing the
                // order.
                return new AgentOkResult {Success = true};
            }

            var chequeTask = CreateChequeTask(cashRegister, order, closeInfo, chequePayments, false, null, cashier,
                orderPrices, orderTaxes, paymentDiscounts, chequeAdditionalInfo, organizationDetails,
                isPaymentTypeFastReplacement, isNeedPrintEInvoiceCheque);

            // The operation type is stored as its integer value on the task.
            chequeTask.OperationKind = (int)operationType;

            // The order is passed by ref, so the helper can replace the order variable. The later
            // steps, including the extensions and the order id, use whatever it then holds.
            chequeTask.EInvoiceNumber =
                ChequePrinterDriverHelper.GetOrCreateEInvoiceNumberAndUpdateOrder(cashRegister, token, ref order, out string errorMessage, Log, changeProgressBarMessage);
            // An e-invoice error stops the print only when the Bulgarian module 21071101 is
            // active. Otherwise printing goes on with the number returned.
            if(errorMessage != null && licensingService.IsBulgarianModuleActive(21071101))
                return AgentErrorResult.Create(errorMessage);

            // The DTO is made here, before the receipt task and extensions are prepared, and is
            // passed to both the operation builder and the serial operation.
            var dtoChequeTask = chequeTask.ConvertToDTO<Data.FrontAgentMessages.ChequeTask>();
            var operationBuilder = this.longRunningOperationsHelper.GetOrCreateBuilder(operationType, null, order.Id,
                cashRegister.Id, cashRegister.AgentId, dtoChequeTask);

            if (chequeAdditionalInfo != null)
                Log.Info($"Cheque additional info is set: {string.Join("; ", $"send - {!chequeAdditionalInfo.NoSend}", $"by e-mail - {!chequeAdditionalInfo.Email.IsNullOrEmpty()}", $"by phone - {!chequeAdditionalInfo.Phone.IsNullOrEmpty()}")}");

            // A receipt task is built only when the cash cheque service has addition markup,
            // because GetChequeExtensions uses it only for that markup.
            ChequeTask receiptChequeTask =
                this.cashChequeService.HasCashRegisterChequeAdditionMarkup()
                    ? CreateReceiptChequeTask(cashRegister, order, closeInfo, chequePayments, false, true,
                    nonCashChange, cashier, orderPrices, orderTaxes, paymentDiscounts, organizationDetails)
                    : null;

            // The receipt task gets the same operation kind as the fiscal task.
            if (receiptChequeTask != null)
                receiptChequeTask.OperationKind = (int)operationType;

            var chequeExtensions = GetChequeExtensions(cashRegister, order, receiptChequeTask, organizationDetails);
            // Runs the before, print and after steps as one serial operation, with the duplicate
            // check; whether a repeat is offered is left to the caller.
            var result = ExecuteSerialOperationUntilSuccess(cashRegister, cashier,
                operationBuilder, dtoChequeTask,
                (cr, ct) => ChequePrinterDriverHelper.BeforeDoCheque(cr, ct, chequeExtensions, changeProgressBarMessage),
                (cr, ct) => ChequePrinterDriverHelper.DoCheque(cr, ct, chequeAdditionalInfo, chequeExtensions, orderPrices,
                    orderTaxes, token, changeProgressBarMessage),
                (cr, ct, res) => ChequePrinterDriverHelper.AfterDoCheque(cr, ct, res, token, changeProgressBarMessage),
                skipDuplicateCheck: false,
                suggestRepeatOnError: suggestRepeatOnError,
                determinator: determinator);

            Log.DebugFormat("Cheque result: {0}.", result.Success);
            // The task and extensions are returned only when the operation ended as fiscalized, so
            // a success for another operation type does not trigger a delayed receipt.
            if (result.Success && operationBuilder.Operation?.OperationType == OperationType.Fiscalized &&
                cashRegister.IsVirtual() && licensingService.IsModulePresent(21058901))
            {
                task = chequeTask;
                registerChequeExtensions = chequeExtensions;
            }

            return result;
        }
    }
}
