/*
 * Models one cafe session tied to a cash register, from opening through money movements to
 * closing. CreateAndOpenCafeSession builds and registers the session. Pay-ins, pay-outs, order
 * closes and product returns each save their events and transactions locally, queue converted
 * copies for the server through UpdateTasksQueueManager, and fold the amounts into one
 * CloseSessionEvent. Close prints a Z-report unless a licensed module is present, then FinishClose
 * records the final cash, closes cashier sessions and rebuilds the close event from every stored
 * transaction. A separate full session report is marked outdated and regenerated on demand under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Commissions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Util;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.Localization;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.Framework.Data;
using IxteMex.PrintTemplates;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Helpers;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.Orders;
using JetBrains.Annotations;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using PayInOutTransaction = Brarovo.CashServer.Data.Entities.PayInOutTransaction;
using CreditPaymentType = Brarovo.CashServer.PaymentSystem.CreditPaymentType;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// The [Transient] members in this class hold caches, the list of orders in processing, a lock
    /// object and the outdated-report flag, not session data.
    /// </summary>
    [FrontRootEntity]
    public sealed class CafeSession : SynchronizedFrontEntity, ICafeSession
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CafeSession));

        /// <summary>
        /// Empty constructor. A new session gets its values only from the object initializer in
        /// CreateAndOpenCafeSession, which is where the private setters below are assigned.
        /// </summary>
        public CafeSession()
        {
        }

        /// <summary>
        /// Open cashier sessions, keyed by user. Opening adds the opening cashier.
        /// InnerCloseCashierSession removes an entry and can move that user into responsibleUsers.
        /// </summary>
        private readonly ICloneableDictionary<IUser, ICashierSession> cashierSessions =
            new CloneSafeSynchronizedDictionary<IUser, ICashierSession>();

        /// <summary>
        /// Id of this session's CloseSessionEvent. Guid.Empty means no event exists yet.
        /// GetCloseSessionEventOrCreateNew assigns the id on first use and saves the session at
        /// once, so later loads find the same event.
        /// </summary>
        private Guid closeSessionEventId;

        /// <summary>
        /// Users whose cashier sessions were closed since the last recalculation.
        /// AllResponsibleUsers combines them with the cashiers who are still open. AddRecalculation
        /// and FinishClose both clear the list.
        /// </summary>
        private readonly ICloneableList<IUser> responsibleUsers = new CloneSafeSynchronizedList<IUser>();

        /// <summary>
        /// Recalculations appended by AddRecalculation. The Recalculations property exposes this
        /// list.
        /// </summary>
        private readonly ICloneableList<IRecalculateInfo> recalculations = new CloneSafeSynchronizedList<IRecalculateInfo>();

        /// <summary>
        /// Id for the session full report. CreateSessionFullReport creates it once and saves it, so
        /// every rebuilt SessionFullReport object reuses the same id.
        /// </summary>
        private Guid sessionFullReportId;
        
        /// <summary>
        /// Time the first non-deleted order payment event was processed. SetFirstOrderClosedDate
        /// sets it only once.
        /// </summary>
        private DateTime? firstCloseDate;

        /// <summary>
        /// Fiscal session number read from the cash register. It stays null until
        /// UpdateSessionNumberFromCashRegister obtains it, and it is copied into
        /// CloseSessionEvent.FiscalNumber.
        /// </summary>
        private int? fiscalNumber;

        /// <summary>
        /// Cashier who opened the session. This user gets the first CashierSession and becomes the
        /// cashier of a newly created CloseSessionEvent.
        /// </summary>
        private IUser openedCashier;

        [Transient]
        public List<Guid> OrdersInProcessing { get; } = new List<Guid>();

        /// <summary>
        /// Filled by GetCloseSessionEventOrCreateNew. Every partial or full update then changes and
        /// saves this same object instead of looking the event up again.
        /// </summary>
        [Transient]
        private CloseSessionEvent cachedCloseSessionEvent;

        /// <summary>
        /// Lazy cache behind ServerFullReport.
        /// </summary>
        [Transient]
        private SessionFullReport cachedServerFullReport;
        
        /// <summary>
        /// Set to true by UpdateFullReport. UpdateFullReportInternal resets it to false under
        /// isFullReportOutdatedSyncObject before it rebuilds the report.
        /// </summary>
        [Transient]
        public bool IsFullReportOutdated
        {
            get;
            private set;
        }

        /// <summary>
        /// Set when the stored CloseSessionEvent could not be loaded and a replacement was created.
        /// It makes the next InternalUpdateCloseSessionEvent run as a full recalculation, and it is
        /// cleared right after that run.
        /// </summary>
        private bool doFullRecalc;

        /// <summary>
        /// This service and the three below are resolved from the DI container on every access. The
        /// class keeps no reference to them.
        /// </summary>
        private static ILocalTransactionManagerBase LocalTransactionManager
        {
            get
            {
                return DiHelper.Container.Resolve<ILocalTransactionManagerBase>();
            }
        }

        private static IEventsManagerBase EventsManager
        {
            get
            {
                return DiHelper.Container.Resolve<IEventsManagerBase>();
            }
        }

        private static IChequePrinterDriverHelperBase ChequePrinterDriverHelperBase
        {
            get
            {
                return DiHelper.Container.Resolve<IChequePrinterDriverHelperBase>();
            }
        }

        private static IPrintManagerBase PrintManagerBase
        {
            get
            {
                return DiHelper.Container.Resolve<IPrintManagerBase>();
            }
        }

        /// <summary>
        /// True when the license reports the module with this id. Close then skips the Z-report on
        /// the cash register and treats the printing step as succeeded.
        /// </summary>
        private bool IndependentCafeSession
        {
            get { return FrontEntity.Services.License.IsModulePresent(21052601); }
        }

        /// <summary>
        /// Register the session belongs to. It is assigned once, at creation.
        /// </summary>
        public ICashRegister CashRegister
        {
            get;
            [UsedImplicitly]
            private set;
        }

        /// <summary>
        /// Register-side session number, read from the cash register service when the session is
        /// opened.
        /// </summary>
        public int CashRegisterSessionNumber
        {
            get;
            [UsedImplicitly]
            private set;
        }

        /// <summary>
        /// Sequential cafe session number from GetNextSessionNumber. It appears in the pay-in/out
        /// comment, in fired events and on the recalculation cheque.
        /// </summary>
        public int Number
        {
            get;
            [UsedImplicitly]
            private set;
        }

        public DateTime OpenDate
        {
            get;
            [UsedImplicitly]
            private set;
        }
        
        /// <summary>
        /// Taxpayer id read from the register's OFD data at opening. It is null for non-OFD
        /// registers or when the status query does not return it.
        /// </summary>
        public string TaxpayerIdNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// For OFD registers, the register's start book cash. Otherwise the register's real book
        /// cash, or 0 when the register returns null.
        /// </summary>
        public decimal StartCash
        {
            get;
            [UsedImplicitly]
            private set;
        }

        /// <summary>
        /// Null while the session is open, and IsClosed depends on that. FinishClose and
        /// EmergencyClose set it. A failed pay-in on close replaces it with a copy that has lower
        /// book cash.
        /// </summary>
        public ISessionCloseInfo CloseInfo
        {
            get;
            [UsedImplicitly]
            private set;
        }

        /// <summary>
        /// Manager whose CAN_OPEN_CAFE_SESSION permission was checked when the session was opened.
        /// </summary>
        public IUser ResponsibleManager
        {
            get;
            [UsedImplicitly]
            private set;
        }

        public IUser OpenedCashier
        {
            get { return openedCashier; }
        }

        /// <summary>
        /// Scans every front order entity on each call and keeps only closed orders whose SessionId
        /// is this session. The result is a new list, so the cost grows with the total number of
        /// orders, not only this session's.
        /// </summary>
        public IReadOnlyCollection<IBaseOrderEntity> GetClosedOrders()
        {
            return FrontEntity.Services
                .FrontEntities
                .GetAll<IBaseOrderEntity>()
                .Where(order => order.Status == OrderStatus.CLOSED)
                .Where(order => order.SessionId == Id)
                .ToList();
        }

        /// <summary>
        /// Orders of this session for which IsStorned() is true, whatever their status.
        /// </summary>
        public IReadOnlyCollection<IBaseOrderEntity> GetStornedOrders()
        {
            return FrontEntity.Services
                .FrontEntities
                .GetAll<IBaseOrderEntity>()
                .Where(order => order.IsStorned())
                .Where(order => order.SessionId == Id)
                .ToList();
        }

        /// <summary>
        /// Not limited to this session. It returns closed orders of any session whose close date is
        /// earlier than a threshold built from the configured number of days to keep closed orders.
        /// Orders without CloseInfo are excluded, because a lifted comparison against null is
        /// false.
        /// </summary>
        public IReadOnlyCollection<IBaseOrderEntity> GetClosedOrdersFromAllSessions()
        {
            var thresholdDate = DateTime.Now.SubstractDays(FrontEntity.Services.Config.CashServerConfig.DaysToSaveClosedOrdersAndPaymentEventsInFrontDb);
            return FrontEntity.Services
                .FrontEntities
                .GetAll<IBaseOrderEntity>(order => order.Status == OrderStatus.CLOSED && order.CloseInfo?.CloseTime.Date < thresholdDate)
                .ToArray();
        }

        /// <summary>
        /// Returns the live list held by the session. Anything added through it changes the
        /// session's state.
        /// </summary>
        public ICloneableList<IRecalculateInfo> Recalculations
        {
            get { return recalculations; }
        }

        /// <summary>
        /// Register serial number copied as a string when the session was opened.
        /// </summary>
        public string CashRegisterSerial
        {
            get;
            [UsedImplicitly]
            private set;
        }

        //immutable state after open session
        public bool IsClosed
        {
            get { return CloseInfo != null; }
        }

        #region cash

        /// <summary>
        /// For a register without OFD support, the register's real book cash is used when it
        /// returns a value. For example, a reported 1500 wins over a calculated 1480. With OFD, or
        /// when the register returns null, the calculated book cash is used.
        /// </summary>
        public decimal GetCash()
        {
            if (!CashRegister.IsOfdSupported)
            {
                if (CashRegister.GetRealBookCash() is decimal realBookCash)
                    return realBookCash;
            }

            return GetCalculatedBookCash();
        }

        public decimal GetCalculatedBookCash()
        {
            return CashRegister.GetCalculatedBookCash();
        }

        /// <summary>
        /// Drawer-specific calculated cash. AddRecalculation uses it when an external cash drawer
        /// holder is given.
        /// </summary>
        public decimal GetCalculatedBookCash(ICashDrawerHolder cashDrawerHolder)
        {
            return CashRegister.GetCalculatedBookCash(cashDrawerHolder);
        }        

        /// <summary>
        /// For each closed order of this session, looks up a completed PayInCorrectionFfd11
        /// long-running operation keyed by the order id and adds the Sum of its PayInTask. Orders
        /// without such an operation, or with another task type, add nothing. For example,
        /// corrections of 100 and 50 give 150, and no corrections give 0.
        /// </summary>
        public decimal GetPayInCorrectionSum()
        {
            var payIn = 0m;
            foreach (var closedOrder in GetClosedOrders())
            {
                var operation = FrontEntity.Services.LongRunningOperationsHelper.TryGetCompleted(closedOrder.Id, OperationType.PayInCorrectionFfd11);
                var translatedPayIn = operation?.Request?.Task as PayInTask;
                if (translatedPayIn != null)
                    payIn += translatedPayIn.Sum;
            }
            return payIn;
        }

        /// <summary>
        /// Same as GetPayInCorrectionSum, but for completed PayOutCorrectionFfd11 operations whose
        /// task is a PayOutTask.
        /// </summary>
        public decimal GetPayOutCorrectionSum()
        {
            var payOut = 0m;
            foreach (var closedOrder in GetClosedOrders())
            {
                var operation = FrontEntity.Services.LongRunningOperationsHelper.TryGetCompleted(closedOrder.Id, OperationType.PayOutCorrectionFfd11);
                var translatedPayOut = operation?.Request?.Task as PayOutTask;
                if (translatedPayOut != null)
                    payOut += translatedPayOut.Sum;
            }
            return payOut;
        }

        /// <summary>
        /// All PayInOutTransaction records stored locally for this session id, exposed through
        /// their interface.
        /// </summary>
        public IReadOnlyCollection<IPayInOutTransaction> GetPayInOutTransactions()
        {
            return LocalTransactionManager
                .GetTransactionsBySessionId<PayInOutTransaction>(Id)
                .Cast<IPayInOutTransaction>()
                .ToList();
        }

        /// <summary>
        /// Order payment transactions of this session. Donation transactions are filtered out
        /// before the cast.
        /// </summary>
        public IReadOnlyCollection<IOrderPaymentTransaction> GetPayments()
        {
            return LocalTransactionManager
                .GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                .Where(transaction => !(transaction is IOrderDonationTransaction))
                .Cast<IOrderPaymentTransaction>()
                .ToList();
        }

        /// <summary>
        /// Only those payment transactions that implement IOrderPrepayTransaction.
        /// FullUpdateCloseSessionEvent uses them to rebuild the close event.
        /// </summary>
        private IReadOnlyCollection<IOrderPrepayTransaction> GetPrepayTransactions()
        {
            return LocalTransactionManager
                .GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                .OfType<IOrderPrepayTransaction>()
                .ToList();
        }

        /// <summary>
        /// Payment transactions of type REVENUE_RETURN. FullUpdateCloseSessionEvent passes them to
        /// the close event as product returns.
        /// </summary>
        private IReadOnlyCollection<IOrderPaymentTransaction> GetReturnProductsTransactions()
        {
            return LocalTransactionManager
                .GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                .OfType<IOrderPaymentTransaction>()
                .Where(t => t.Type == TransactionType.REVENUE_RETURN)
                .ToList();   
        }

        /// <summary>
        /// Static and takes any session id. It groups the session's payment transaction amounts by
        /// TransactionType through OrderCloseInfo.MapTransactions.
        /// </summary>
        public static AmountMap<TransactionType> GetPaymentTransactionsMap(Guid cafeSessionId)
        {
            var transactions = LocalTransactionManager.GetPaymentTransactionsBySessionId<OrderPaymentTransaction>(cafeSessionId);
            return OrderCloseInfo.MapTransactions(transactions);
        }
        #endregion

        #region open/close

        /// <summary>
        /// Argument and permission checks run before anything is created, so a failure leaves no
        /// session behind. The session goes to registerAction before any event is saved. Then open
        /// fast-food orders of this terminal get the new open time, the CloseSessionEvent is
        /// created, the opened event is fired, and the opening cashier's session is added. Save
        /// comes last.
        /// </summary>
        public static void CreateAndOpenCafeSession(
            [NotNull] ICashRegister cashRegister,
            [NotNull] IUser responsibleManager,
            [NotNull] IUser cashier,
            [NotNull] ILockedObjectsToken lockedObjectsToken,
            [NotNull] Action<ICafeSession> registerAction)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if (responsibleManager == null)
                throw new ArgumentNullException(nameof(responsibleManager));
            if (cashier == null)
                throw new ArgumentNullException(nameof(cashier));
            if (lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            if (registerAction == null)
                throw new ArgumentNullException(nameof(registerAction));
            if (!responsibleManager.Allowed(Permission.CAN_OPEN_CAFE_SESSION))
                throw new BrarovoException(CashServerLocalResources.CannotOpenCafeSessionNoPermissions);

            // One timestamp is shared by OpenDate, the updated fast-food orders, the fired event
            // and the first cashier session, so they all match exactly.
            var now = DateTime.Now;
            var cafeSession = new CafeSession
            {
                CashRegister = cashRegister,
                CashRegisterSerial = cashRegister.SerialNumber,
                CashRegisterSessionNumber = FrontEntity.Services.CashRegister.GetSessionNumber(cashRegister),
                Number = FrontEntity.Services.CafeSessions.GetNextSessionNumber(),
                ResponsibleManager = responsibleManager,
                openedCashier = cashier,
                OpenDate = now,
                StartCash = cashRegister.IsOfdSupported ? cashRegister.GetStartBookCash() : (cashRegister.GetRealBookCash() ?? 0),
                TaxpayerIdNumber = GetTaxpayerIdNumberFromOfdData(cashRegister)
            };

            // Runs before any close event, order update or save. The caller decides how the new
            // session is registered.
            registerAction(cafeSession);

            // clear old deleted events, because server can archived it
            ServiceFactory.Instance.FrontEntities.DeleteOldDeletedEntities();

            // close opened fastFood orders
            var localTerminalId = FrontEntity.Services.LocalDevices.LocalTerminal.Id;
            // Only fast-food orders in an open status and owned by the local terminal are touched.
            // An order that cannot be locked is skipped with a debug log, and opening continues.
            ServiceFactory.Instance.FrontEntities
                .GetAll<CommonOrder>(o => o.IsFastFoodOrder() && o.Status.IsOpenStatus() && o.OwnerTerminalId == localTerminalId)
                .ForEach(order => UpdateOrderOpenedTime(order, now, lockedObjectsToken));

            // Creates the CloseSessionEvent with no data. Passing true makes it try to read the
            // fiscal session number, and that number is accepted only if the register reports an
            // open session.
            cafeSession.PartialUpdateCloseSessionEvent(null, null, null, null, null, true);
            FrontEventsHelper.FireSessionOpened(now, cashier, responsibleManager, cafeSession.Number, cafeSession.Id);

            // The cashier session is added after the opened event is fired. The single Save that
            // follows persists it along with all the initial fields.
            cafeSession.cashierSessions[cashier] = new CashierSession(now);
            cafeSession.Save();
        }

        /// <summary>
        /// Queries only the OFD taxpayer id field. It returns null for non-OFD registers, for an
        /// unsuccessful result, for a result that is not a CashRegisterStatus, or when the status
        /// has no taxpayer id.
        /// </summary>
        [CanBeNull, ContractAnnotation("cashRegister: null => halt")]
        private static string GetTaxpayerIdNumberFromOfdData([NotNull] ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            if (!cashRegister.IsOfdSupported)
                return null;

            var postResult = ChequePrinterDriverHelperBase.GetCashRegisterStatus(
                cashRegister,
                null,
                new[] { CashRegisterStatusField.OfdTaxpayerIdNumber },
                true);

            if (postResult.Success && postResult is CashRegisterStatus cashRegisterStatus && cashRegisterStatus.HaveOfdTaxpayerIdNumber)
            {
                return cashRegisterStatus.OfdTaxpayerIdNumber;
            }

            return null;
        }
        
        /// <summary>
        /// Uses the caller's lock token. When the silent lock is refused the order is left
        /// unchanged and only a debug line is logged. On success a builder gets the new OpenTime
        /// and the rebuilt order is saved with the locked objects.
        /// </summary>
        private static void UpdateOrderOpenedTime(
            [NotNull] CommonOrder order,
            DateTime openedTime,
            ILockedObjectsToken lockedObjectsToken)
        {
            using (var result = order.GetLockSilent(lockedObjectsToken))
            {
                if (!result.IsSuccessLock)
                {
                    Log.Debug("Lock denied.");
                    return;
                }

                var builder = order.CreateBuilder();
                builder.OpenTime = openedTime;
                builder.ToBaseOrder().Save(result.LockedObjects);
            }
        }

        /// <summary>
        /// Throws if the session is already closed. Cash is captured before anything else because
        /// FinishClose uses that pre-close amount for the zero-cash collection. Only an
        /// AgentOkResult leads to FinishClose. Any other result leaves the session open, but the
        /// session is still saved and the result is returned to the caller.
        /// </summary>
        public AgentPostResult Close(ISessionCloseParameters parameters, XElement zReportMarkup, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage)
        {
            if (IsClosed)
            {
                throw new BrarovoException(CashServerLocalResources.CannotCloseCafeSessionItIsClosed);
            }

            // Expected register session number after the Z-report. If the register is now at 41,
            // this is 42. PrintZReport compares against it after a failed print.
            int sessionNumber = FrontEntity.Services.CashRegister.GetSessionNumber(CashRegister) + 1;

            AgentPostResult res;
            var cashBeforeClose = GetCash();
            if (IndependentCafeSession)
            {
                Log.Debug("Closing cafe session, skipping printing Z-report on cash register.");
                res = new AgentOkResult(true);
            }
            else
            {
                Log.Debug("Closing cafe session, printing Z-report on cash register.");
                // Accepts the register's session number even without confirming that the session
                // is open, so the close event carries a fiscal number before the Z-report is
                // printed.
                UpdateSessionNumberFromCashRegister(false);

                res = PrintZReport(
                    sessionNumber,
                    zReportMarkup,
                    parameters.CashTaking,
                    parameters.PrintCashRegisterTape,
                    determinator,
                    suggestRepeatOnError,
                    changeProgressBarMessage);
            }

            if (res is AgentOkResult)
            {
                Log.Debug("Finish session close...");
                FinishClose(parameters, cashBeforeClose, determinator);
            }

            this.Save();

            return res;
        }

        #region print z-report

        /// <summary>
        /// The report cashier is the register's cashier for this session, else the active user's,
        /// and may be null. A failed result still counts as success when the register's session
        /// number afterwards equals the expected one.
        /// </summary>
        private AgentPostResult PrintZReport(int sessionNumber, XElement zReportMarkup, decimal cashRest, bool printCashRegisterTape, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage)
        {
            var cashier = FrontEntity.Services.CashRegister.TryGetCashier(this)
                          ?? ServiceFactory.Instance.CurrentUser.ActiveSession?.User;

            var task = new ZReportTask(CashRegister.Id, printCashRegisterTape, cashier) { OperationKind = (int)OperationType.ZReport };

            var zReportResult = FrontEntity.Services.CashRegister.DoZReport(CashRegister, task, zReportMarkup, cashier, cashRest, determinator, suggestRepeatOnError, changeProgressBarMessage);

            if (zReportResult is AgentOkResult)
                return zReportResult;

            // print z-report failed, but driver seems to close the session.
            // just check if session was closed
            if (sessionNumber == FrontEntity.Services.CashRegister.GetSessionNumber(CashRegister))
            {
                return new AgentOkResult(true);
            }

            Log.Error("Can't print ZReport: " + zReportResult.Message);
            return zReportResult;
        }
        #endregion
        #endregion

        #region pay out

        /// <summary>
        /// Zero or negative sums do nothing and return success. The PAY_COLLECTION event is built
        /// before the register call, with the sum negated. It is recorded only when the register
        /// succeeds, and no pay-in/out event is fired and no service cheque is printed. The
        /// long-running operation is keyed with this session's id in the orderId argument.
        /// </summary>
        public AgentPostResult DoPayOut(
            IAuthData authData,
            IUser loggedUser,
            IUser cashier,
            decimal cashSumPayOut,
            ICashDrawer cashDrawer,
            CallerDeterminator determinator,
            Action<string> changeProgressBarMessage)
        {
            Log.DebugFormat("Getting cash of cash drawer: {0}", cashDrawer);
            Log.InfoFormat("Cash: {0}", cashSumPayOut);

            if (cashSumPayOut > 0)
            {
                Log.Debug("Processing pay out");

                var evt = new PayInOutEvent(DateTime.Now, TransactionType.PAY_COLLECTION, UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser,
                    -cashSumPayOut, ChequeLocalResources.PayOut, cashier, authData, this, cashDrawer);

                Log.Debug("Executing pay out");
                var cafeSession = FrontEntity.Services.CafeSessions[CashRegister];
                // The session looked up by register may be a different instance from this one. The
                // register's cashier for it is printed when known, otherwise the cashier argument.
                var cashierToPrint = (cafeSession != null ? FrontEntity.Services.CashRegister.TryGetCashier(cafeSession) : null) ?? cashier;
                var payOut = new PayOutTask(CashRegister.Id, cashSumPayOut, cashierToPrint) { OperationKind = (int)OperationType.PayOut };
                var operationBuilder = FrontEntity.Services.LongRunningOperationsHelper.CreateBuilder(
                    OperationType.PayOut,
                    orderId: Id,
                    sessionId: null,
                    cashRegisterId: CashRegister.Id,
                    agentId: CashRegister.AgentId,
                    task: payOut
                    );
                // actualSum is only logged here. The recorded event keeps the requested sum.
                var postResult = FrontEntity.Services.CashRegister.DoPayOut(CashRegister, cashier, operationBuilder, payOut, changeProgressBarMessage, out var actualSum, false);
                Log.Debug($"Pay out result: {postResult.Success}, cashSumPayOut={cashSumPayOut}, actualSum={actualSum}");

                if (postResult.Success)
                    CompletePayInOrOut(evt, determinator, fireEvent: false);

                return postResult;
            }
            return new AgentOkResult(true);
        }

        /// <summary>
        /// The sum is rounded with the currency rule first, so a sum that rounds to zero is not
        /// positive.
        /// </summary>
        internal static bool IsPositiveMoney(decimal sum)
        {
            return CurrencyHelper.CurrencySpecificMoneyRound(sum) > 0;
        }

        /// <summary>
        /// payOutOnCloseSum is the total already recorded as pay-out on close for this session.
        /// alreadyPaidOut holds when that total plus the requested sum is exactly zero. For
        /// example, a total of -500 and a request of 500 give 0, so nothing is paid out again.
        /// Otherwise a positive rounded sum triggers the pay-out.
        /// </summary>
        public AgentPostResult DoPayOutOnClose(IAuthData authData, IUser loggedUser, ref decimal cashSumPayOut, bool zeroCashOnClose, out bool payOutPerformed, CallerDeterminator determinator, Action<string> changeProgressBarMessage = null)
        {
            payOutPerformed = false;

            Log.Debug("Getting cash");
            var cashSum = cashSumPayOut;
            var cashSumRounded = CurrencyHelper.CurrencySpecificMoneyRound(cashSum);

            Log.InfoFormat("Cash: {0} (rounded: {1})", cashSum, cashSumRounded);

            var payOutOnCloseSum = LocalTransactionManager.GetPayOutOnCloseSessionTransactionSum(Id);
            Log.InfoFormat("Pay out sum on close cafe session: {0}", payOutOnCloseSum);

            var alreadyPaidOut = (payOutOnCloseSum + cashSumPayOut) == 0;
            var needToPayOut = IsPositiveMoney(cashSum) && !alreadyPaidOut;

            if (needToPayOut)
            {
                Log.DebugFormat(
                    "Processing pay out: cashSumPayOut={0}, rounded={1}, zeroCashOnClose={2}",
                    cashSumPayOut,
                    cashSumRounded,
                    zeroCashOnClose);

                var evt = new PayInOutEvent(
                    DateTime.Now,
                    TransactionType.PAY_COLLECTION,
                    UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount,
                    loggedUser,
                    -cashSumPayOut,
                    PayInOutSessionCloseComment,
                    loggedUser,
                    authData,
                    this, null);

                Log.Debug("Executing pay out");
                AgentPostResult post = new AgentOkResult(true);
                var resultCashSumPayOut = cashSumPayOut;
                // With zeroCashOnClose the register is not called and post stays the preset OK
                // result, so the pay-out is only recorded. Otherwise a PayOutOnSessionClose
                // operation builder is fetched or created and the register performs the pay-out.
                if (!zeroCashOnClose)
                {
                    var cafeSession = FrontEntity.Services.CafeSessions[CashRegister];
                    var cashier = (cafeSession != null ? FrontEntity.Services.CashRegister.TryGetCashier(cafeSession) : null) ?? authData.User;
                    var payOut = new PayOutTask(CashRegister.Id, cashSum, cashier) { OperationKind = (int)OperationType.PayOutOnSessionClose };
                    var operationBuilder = FrontEntity.Services.LongRunningOperationsHelper.GetOrCreateBuilder(
                        OperationType.PayOutOnSessionClose,
                        orderId: Id,
                        sessionId: null,
                        cashRegisterId: CashRegister.Id,
                        agentId: CashRegister.AgentId,
                        task: payOut
                        );
                    post = FrontEntity.Services.CashRegister.DoPayOut(CashRegister, authData.User, operationBuilder, payOut, changeProgressBarMessage, out resultCashSumPayOut, false);
                }
                
                Log.DebugFormat("Pay out result: {0}, cashSumPayOut={1}, actualSum={2}", post.Success, cashSumPayOut, resultCashSumPayOut);

                // payOutPerformed becomes true only on success, and that includes the
                // zeroCashOnClose path.
                if (post.Success)
                {
                    CompletePayInOrOut(evt, determinator, fireEvent: false);
                    payOutPerformed = true;
                }

                return post;
            }

            Log.InfoFormat(
                "Skipping pay out on close: cashSum={0}, rounded={1}, payOutOnCloseSessionSum={2}, cashSumPayOut={3}, alreadyPaidOut={4}",
                cashSum, cashSumRounded, payOutOnCloseSum, cashSumPayOut, alreadyPaidOut);
            return new AgentOkResult(true);
        }
        #endregion

        #region pay in

        /// <summary>
        /// Only positive rounded sums reach the register, through a PayInOnSessionClose operation.
        /// On failure, a PAYOUT of the same amount is recorded locally, CloseInfo is rebuilt with
        /// BookCash lowered by that sum, and the transaction is added to the close event. The
        /// failed result is still returned. CloseInfo is read on that path, so the session must
        /// already be closed.
        /// </summary>
        public AgentPostResult DoPayInOnClose(IAuthData authData, IUser loggedUser, decimal payInSum, CallerDeterminator determinator, Action<string> changeProgressBarMessage)
        {
            var payInSumRound = CurrencyHelper.CurrencySpecificMoneyRound(payInSum);
            Log.InfoFormat("Pay in on close: {0} (rounded: {1})", payInSum, payInSumRound);

            if (IsPositiveMoney(payInSum))
            {
                var cafeSession = FrontEntity.Services.CafeSessions[CashRegister];
                var cashier = (cafeSession != null ? FrontEntity.Services.CashRegister.TryGetCashier(cafeSession) : null) ?? loggedUser;
                Log.DebugFormat("Executing pay in: payInSum={0}, rounded={1}", payInSum, payInSumRound);
                var payIn = new PayInTask(CashRegister.Id, payInSum, cashier) { OperationKind = (int)OperationType.PayInOnSessionClose };
                var operationBuilder = FrontEntity.Services.LongRunningOperationsHelper.GetOrCreateBuilder(
                    OperationType.PayInOnSessionClose,
                    orderId: Id,
                    sessionId: null,
                    cashRegisterId: CashRegister.Id,
                    agentId: CashRegister.AgentId,
                    task: payIn
                    );
                var post = FrontEntity.Services.CashRegister.DoPayIn(CashRegister, loggedUser, operationBuilder, payIn, changeProgressBarMessage, out var actualSum, false);
                Log.Debug($"Pay in result: {post.Success}, payInSum={payInSum}, actualSum={actualSum}");

                if (!post.Success)
                {
                    Log.Debug("Pay out: " + payInSum);

                    var evt = new PayInOutEvent(
                        DateTime.Now,
                        TransactionType.PAYOUT,
                        UserActionEventType.PAY_OUT,
                        FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount,
                        loggedUser,
                        -payInSum,
                        PayInOutSessionCloseComment,
                        loggedUser,
                        authData,
                        this, null);

                    CompletePayInOrOut(evt, determinator, fireEvent: false);
                    // For example, BookCash 2000 and a failed pay-in of 300 give a new CloseInfo
                    // with 1700. The close date and parameters are unchanged.
                    CloseInfo = new SessionCloseInfo(
                        CloseInfo.CloseDate,
                        CloseInfo.BookCash - payInSum,
                        CloseInfo.CloseParameters);
                    PartialUpdateCloseSessionEvent(null, null, null, new[] { new PayInOutTransaction(evt, evt.IsFiscal) }, null);
                }

                return post;
            }

            Log.InfoFormat("Skipping pay in on close: payInSum={0}, rounded={1}", payInSum, payInSumRound);
            return new AgentOkResult(true);
        }
        #endregion

        #region pay in/pay out events (from closed orders)

        /// <summary>
        /// Non-positive sums are ignored. Records a PAYIN without touching the register. Because
        /// fireEvent keeps its default, the event is fired and a service cheque is printed. Any
        /// exception is logged and swallowed so that closing the session can go on.
        /// </summary>
        public void PayInEvent(IAuthData authData, IUser loggedUser, decimal sum, CallerDeterminator determinator)
        {
            if (sum <= 0)
            {
                return;
            }

            try
            {
                var evt = new PayInOutEvent(
                    DateTime.Now,
                    TransactionType.PAYIN,
                    UserActionEventType.PAY_IN,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount,
                    loggedUser,
                    sum,
                    PayInOutSessionCloseComment,
                    loggedUser,
                    authData,
                    this, null);
                CompletePayInOrOut(evt, determinator);
            }
            catch (Exception ex)
            {
                Log.Error("Some problems while closing session on pay in. Continuing closing session.", ex);
            }
        }
        #endregion

        #region finish close (called after successful printing of zreport)

        /// <summary>
        /// Runs only after Close got an OK result. The zero-cash collection and the closing of
        /// cashier sessions are each wrapped, so their failures are logged and closing continues.
        /// When the register zeroes cash on close and cashSum is positive, the whole pre-close cash
        /// is recorded as PAY_COLLECTION and moved in parameters. For example, 800 gives CashTaking
        /// 800 and lowers CashRest by 800.
        /// </summary>
        private void FinishClose(
            [NotNull] ISessionCloseParameters parameters,
            decimal cashSum,
            [NotNull] CallerDeterminator determinator)
        {
            Log.Info("Start FinishClose");

            var closeDate = DateTime.Now;
            try
            {
                if (CashRegister.GetZeroCashOnClose() && IsPositiveMoney(cashSum))
                {
                    Log.DebugFormat("PayOut transaction: cashSum={0}, rounded={1}", cashSum, CurrencyHelper.CurrencySpecificMoneyRound(cashSum));
                    var evt = new PayInOutEvent(
                        closeDate,
                        TransactionType.PAY_COLLECTION,
                        UserActionEventType.PAY_COLLECTION,
                        FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount,
                        parameters.LoggedUser,
                        -cashSum,
                        PayInOutSessionCloseComment,
                        parameters.LoggedUser,
                        parameters.Auth,
                        this, null);
                    CompletePayInOrOut(evt, determinator);
                    parameters.CashTaking = cashSum;
                    parameters.CashRest -= cashSum;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Some problems while closing session on pay out. Continuing closing session.", ex);
            }

            try
            {
                Log.Debug("Closing cashiers sessions");
                // Iterates over a copy of the keys, because InnerCloseCashierSession removes
                // entries from the dictionary. Each closed cashier is added to responsibleUsers.
                foreach (var cashier in new List<IUser>(cashierSessions.Keys))
                {
                    CloseCashierSessionWithoutRecalculate(cashier);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Some problems while closing session on closing cashiers session. Continuing closing session.", ex);
            }

            Log.Debug("Gathering session close info");
            // Setting CloseInfo makes IsClosed true. GetCash is read after the collection above
            // has been saved.
            CloseInfo = new SessionCloseInfo(closeDate, GetCash(), parameters);

            // Saved before the full rebuild. Because CloseInfo is now set, that rebuild also
            // regenerates the full report and queues the close info for the server.
            this.Save();
            FullUpdateCloseSessionEvent();
            FrontEventsHelper.FireSessionClosed(this);

            // Responsible users are dropped once the session is closed, and the session is saved
            // again to persist that.
            responsibleUsers.Clear();
            this.Save();
            Log.Info("Finished FinishClose");
        }

        /// <summary>
        /// No Z-report, no pay-out and no closing of cashier sessions. Book cash comes from the
        /// calculated value rather than GetCash, and the session itself is not saved here.
        /// </summary>
        public void EmergencyClose(ISessionCloseParameters parameters)
        {
            Log.Debug("Gavering session close info");
            CloseInfo = new SessionCloseInfo(DateTime.Now, GetCalculatedBookCash(), parameters);
            FullUpdateCloseSessionEvent();
            FrontEventsHelper.FireSessionClosed(this);
        }
        #endregion

        #region order close

        /// <summary>
        /// Only adds the prepay amounts to the close event. Nothing is queued for the server here.
        /// </summary>
        public void AddPrepayTransactions(IReadOnlyCollection<IOrderPrepayTransaction> transactions)
        {
            PartialUpdateCloseSessionEvent(null, null, transactions, null, null);
        }

        /// <summary>
        /// If the payment event has no counteragent, it may set one from the delivery rule, which
        /// changes the event. It converts the payment, every sale item together with shared
        /// discount data, the payments and any commissions. The combo flag is set when any sale has
        /// a non-empty ComboId. The casts require the concrete event and transaction classes.
        /// </summary>
        private static Brarovo.Data.OrderSalesDataContainer BuildOrderSalesDataContainer(
            IOrderPaymentEvent paymentEvent,
            IEnumerable<IItemSaleEvent> saleEvents,
            IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions,
            IReadOnlyCollection<IAggregatorCommissionTransaction> aggregatorCommissionTransactions = null)
        {
            if (paymentEvent.Counteragent == null)
            {
                var counteragent = GetDeliveryCounteragent(paymentEvent, paymentTransactions);
                if (counteragent != null)
                    paymentEvent.SetCounteragent(counteragent);
            }

            var paymentData = ((OrderPaymentEvent)paymentEvent).ConvertTo();
            var container = new OrderSalesData(paymentData);
            var saleEvents2 = saleEvents.Cast<ItemSaleEvent>().ToList();
            var discountsData = new OrderDiscountsData(paymentData, paymentEvent.DiscountData, saleEvents2.Any(i => i.ComboId != Guid.Empty));
            foreach (var saleEvent in saleEvents2)
            {
                container.Items.Add(saleEvent.ConvertTo(paymentData, discountsData));
                container.DiscountsAndAdditions.AddRange(discountsData.GetDiscountEventsFor(saleEvent));
            }

            foreach (var transaction in paymentTransactions.Cast<OrderPaymentTransaction>())
                container.Payments.Add(transaction.ConvertTo());

            if (aggregatorCommissionTransactions != null)
                foreach (var transaction in aggregatorCommissionTransactions.Cast<AggregatorCommissionTransaction>())
                    container.Commissions.Add(transaction.ConvertTo());

            return container.ToContainer();
        }

        /// <summary>
        /// Returns the counteragent only for a delivery order paid with exactly one transaction,
        /// whose non-combinable credit payment type is marked for delivery counteragents and whose
        /// transaction is a credit payment. In every other case it returns null.
        /// </summary>
        private static IUser GetDeliveryCounteragent(IOrderPaymentEvent paymentEvent, IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions)
        {
            var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(paymentEvent.OrderId);
            if (order is IDeliveryOrder
                && paymentEvent.DocumentPaymentType is CreditPaymentType documentPaymentType
                && documentPaymentType.UseInDeliveryForCounteragents
                && !documentPaymentType.Combinable
                && paymentTransactions.Count == 1
                && paymentTransactions.Single() is ICreditPaymentTransaction creditPaymentTransaction)
            {
                return creditPaymentTransaction.Counteragent;
            }
            return null;
        }

        /// <summary>
        /// Throws on a null order. A non-deleted payment event records the first close date, once.
        /// The sales container is queued before the close event is updated. That update saves the
        /// payment event and the sale events together with the close event.
        /// </summary>
        public void ProcessOrderClose(IBaseOrder order, List<IOrderPaymentTransaction> payments, IOrderPaymentEvent paymentEvent, IReadOnlyCollection<IItemSaleEvent> saleEvents, IReadOnlyCollection<IAggregatorCommissionTransaction> aggregatorCommissionTransactions = null)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (!paymentEvent.IsDeleted)
            {
                SetFirstOrderClosedDate();
            }

            // на сервер заливаются только платежи, продажи включены в состав платежей

            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(BuildOrderSalesDataContainer(paymentEvent, saleEvents, payments, aggregatorCommissionTransactions));
            UpdateGroupEvents(paymentEvent);
            PartialUpdateCloseSessionEvent(order, payments, null, null, Tuples.Pair(paymentEvent, saleEvents));
        }
        #endregion

        #region return products

        /// <summary>
        /// A failure while queueing the sales container propagates to the caller. A failure while
        /// updating the close event is only logged.
        /// </summary>
        public void ProcessProductsReturn(IReadOnlyCollection<IOrderPaymentTransaction> payments, IOrderPaymentEvent ope, IReadOnlyCollection<IItemSaleEvent> saleEvents)
        {
            // на сервер заливаются только платежи, продажи включены в состав платежей
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(BuildOrderSalesDataContainer(ope, saleEvents, payments));

            try
            {
                PartialUpdateCloseSessionEvent(null, payments, null, null, null);
            }
            catch (Exception ex)
            {
                Log.Error("Error with updating data", ex);
            }
        }
        #endregion

        #region group events

        /// <summary>
        /// Events with Divisions below 1 are not grouped. Other non-storned, non-deleted payment
        /// events with the same GroupOrderInfo take this event's Divisions, and they take NumGuests
        /// only when this event is not deleted. They are then saved and queued for the server.
        /// </summary>
        private static void UpdateGroupEvents([NotNull] IOrderPaymentEvent evt)
        {
            if (evt.Divisions < 1)
                return;

            var allowedEvents = EventsManager.SelectOrderPaymentEvents(e => e.Id != evt.Id && !e.Storned && !e.IsDeleted);
            var sameEvents = allowedEvents.Where(e => e.GroupOrderInfo == evt.GroupOrderInfo).ToList();
            if (sameEvents.IsEmpty())
                return;

            sameEvents.ForEach(e =>
            {
                e.Divisions = evt.Divisions;
                if (!evt.IsDeleted)
                {
                    // fix #101753
                    e.NumGuests = evt.NumGuests;
                }
            });
            EventsManager.Save(sameEvents);
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(sameEvents.Select(e => e.ConvertTo()));
        }
        #endregion

        #region close session event

        /// <summary>
        /// Saves only on the first call. Later calls change nothing.
        /// </summary>
        private void SetFirstOrderClosedDate()
        {
            if (!firstCloseDate.HasValue)
            {
                firstCloseDate = DateTime.Now;
                this.Save();
            }
        }

        #region pay in/pay out

        /// <summary>
        /// Builds a PayInOutEvent from the arguments and sends it through the private overload.
        /// </summary>
        public AgentPostResult ProcessPayInOrOut(ILongRunningOperationBuilder lroBuilder, DateTime date, UserActionEventType eventType, IUser counterAgent, decimal sum, string comment, IUser cashier, IAuthData auth, ICafeSession session, IPayInOutType type, ICashDrawer externalCashDrawer, bool isWaiterDebt, CallerDeterminator determinator, Action<string> changeProgressBarMessage, Guid? orderId = null, bool? needPrintServiceCheque = null, bool needOpenDrawer = true)
        {
            return ProcessPayInOrOut(lroBuilder, new PayInOutEvent(date, eventType, counterAgent, sum, comment, cashier, auth, session, type, externalCashDrawer, isWaiterDebt, orderId), determinator, changeProgressBarMessage, needPrintServiceCheque, needOpenDrawer);
        }

        /// <summary>
        /// A non-fiscal event skips the register. postResult stays null, which callers receive on
        /// success, and the event is completed as non-fiscal. A fiscal event may open the drawer,
        /// sends the absolute sum as a pay-in or pay-out task, and saves the request on the
        /// operation before calling the register.
        /// </summary>
        private AgentPostResult ProcessPayInOrOut(ILongRunningOperationBuilder lroBuilder, PayInOutEvent evt, CallerDeterminator determinator, Action<string> changeProgressBarMessage, bool? needPrintServiceCheque = null, bool needOpenDrawer = true)
        {
            if (evt == null)
                throw new ArgumentNullException(nameof(evt));

            AgentPostResult postResult = null;
            if (evt.IsFiscal)
            {
                if (needOpenDrawer)
                {
                    CashRegister.OpenDrawer(evt.ExternalCashDrawer, false, changeProgressBarMessage);
                }

                var cafeSession = FrontEntity.Services.CafeSessions[CashRegister];
                var cashierToPrint = (cafeSession != null ? FrontEntity.Services.CashRegister.TryGetCashier(cafeSession) : null) ?? evt.Auth.User;
                var sum = Math.Abs(evt.PaymentSum);

                decimal actualSum;
                if (evt.IsFiscalPayIn)
                {
                    var payTask = new PayInTask(CashRegister.Id, sum, cashierToPrint) { OperationKind = (int)lroBuilder.Operation.OperationType };
                    lroBuilder.SetRequestData(payTask).Save();
                    postResult = FrontEntity.Services.CashRegister.DoPayIn(CashRegister, evt.Auth.User, lroBuilder, payTask, changeProgressBarMessage, out actualSum, true);
                }
                else
                {
                    var payTask = new PayOutTask(CashRegister.Id, sum, cashierToPrint, evt.PayInOutType?.Name) { OperationKind = (int)lroBuilder.Operation.OperationType };
                    lroBuilder.SetRequestData(payTask).Save();
                    postResult = FrontEntity.Services.CashRegister.DoPayOut(CashRegister, evt.Auth.User, lroBuilder, payTask, changeProgressBarMessage, out actualSum, true);
                }
                // The register's actual sum replaces the requested one, keeping the sign. For
                // example, a request of -300 with an actual 250 becomes -250.
                evt.PaymentSum = evt.IsFiscalPayIn ? actualSum : -actualSum;
            }

            // Completes the event when no register call was needed or the register succeeded. A
            // failed register call leaves nothing recorded.
            if (postResult == null || postResult.Success)
            {
                CompletePayInOrOut(evt, determinator, fiscal: evt.IsFiscal, needPrintServiceCheque: needPrintServiceCheque);
            }
            return postResult;
        }

        /// <summary>
        /// The event and a transaction carrying the fiscal flag are always saved and queued for the
        /// server. Only fiscal transactions update the close event and trigger the encashment
        /// check. When fireEvent is false, nothing is fired and no cheque is printed.
        /// </summary>
        private void CompletePayInOrOut(PayInOutEvent evt, CallerDeterminator determinator, bool fireEvent = true, bool fiscal = true, bool? needPrintServiceCheque = null)
        {
            if (fireEvent)
            {
                FrontEventsHelper.FirePayInOutMade(evt);
                // An explicit needPrintServiceCheque decides on its own. When it is null, a cheque
                // is printed for non-fiscal events, or for fiscal ones when the setup flag is on.
                if (needPrintServiceCheque ?? (!fiscal || FrontEntity.Services.Config.CafeSetup.Instance.ShouldPrintServiceChequeOnPayInPayOut))
                {
                    PrinterHelper.ContinueWithStandardPrintContinuation(
                        PrintManagerBase.PrintReceiptCheque(CashRegister, GetPayInOutChequeMarkup(evt, CashRegister), false),
                        null);
                }
            }

            EventsManager.Save(evt);
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(evt.NullSafeConvertTo());

            var transaction = new PayInOutTransaction(evt, fiscal);

            LocalTransactionManager.SaveTransactions(new []{ transaction });
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(transaction.NullSafeConvertTo<Brarovo.Data.PayInOutTransaction>());

            if (fiscal)
            {
                PartialUpdateCloseSessionEvent(null, null, null, new[] { transaction }, null);
                FrontEntity.Services.PaymentActions.CheckEncashmentSumReached(determinator);
            }
        }
        #endregion

        #region pay out on close

        /// <summary>
        /// Saves no event and no transaction. For a positive sum it only fires PayInOutMade and
        /// prints the cheque. It then always rebuilds the close event from the stored transactions.
        /// </summary>
        public void CompletePayOutOnClose(IAuthData authData, IUser loggedUser, decimal cashSum)
        {
            if (IsPositiveMoney(cashSum))
            {
                var evt = new PayInOutEvent(
                    DateTime.Now,
                    TransactionType.PAYOUT,
                    UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount,
                    loggedUser,
                    -cashSum,
                    PayInOutSessionCloseComment,
                    loggedUser,
                    authData,
                    this, null);

                FrontEventsHelper.FirePayInOutMade(evt);

                PrinterHelper.ContinueWithStandardPrintContinuation(
                    PrintManagerBase.PrintReceiptCheque(CashRegister, GetPayInOutChequeMarkup(evt, CashRegister), false),
                    null);
            }
            FullUpdateCloseSessionEvent();
        }
        #endregion

        private static XElement GetPayInOutChequeMarkup(
            IPayInOutEvent evt,
            ICashRegister cashRegister)
        {
            return FrontEntity.Services.CashCheques.GetPayInOutMarkup(cashRegister, evt);
        }

        /// <summary>
        /// The difference is final minus real cash. Zero prints an exact line, a negative value
        /// prints a minus line with the absolute value, and a positive value prints a plus line.
        /// For example, real 1000 and final 950 give -50 and a minus line of 50. The
        /// responsible-cashier header appears only when PenaltyUsers is not empty.
        /// </summary>
        private static XElement GetRecalculateChequeMarkup(ICafeSession session, IRecalculateInfo recalc)
        {
            var diff = recalc.FinalCashRest - recalc.RealCashRest;

            return new Doc(
                FormatterAttr.Split,
                new Left(string.Format(ChequeLocalResources.RecalculationCompanyHeader, FrontCorporatedProperties.Instance.CompanyName, FrontCorporatedProperties.Instance.LegalName)),
                new Np(),
                new Left(string.Format(ChequeLocalResources.Recalculation, recalc.Date)),
                new Left(string.Format(ChequeLocalResources.CafeSession, session.Number)),
                new Left(string.Format(ChequeLocalResources.RecalculationInitiator, recalc.User.Name)),
                new Left(ChequeLocalResources.AuthorizedByList),
                recalc.Auths.Select(auth => new Left(string.Format(ChequeLocalResources.BulletMinusFormat, auth.InfoText))),
                new Np(),
                GetMoneyLine(ChequeLocalResources.RecalculationRealSum, recalc.RealCashRest),
                GetMoneyLine(ChequeLocalResources.RecalculationPriorSum, recalc.PriorCashRest),
                GetMoneyLine(ChequeLocalResources.RecalculationFinalSum, recalc.FinalCashRest),
                diff == 0 ? new Left(ChequeLocalResources.RecalculationExact) :
                    diff < 0 ? GetMoneyLine(ChequeLocalResources.RecalculationMinusSum, -diff) :
                    GetMoneyLine(ChequeLocalResources.RecalculationPlusSum, diff),
                new Np(),
                recalc.PenaltyUsers.Any() ? new Left(ChequeLocalResources.ResponsibleCashiersList) : null,
                recalc.PenaltyUsers.Select(user => new Left(string.Format(ChequeLocalResources.BulletMinusFormat, user.Name))),
                new Np(),
                new Np()
            );
        }

        /// <summary>
        /// Pairs the title with the formatted price, with the currency short name appended directly
        /// after it.
        /// </summary>
        private static object GetMoneyLine(string title, decimal value)
        {
            var currencySettings = CurrencyHelper.CurrencyProvider.Currency;
            return new Brarovo.Framework.Common.Print.Tags.Xml.Pair(title, PrintUtils.FormatPrice(value) + currencySettings.ShortName);
        }

        #endregion

        #region close session event processing

        /// <summary>
        /// Returns the cached event when there is one. Without an id, it creates an event, stores
        /// the id and saves the session. With an id, it loads the event. If the event is missing,
        /// it logs an error, creates a new one that reuses the old id and sets doFullRecalc. Only
        /// the load path refreshes PointOfSale from the current register.
        /// </summary>
        private CloseSessionEvent GetCloseSessionEventOrCreateNew()
        {
            //Just optimization
            if (cachedCloseSessionEvent != null)
                return cachedCloseSessionEvent;

            CloseSessionEvent closeSessionEvent;
            if (closeSessionEventId == Guid.Empty)
            {
                closeSessionEvent = CreateCloseSessionEvent();
                closeSessionEventId = closeSessionEvent.Id;
                this.Save();
            }
            else
            {
                closeSessionEvent = EventsManager.SelectCloseSessionEvent(
                    evt => evt.Id == closeSessionEventId) as CloseSessionEvent;
                if (closeSessionEvent == null)
                {
                    var msg = "Can not find CloseSessionEvent with ID = " + closeSessionEventId;
                    Log.Error(msg);
                    closeSessionEvent = CreateCloseSessionEvent();
                    closeSessionEvent.Id = closeSessionEventId;
                    doFullRecalc = true;
                }
                closeSessionEvent.PointOfSale = PointOfSale.ByCashRegister(CashRegister);
            }

            cachedCloseSessionEvent = closeSessionEvent;
            return cachedCloseSessionEvent;
        }

        /// <summary>
        /// Created on first access and kept for the lifetime of this instance.
        /// </summary>
        private SessionFullReport ServerFullReport
        {
            get
            {
                return cachedServerFullReport ?? (cachedServerFullReport = CreateSessionFullReport());
            }
        }

        /// <summary>
        /// Ensures a persisted id, then builds a new report with the current time and an empty
        /// string.
        /// </summary>
        private SessionFullReport CreateSessionFullReport()
        {
            if (sessionFullReportId == Guid.Empty)
            {
                sessionFullReportId = Guid.NewGuid();
                this.Save();
            }
            return new SessionFullReport(sessionFullReportId, null, DateTime.Now, Id, string.Empty);
        }

        /// <summary>
        /// SessionStartCash comes from GetCash at the moment of creation, not from StartCash.
        /// FiscalNumber may still be null.
        /// </summary>
        private CloseSessionEvent CreateCloseSessionEvent()
        {
            return new CloseSessionEvent(DateTime.Now, openedCashier, this)
            {
                CashRegNumber = CashRegister.Number,
                CashRegSerial = CashRegister.SerialNumber,
                SessionStartCash = GetCash(),
                SessionNumber = Number,
                FiscalNumber = fiscalNumber,
                OpenDate = OpenDate,
                Manager = ResponsibleManager,
                PointOfSale = PointOfSale.ByCashRegister(CashRegister),
                TaxpayerIdNumber = TaxpayerIdNumber
            };
        }

        /// <summary>
        /// Incremental update: only the items passed in are added. Returns are picked out of
        /// paymentTransactions by REVENUE_RETURN, and an empty array is used when that argument is
        /// null. A single order becomes a one-element array.
        /// </summary>
        public void PartialUpdateCloseSessionEvent(
            IBaseOrder order,
            IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions,
            IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
            IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
            Pair<IOrderPaymentEvent, IReadOnlyCollection<IItemSaleEvent>>? orderPaymentEvents = null,
            bool updateStatusFromCashRegister = false)
        {
            var salesByType = new AmountMap<TransactionType>();
            salesByType.AddAll(OrderCloseInfo.MapTransactions(paymentTransactions));

            var retProductTransactions = paymentTransactions?
                                             .Where(p => p.Type == TransactionType.REVENUE_RETURN)
                                             .ToArray() ??
                                         Array.Empty<IOrderPrepayTransaction>();
            InternalUpdateCloseSessionEvent(
                false,
                order != null ? new[] { order } : null,
                salesByType,
                prepayTransactions,
                payInOutTransactions,
                retProductTransactions,
                orderPaymentEvents, updateStatusFromCashRegister
            );
        }

        /// <summary>
        /// Rebuilds from all stored data of this session with fullRecalc true. That marks the full
        /// report outdated and, once the session is closed, regenerates the report right away.
        /// </summary>
        private void FullUpdateCloseSessionEvent()
        {
            var salesByType = new AmountMap<TransactionType>();
            salesByType.AddAll(GetPaymentTransactionsMap(Id));

            InternalUpdateCloseSessionEvent(
                true,
                GetClosedOrders(),
                salesByType,
                GetPrepayTransactions(),
                GetPayInOutTransactions(),
                GetReturnProductsTransactions(),
                null
                );
        }

        /// <summary>
        /// Sets the fiscal number at most once. It returns when the event already has one, and
        /// copies the cached field when that is set. Otherwise it reads status and number from the
        /// register. With updateOnlyIfSessionOpened the number is accepted only when the status is
        /// known and not Closed, and no fallback is tried. Without it, a missing status number
        /// falls back to GetCashRegisterData.
        /// </summary>
        private void UpdateSessionNumberFromCashRegister(bool updateOnlyIfSessionOpened)
        {
            Log.Debug($"Update close session event before close: updateOnlyIfSessionOpened={updateOnlyIfSessionOpened}");
            var closeSessionEvent = GetCloseSessionEventOrCreateNew();
            if (closeSessionEvent.FiscalNumber != null)
                return;

            if (fiscalNumber != null)
            {
                closeSessionEvent.FiscalNumber = fiscalNumber;
                return;
            }

            if (FrontEntity.Services.CashRegister.GetCashRegisterStatus(CashRegister, null, new[] { CashRegisterStatusField.SessionStatus, CashRegisterStatusField.SessionNumber }) is CashRegisterStatus cashRegStatus
                && cashRegStatus.HaveSessionNumber)
            {
                if (updateOnlyIfSessionOpened)
                {
                    if (!cashRegStatus.HaveSessionStatus || cashRegStatus.SessionStatus == (int)SessionState.Closed)
                    {
                        Log.Debug("Session status is unknown or not open");
                        return;
                    }
                }

                if (!updateOnlyIfSessionOpened || cashRegStatus.HaveSessionStatus && cashRegStatus.SessionStatus != (int)SessionState.Closed)
                {
                    fiscalNumber = cashRegStatus.SessionNumber;
                    closeSessionEvent.FiscalNumber = cashRegStatus.SessionNumber;
                    Log.Debug($"Change fiscal number to {fiscalNumber} for session #{Number} ({Id})");
                    return;
                }
            }

            if (updateOnlyIfSessionOpened)
            {
                return;
            }

            if (FrontEntity.Services.CashRegister.GetCashRegisterData(CashRegister, null) is CashRegisterResult cashRegisterResult && cashRegisterResult.HaveSession)
            {
                fiscalNumber = cashRegisterResult.Session;
                closeSessionEvent.FiscalNumber = cashRegisterResult.Session;
                Log.Debug($"Change fiscal number to {fiscalNumber} for session #{Number} ({Id}) without session status check");
            }
        }

        /// <summary>
        /// Update our close session event and saves it.
        /// </summary>
        /// <param name="fullRecalc">If true client report changes for every order in the session.</param>
        /// <param name="orders">Updated orders.</param>
        private void InternalUpdateCloseSessionEvent(bool fullRecalc,
            IReadOnlyCollection<IBaseOrder> orders,
            AmountMap<TransactionType> salesByType,
            IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
            IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
            IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions,
            Pair<IOrderPaymentEvent, IReadOnlyCollection<IItemSaleEvent>>? orderPaymentEvents = null,
            bool updateStatusFromCashRegister = false)
        {
            Log.Debug("Update close session event started\n" + new StackTrace());
            var closeSessionEvent = GetCloseSessionEventOrCreateNew();
            // A pending doFullRecalc forces this one update to be full and is then cleared. Close
            // fields are applied from CloseInfo, which is null while the session is open.
            CloseSessionEventHelper.UpdateVariableFields(closeSessionEvent,
                doFullRecalc || fullRecalc, orders,
                salesByType, prepayTransactions,
                payInOutTransactions, returnProductsTransactions);
            doFullRecalc = false;
            CloseSessionEventHelper.UpdateFieldsOnSessionClose(closeSessionEvent, CloseInfo);

            // True only when called from session opening, through PartialUpdateCloseSessionEvent.
            if (updateStatusFromCashRegister)
            {
                UpdateSessionNumberFromCashRegister(true);
            }

            Log.Debug("Saving session close event");
            StringBuilder logStringBuilder = new StringBuilder();
            logStringBuilder.Append($"CloseSessionEvent  SessionId :  {closeSessionEvent.SessionId} , ");
            logStringBuilder.Append($"CloseSessionEvent Id : {closeSessionEvent.Id} , ");

            // When a payment/sale pair is given, it is saved in the same Save call as the close
            // event. The casts require the concrete event classes.
            if (orderPaymentEvents != null)
            {
                var saleEvents = orderPaymentEvents.Value.Second.Cast<ItemSaleEvent>().ToList();
                var paymentEvent = (OrderPaymentEvent)orderPaymentEvents.Value.First;
                logStringBuilder.Insert(0, "OrderPaymentEvents pair is NOT NULL.");
                logStringBuilder.Append(EntityLogHelper.CollectOrderPaymentLogData(paymentEvent));
                logStringBuilder.Append(EntityLogHelper.CollectItemSaleEventsLogData(saleEvents));
                Log.Debug(logStringBuilder.ToString());

                EventsManager.Save(closeSessionEvent, paymentEvent, saleEvents);
            }
            else
            {
                logStringBuilder.Insert(0, "OrderPaymentEvents pair is NULL.");
                Log.Debug(logStringBuilder.ToString());
                EventsManager.Save(closeSessionEvent);
            }

            Log.Debug("Sending session close event to server");
            ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(closeSessionEvent.NullSafeConvertTo());

            // Marks the full report outdated when forced by a full recalculation, or when the
            // config asks for an update after each session operation.
            UpdateFullReport(fullRecalc);

            // Only after close: a full recalculation regenerates the report immediately, and close
            // info is queued with a new Guid and the current group each time.
            if (CloseInfo != null)
            {
                if (fullRecalc)
                    UpdateFullReportInternal();

                Log.Debug("Sending session close info to server");
                FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                    new CafeSessionCloseInfoContainer(
                        Guid.NewGuid(),
                        CloseInfo.ConvertTo(),
                        ((Group)ServiceFactory.Instance.Config.Group.Current).ConvertTo(),
                        closeSessionEvent.SessionId
                        ));
            }
            Log.Debug("Update close session event finished");
        }
        #endregion

        #region full report

        #region full report updating

        /// <summary>
        /// Only sets the flag. The rebuild happens in UpdateFullReportInternal.
        /// </summary>
        public void UpdateFullReport(bool forced = false)
        {
            if (forced || FrontEntity.Services.Config.CashServerConfig.UpdateSessionFullReportAfterEachSessionOperation)
            {
                IsFullReportOutdated = true;
            }
        }

        public decimal GetCashTransactionSum()
        {
            return LocalTransactionManager.GetCashTransactionSum(Id);
        }

        public decimal GetCashTransactionSum(Guid? cashDrawerId)
        {
            return LocalTransactionManager.GetCashTransactionSum(Id, cashDrawerId);
        }

        public decimal GetTotalIncomeTransactionSum()
        {
            return LocalTransactionManager.GetTotalIncomeTransactionSum(Id);
        }

        /// <summary>
        /// Словарь транзакций по типам оплат. Key = идентификатор платежного средства, value = пара, где: first = сумма по наличным, second = сумма по безналичнму расчету
        /// </summary>
        public IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSum(Guid? cashDrawerId)
        {
            return LocalTransactionManager.GetTransactionCashAndNonCashSum(Id, cashDrawerId);
        }

        /// <summary>
        /// Lock object used by UpdateFullReportInternal for its second check of the flag.
        /// </summary>
        [Transient]
        private readonly object isFullReportOutdatedSyncObject = new object();
        #endregion
        #endregion

        #region cashier sessions

        /// <summary>
        /// Closes the session and adds the cashier to the responsible users for the next
        /// recalculation.
        /// </summary>
        private void CloseCashierSessionWithoutRecalculate(IUser cashier)
        {
            InnerCloseCashierSession(cashier, true);
        }

        //Internal mechanics, must be locked FrontEntity from outside.
        private void InnerCloseCashierSession(IUser cashier, bool addToResponible)
        {
            // Throws when the cashier has no open session. The fired event names the register's
            // current cashier for this session, falling back to the closing cashier.
            if (!cashierSessions.ContainsKey(cashier))
            {
				throw new BrarovoException($"User #{cashier.Id} ({cashier.Name}) hasn't opened cashier sessions");
            }
            var payer = FrontEntity.Services.CashRegister.TryGetCashier(this) ?? cashier;
            if (cashierSessions.TryGetValue(cashier, out var session))
            {
                FrontEventsHelper.FireCashierSessionClosed(session.StartedDate, Number, Id, payer);
            }
            cashierSessions.Remove(cashier);
            if (addToResponible)
            {
                responsibleUsers.Add(cashier);
            }
        }

        /// <summary>
        /// Union drops duplicates under IUser equality, so a cashier who is both closed and open
        /// again appears once.
        /// </summary>
        private IEnumerable<IUser> AllResponsibleUsers
        {
            get
            {
                return responsibleUsers.Union(cashierSessions.Keys);
            }
        }
        #endregion

        #region recalculation

        /// <summary>
        /// Only creates the object. Nothing is stored on the session.
        /// </summary>
        public IUncompleteRecalculateInfo CreateUncompleteRecalculation(IUser user, decimal cashRest)
        {
            return new UncompleteRecalculateInfo(user, cashRest);
        }

        /// <summary>
        /// Real cash is the drawer's calculated book cash when a holder is given, otherwise
        /// GetCash. A shortage blames all responsible users, or the initiator when there are none.
        /// The list is cleared either way, the recalculation is stored, a cheque is printed and the
        /// session is saved. A surplus becomes a PAYIN. For example, real 1000 and final 1100 give
        /// a pay-in of 100.
        /// </summary>
        public void AddRecalculation(decimal priorCashRest, decimal finalCashRest, IUser user, List<IAuthData> auths,
            ICashDrawerHolder cashDrawerHolder, CallerDeterminator determinator, Action<string> changeProgressBarMessage)
        {
            var realCashRest = cashDrawerHolder != null ? GetCalculatedBookCash(cashDrawerHolder) : GetCash();
            var externalCashDrawer = cashDrawerHolder?.CashDrawer;
            var diff = finalCashRest - realCashRest;
            var recalc = new RecalculateInfo
            {
                User = user,
                Auths = auths,
                RealCashRest = realCashRest,
                PriorCashRest = priorCashRest,
                FinalCashRest = finalCashRest,
                Date = DateTime.Now
            };

            if (diff < 0)
            {
                recalc.PenaltyUsers = AllResponsibleUsers.Any()
                    ? AllResponsibleUsers.ToList()
                    : new List<IUser> { user };
            }

            responsibleUsers.Clear();
            recalculations.Add(recalc);
            PrinterHelper.ContinueWithStandardPrintContinuation(
                PrintManagerBase.PrintReceiptCheque(CashRegister, GetRecalculateChequeMarkup(this, recalc), false),
                null);
            this.Save();

            if (diff > 0)
            {
                var evt = new PayInOutEvent(DateTime.Now, TransactionType.PAYIN, UserActionEventType.PAY_IN,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.CashTakenOnAccount, user, diff,
                    PayInOutSessionCloseComment,
                    user, FrontEntity.Services.DataFactory.CreateAuthData(user), this, true, externalCashDrawer);

                // The builder is created without a task. ProcessPayInOrOut attaches the request
                // before calling the register.
                var operationType = evt.IsFiscalPayIn ? OperationType.PayInOnSessionClose : OperationType.PayOutOnSessionClose;
                var operationBuilder = FrontEntity.Services.LongRunningOperationsHelper.GetOrCreateBuilder(
                    operationType,
                    orderId: Id,
                    sessionId: null,
                    cashRegisterId: CashRegister.Id,
                    agentId: CashRegister.AgentId,
                    task: null
                    );
                ProcessPayInOrOut(operationBuilder, evt, determinator, changeProgressBarMessage, needOpenDrawer: true);
            }
        }

        /// <summary>
        /// Localized comment containing this session's Number, used for every pay-in/out that this
        /// class records around closing and recalculation.
        /// </summary>
        private string PayInOutSessionCloseComment => string.Format(IxteMex.Localization.Resources.ChequeLocalResources.CafeSessionClose, Number);

        #endregion

        #region full report actions

        /// <summary>
        /// Double-checked: a quick check without the lock, then a second check under it, so
        /// concurrent callers rebuild the report once. The flag is cleared before the rebuild, so
        /// an UpdateFullReport call during the rebuild marks the report outdated again.
        /// </summary>
        public void UpdateFullReportInternal()
        {
            if (!IsFullReportOutdated)
            {
                return;
            }
            lock (isFullReportOutdatedSyncObject)
            {
                if (!IsFullReportOutdated)
                {
                    return;
                }
                IsFullReportOutdated = false;
                CloseSessionEventHelper.UpdateFullReportAndSendToServer(this, ServerFullReport);
            }
        }
        #endregion
    }
}
