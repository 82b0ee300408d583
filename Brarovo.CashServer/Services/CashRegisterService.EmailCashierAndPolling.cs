/*
 * Handles several cash register jobs: e-mailing cheque details after a sale, keeping a cashier
 * choice for each cash register, getting and storing bill numbers from fiscal registers, two
 * self-rescheduling polling loops, and scheduling the VAT invoice counter reset. Bill numbers pass
 * through stored CashRegisterResultSavedData records. GetBillNumber reads them first; if none is
 * found it prints a bill synchronously, the printing path saves the number, and GetBillNumber
 * reads storage again. The cashier map is loaded lazily from a front-entities singleton and
 * guarded by syncCafeSessions; removing a cafe session drops its register's entry. The status and
 * OFD loops keep running through Task.Delay continuations until StopPoll cancels their token
 * sources.
 */
#pragma warning disable CS0612
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Configs.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.BraratroCard;
using Brarovo.CashServer.Data.Loyalty;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Called;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.ExternalPayment.HumoCard;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.FrontAgentMessages.ClosingTask;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.StatusBar;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.Notifications;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Data.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using Brarovo.Framework.Data.Order;
using Brarovo.Framework.Data.Storages;
using IxteMex.Localization.Resources;
using Brarovo.Framework.IpcServiceFramework.Client;
using Brarovo.Framework.IpcServiceFramework.Client.Wcf;
using Brarovo.Framework.Serialization;
using Brarovo.Licensing.Core.Planning;
using Brarovo.Pseudofiscal;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.Data.ChequeTask;
using CashRegisterTask = Brarovo.Data.CashRegisterTask;
using CafeSetup = Brarovo.CashServer.Data.CafeSetup;
using OpenSessionTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Copies the OFD organisation name and sales address into the shared server info, but only
        /// fields the status reports having (Have* flags) and that differ from the stored value. It
        /// saves at most once per call and only after a real change, so repeated identical statuses
        /// cause no writes.
        /// </summary>
        private void SaveOfdData(CashRegisterStatus status)
        {
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            var serverInfo = this.cashServer.ServerInfo;
            bool infoChanged = false;
            if (status.HaveOfdOrgName && serverInfo.OfdOrgName != status.OfdOrgName)
            {
                serverInfo.OfdOrgName = status.OfdOrgName;
                infoChanged = true;
            }

            if (status.HaveOfdSalesAddress && serverInfo.OfdSalesAddress != status.OfdSalesAddress)
            {
                serverInfo.OfdSalesAddress = status.OfdSalesAddress;
                infoChanged = true;
            }

            if (infoChanged)
            {
                this.cashServer.SaveServerInfo();
            }
        }

        /// <summary>
        /// Does nothing when the address is null or empty. The format arguments are positional: in
        /// the subject, {0} is the org name and {1} the OFD document number. In the body, {0} to
        /// {6} are org name, registration number, order sum, date, document number, OFD URL and
        /// sales address, so the resource strings must keep that order.
        /// </summary>
        private void ProcessEmail(ChequeAdditionalInfo info, CashRegisterStatus cashRegisterStatus, decimal orderSum, DateTime dateTime)
        {
            if (info.Email.IsNullOrEmpty())
            {
                return;
            }

            string subject = string.Format(CashServerLocalResources.OfdEmailSubjFormat, cashRegisterStatus.OfdOrgName, cashRegisterStatus.OfdDocumentNumber);
            // The "g" pattern gives short date plus short time in the current UI culture, so the
            // text follows the operator's language settings.
            string body = String.Format(CashServerLocalResources.OfdEmailBodyFormat,
                cashRegisterStatus.OfdOrgName,
                cashRegisterStatus.RegistrationNumber,
                orderSum.MoneyToShortString(),
                dateTime.ToString("g", CultureInfo.CurrentUICulture),
                cashRegisterStatus.OfdDocumentNumber,
                cashRegisterStatus.OfdUrl,
                cashRegisterStatus.OfdSalesAddress);

            this.SendEmail(info.Email, subject, body);
        }

        /// <summary>
        /// Used for virtual registers, which have no OFD data. The cheque markup is rendered to
        /// plain text by the same formatter a file print queue uses, then mailed instead of a
        /// fiscal receipt summary.
        /// </summary>
        private void ProcessVirtualCrEmail(ChequeAdditionalInfo info, XElement chequeMarkup)
        {
            if (info.Email.IsNullOrEmpty())
            {
                return;
            }

            var legalName = this.configService.CorporatedProps.LegalName;
            var companyName = this.configService.CorporatedProps.CompanyName;

            var doc = PrintHelper.GetXDocument(chequeMarkup);
            var filePrint = new FilePrintQueue();
            var formatDoc = filePrint.Format(doc);
            // Each top-level element of the formatted document becomes one text line. They are
            // joined with Environment.NewLine and wrapped in pre so column alignment survives in
            // an HTML mail body.
            var content = formatDoc.Elements().Select(line => line.Value);

            string subject = string.Format(CashServerLocalResources.VirtualCashRegisterEmailSubjFormat, companyName, legalName);
            var body = $"<pre>{string.Join(Environment.NewLine, content)}</pre>";

            this.SendEmail(info.Email, subject, body);
        }

        /// <summary>
        /// Logs subject and body at debug level, then sends without waiting, so the caller returns
        /// before delivery. Two failure paths lead to the same user warning: the service answering
        /// with IsError, and the call itself failing with an exception.
        /// </summary>
        private void SendEmail(string email, string subject, string body)
        {
            Log.Debug(subject);
            Log.Debug(body);

            ServiceClientFactory.EmailSendingService
                .SendEmail(new EmailSendingRequest(subject, body, email, PaymentPageLocalResources.ChequeAdditionalInfoTitle, PaymentPageLocalResources.ChequeAdditionalInfoTitle))
                .CallAsync(
                    sendResult =>
                    {
                        if (sendResult.IsError)
                        {
                            this.ProcessSendingError(sendResult.ErrorText, CashServerLocalResources.ProcessEmailError);
                        }
                        else
                        {
                            Log.Info("Email was send.");
                        }
                    },
                    (error, ex) =>
                    {
                        // The second callback reports the exception only when the error flag is
                        // true; when it is false nothing is logged or shown.
                        if (error)
                        {
                            this.ProcessSendingError(ex.Message, CashServerLocalResources.ProcessEmailError);
                        }
                    });
        }

        /// <summary>
        /// The warning is shown to the user with an automatic removal interval, and the same text
        /// is written to the error log.
        /// </summary>
        private void ProcessSendingError(string errorText, string errorTitle)
        {
            this.messageService.AddWarningMessage(errorText, errorTitle, CommonConstants.RemoveWarningMessagesInterval);
            Log.ErrorFormat("Can't send: '{0}' {1}", errorTitle, errorText);
        }

        /// <summary>
        /// Fixes an explicit user as cashier for the register; the session is not marked as
        /// employee-opened.
        /// </summary>
        public void SetCashier(ICashRegister cashRegister, IUser user)
        {
            this.SetCashier(cashRegister, user, isEmployeeOpenedCafeSession: false);
        }

        /// <summary>
        /// Stores no specific user; the flag alone decides how the cashier is later resolved for
        /// this register.
        /// </summary>
        public void SetCashier(ICashRegister cashRegister, bool isEmployeeOpenedCafeSession)
        {
            this.SetCashier(cashRegister, user: null, isEmployeeOpenedCafeSession: isEmployeeOpenedCafeSession);
        }

        /// <summary>
        /// Replaces any earlier entry for the same register and persists the whole map at once,
        /// inside the lock, so readers never see an unsaved choice. userStr exists only for the log
        /// line and picks between a named user, the session opener or the current user.
        /// </summary>
        private void SetCashier(ICashRegister cashRegister, IUser user, bool isEmployeeOpenedCafeSession)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            this.InitCafeSessionsIfRequired();

            lock (this.syncCafeSessions)
            {
                this.cafeSessions.CafeSessionsWithCashier[cashRegister] = new ChequeCashier(user, isEmployeeOpenedCafeSession);

                var userStr = user != null ? $"user {user.Name} ({user.Id})" : (isEmployeeOpenedCafeSession ? $"user opened cafe session" : "current user");
                Log.InfoFormat(
                    "Cashier settings: {0} for cash register {1} ({2})",
                    userStr,
                    cashRegister.Name,
                    cashRegister.Id);

                this.cafeSessions.Save();
            }
        }

        /// <summary>
        /// Looks the entry up by the session's cash register. It returns null when no cashier was
        /// ever set for that register; otherwise ChequeCashier decides, with the session passed in.
        /// </summary>
        public IUser TryGetCashier(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            this.InitCafeSessionsIfRequired();

            lock (this.syncCafeSessions)
            {
                ChequeCashier chequeCashier;
                this.cafeSessions.CafeSessionsWithCashier.TryGetValue(cafeSession.CashRegister, out chequeCashier);
                return chequeCashier?.TryGetCashier(cafeSession);
            }
        }

        /// <summary>
        /// Same lookup keyed directly by register, but it asks for the selected cashier without any
        /// session context. The null-conditional on cafeSessions leaves chequeCashier null, and so
        /// returns null, if the map is absent.
        /// </summary>
        public IUser TryGetCashier(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            this.InitCafeSessionsIfRequired();

            lock (this.syncCafeSessions)
            {
                ChequeCashier chequeCashier = null;
                this.cafeSessions?.CafeSessionsWithCashier.TryGetValue(cashRegister, out chequeCashier);
                return chequeCashier?.GetSelectedCashier();
            }
        }

        /// <summary>
        /// Lazy one-time setup: the check before the lock returns early once the map is loaded.
        /// Loading also subscribes to cafe-session removals so stale cashier entries are dropped.
        /// The subscription is kept in removeCafeSessionSubscription.
        /// </summary>
        private void InitCafeSessionsIfRequired()
        {
            if (this.cafeSessions != null)
            {
                return;
            }

            lock (this.syncCafeSessions)
            {
                this.cafeSessions = this.entitiesManager.FrontEntities.GetSingleton<CafeSessions>();

                this.removeCafeSessionSubscription =
                    this.entitiesManager.FrontEntities
                        .GetObserverableFor<ICafeSession>()
                        .Where(e => e.EventType == EntityEventType.Removed)
                        .Subscribe(e =>
                        {
                            // Removal events arrive on the observable's thread, so the handler
                            // takes the same lock that SetCashier and TryGetCashier use before
                            // editing the shared map.
                            lock (this.syncCafeSessions)
                            {
                                var entities = this.cafeSessions;
                                var cashRegister = e.Entity.CashRegister;
                                entities.CafeSessionsWithCashier.Remove(cashRegister);
                            }
                        });
            }
        }

        /// <summary>
        /// Returns a pair of status and optional number. If the register lacks bill-task support,
        /// needs no bill-number check or is virtual, the result is SuccessWithoutBillNumber with
        /// null; isBillNoNeeded is true in exactly those cases. Later checks return Fail when there
        /// is no session, order, cashier id or cashier, and SuccessWithBillNumber when storage or a
        /// fresh print yields a number.
        /// </summary>
        public Pair<GetBillNumberResult, int?> GetBillNumber(
            ICashRegister device,
            ChequeTask chequeTask,
            Action<string> changeProgressBarMessage)
        {
            var defaultResult = new Pair<GetBillNumberResult, int?>(GetBillNumberResult.SuccessWithoutBillNumber, null);
            bool isBillNoNeeded = !device.GetBillTaskSupported()
                || !device.NeedToCheckBillNumber()
                || device.IsVirtual();

            if (isBillNoNeeded)
            {
                return defaultResult;
            }

            var notFound = new Pair<GetBillNumberResult, int?>(GetBillNumberResult.Fail, null);
            var session = this.cafeSessionService[device];
            if (session == null)
            {
                return notFound;
            }

            // A null OrderId becomes Guid.Empty here. The stored number is checked before the
            // storno test, so a storno for an order that already has a number still gets
            // SuccessWithBillNumber.
            var customSalesNumberFromPos = this.TryGetCashRegisterResultData(session.Id, new[] { chequeTask.OrderId.GetValueOrDefault() });
            if (customSalesNumberFromPos.HasValue)
            {
                return new Pair<GetBillNumberResult, int?>(GetBillNumberResult.SuccessWithBillNumber, customSalesNumberFromPos);
            }

            // A storno with no stored number needs no bill, so it succeeds without one instead of
            // printing.
            if (chequeTask.Storno)
            {
                return defaultResult;
            }

            var order = this.entitiesManager.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());
            if (order == null)
            {
                return notFound;
            }

            // Prepayments, delivery orders, the CAFE_SETUP routine and fast-food orders skip the
            // bill print and succeed without a number.
            var isRequisiteChequeNeeded = chequeTask.IsPrepay
                || order is IDeliveryOrder
                || this.configService.Routine == CashServerRoutine.CAFE_SETUP
                || order.IsFastFoodOrder();

            if (isRequisiteChequeNeeded)
            {
                return defaultResult;
            }

            // The cheque task is read through its CashRegisterTask type to reach CashierId. An
            // empty id means no cashier can be named on the bill, so the result is Fail.
            CashRegisterTask task = chequeTask;
            if (task.CashierId.IsEmpty())
            {
                return notFound;
            }

            // The cashier is resolved from server entities, not front entities, and must exist for
            // printing to go ahead.
            var operationCashier = this.entitiesManager.ServerEntities.TryGet<IUser>(task.CashierId);
            if (operationCashier == null)
            {
                return notFound;
            }

            // Prints synchronously, then reads storage again; Fail here means printing failed
            // or returned no bill number.
            this.PrintBillOnCashRegisterSync(order, operationCashier, changeProgressBarMessage);
            customSalesNumberFromPos = this.TryGetCashRegisterResultData(session.Id, new[] { chequeTask.OrderId.GetValueOrDefault() });
            return customSalesNumberFromPos.HasValue
                ? new Pair<GetBillNumberResult, int?>(GetBillNumberResult.SuccessWithBillNumber, customSalesNumberFromPos)
                : notFound;
        }

        /// <summary>
        /// A reprint request does nothing here. Otherwise printing starts in the background and
        /// this call returns without waiting for it.
        /// </summary>
        public void PrintBillOnCashRegisterAsync(IBaseOrder order, IUser currentUser, bool reprintBill, bool storno)
        {
            if (reprintBill)
            {
                return;
            }

            this.PrintBillOnCashRegister(order, currentUser, storno, isSync: false, changeProgressBarMessage: null);
        }

        /// <summary>
        /// Used only by GetBillNumber; it is never a storno and blocks until every resolved
        /// register has printed.
        /// </summary>
        private void PrintBillOnCashRegisterSync(IBaseOrder order, IUser currentUser, Action<string> changeProgressBarMessage)
        {
            this.PrintBillOnCashRegister(order, currentUser, false, isSync: true, changeProgressBarMessage: changeProgressBarMessage);
        }

        /// <summary>
        /// Bill devices come from an extension notification for the order entity. Distinct is
        /// applied to the resolved positions before each one is mapped to its register.
        /// </summary>
        private void PrintBillOnCashRegister(IBaseOrder order, IUser currentUser, bool storno, bool isSync, Action<string> changeProgressBarMessage)
        {
            var billDevices = IxteMex.Api.Common.ServiceProviderFactory.Extensions.Notifications
                .OnBillChequePosResolving(this.entitiesManager.FrontEntities.Get<IBaseOrderEntity>(order.Id), storno)
                .Distinct()
                .Select(pos => pos.CashRegister);
            foreach (var cashRegister in billDevices)
            {
                // A null, virtual or unsupported register is skipped; the remaining bill devices
                // still get their bill.
                if (cashRegister == null || cashRegister.IsVirtual() || !cashRegister.GetBillTaskSupported())
                {
                    continue;
                }
                // The bill task is built on the calling thread for each register, before the
                // background work starts.
                var task = this.GetBillChequeTask(cashRegister, order, currentUser, storno);
                // Runs on the default thread-pool scheduler with no cancellation, so a started
                // print cannot be called off from here.
                var billTask = Task.Factory.StartNew(
                    () => this.PrintBillOnCashRegister(cashRegister, task, order.Id, storno, changeProgressBarMessage),
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.Default);
                // In sync mode each register's task is awaited before the next starts, so
                // registers print one after another. A faulted task makes Wait throw an
                // AggregateException to the caller. In async mode the tasks overlap and failures
                // are only forwarded to the main-thread dispatcher.
                if (isSync)
                {
                    billTask.Wait();
                    billTask.RethrowExceptionToMainThread(this.mainThreadDispatcher);
                }
                else
                {
                    billTask.RethrowExceptionToMainThread(this.mainThreadDispatcher);
                }
            }
        }

        /// <summary>
        /// Per-register worker. An agent error is logged and shown under the register's name, and
        /// no number is stored. Without a cafe session there is nowhere to key the number, so it
        /// only warns. A storno removes the earlier number; a normal print stores the returned
        /// number when there is one.
        /// </summary>
        private void PrintBillOnCashRegister(ICashRegister cashRegister, BillTask task, Guid orderId, bool storno, Action<string> changeProgressBarMessage)
        {
            var agentPostResult = ChequePrinterDriverHelper.DoBillCheque(cashRegister, task, changeProgressBarMessage);
            if (agentPostResult is AgentErrorResult agentError)
            {
                Log.WarnFormat("Failed to print BillCheque with message:{0}, details{1}", agentPostResult.Message, agentError.Details);
                this.messageService.AddErrorMessage(string.Format(CashServerLocalResources.BillTaskErrorFormat, agentError.Message, agentError.Details),
                    cashRegister.Name);
                return;
            }

            var session = this.cafeSessionService[cashRegister];
            if (session == null)
            {
                Log.WarnFormat("No cafe session for CR '{0}'. Can't save bill number for order '{1}'.", cashRegister, orderId);
                return;
            }

            if (storno)
            {
                int? prevBill = TryGetCashRegisterResultData(session.Id, new[] { orderId });
                if (prevBill.HasValue)
                {
                    // The delete is narrower than the lookup: only records with exactly one
                    // transaction equal to this order and the same number go. A shared
                    // multi-transaction record stays.
                    this.entitiesManager.FrontEntities.Delete(
                        this.entitiesManager.FrontEntities
                            .GetAll<CashRegisterResultSavedData>(
                                i => i.SessionId == session.Id
                                && i.TransactionsId.Length == 1 && i.TransactionsId[0] == orderId
                                && i.Number == prevBill
                            ));
                    Log.InfoFormat("Bill number for order '{0}' deleted on bill cancel.", orderId);
                }

                return;
            }

            // Results that are not a CashRegisterResult, or carry no bill number, leave storage
            // unchanged.
            if (!(agentPostResult is CashRegisterResult crResult) || !crResult.HaveBillNumber)
            {
                return;
            }

            this.SaveCashRegisterResultData(session.Id, new[] { orderId }, crResult.BillNumber);
        }

        /// <summary>
        /// Adds a record through the entity's own Save without checking for existing ones, so
        /// several numbers can build up for one transaction; TryGetCashRegisterResultData handles
        /// that case.
        /// </summary>
        public void SaveCashRegisterResultData(Guid sessionId, Guid[] transactionsId, int number)
        {
            new CashRegisterResultSavedData(sessionId, transactionsId, number).Save();
        }

        /// <summary>
        /// A record matches when it belongs to the session and shares at least one transaction id
        /// with the query. Distinct numbers are collected in order of first appearance.
        /// </summary>
        public int? TryGetCashRegisterResultData(Guid sessionId, Guid[] transactionsId)
        {
            var resultNumbers = this.entitiesManager.FrontEntities.GetAll<CashRegisterResultSavedData>()
                .Where(i => i.SessionId == sessionId)
                .Where(i => i.TransactionsId.Intersect(transactionsId).Any())
                .Select(i => i.Number)
                .Distinct()
                .ToArray();
            if (resultNumbers.Length == 0)
            {
                return null;
            }

            // Example: records {A}→5, {A,B}→5 and {B}→7. Querying [A] gives [5] and returns 5.
            // Querying [A,B] gives [5,7], logs a warning and returns the last, 7, which depends on
            // the order GetAll yields records.
            if (resultNumbers.Length == 1)
            {
                return resultNumbers[0];
            }

            Log.WarnFormat(
                "There is multiple sales numbers [{0}] for transations [{1}]",
                string.Join(", ", resultNumbers),
                string.Join(", ", transactionsId));
            return resultNumbers.Last();
        }

        /// <summary>
        /// Returns null for a virtual register, a non-CashRegisterResult reply, an unsuccessful
        /// reply, a missing RTC value, or text that does not match exactly. Parsing uses the
        /// invariant culture and DateTimeStyles.None, so the result has Kind Unspecified and is not
        /// converted.
        /// </summary>
        public DateTime? GetCashRegisterTime(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (cashRegister.IsVirtual())
            {
                return null;
            }

            var result = ChequePrinterDriverHelper.GetCashRegisterInfo(cashRegister) as CashRegisterResult;
            if (result == null)
            {
                return null;
            }

            if (!result.Success || !result.HaveRtcDateTime)
            {
                return null;
            }

            DateTime dateTime;
            if (!DateTime.TryParseExact(result.RtcDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return null;
            }

            return dateTime;
        }

        /// <summary>
        /// Registers a status bar item only on the first call for a given field; rank and widthRate
        /// matter only then. Later calls just change the text and problem flag. The ref parameter
        /// writes the new item back into the caller's field.
        /// </summary>
        private void SetBarStatus(ref IStatusBarItem statusBarItem, string text, bool hasProblem = false, byte rank = 255, double widthRate = 1.0)
        {
            if (statusBarItem == null)
            {
                statusBarItem = this.statusBarService.RegisterStatusBar(rank, widthRate);
            }

            statusBarItem.ChangeStatus(text, hasProblem);
        }

        /// <summary>
        /// Clears the field after disposing so the next SetBarStatus registers a fresh item instead
        /// of reusing a disposed one.
        /// </summary>
        private void DisposeBar(ref IStatusBarItem statusBarItem)
        {
            if (statusBarItem != null)
            {
                statusBarItem.Dispose();
                statusBarItem = null;
            }
        }

        /// <summary>
        /// One pass of the status loop. The default register is read again on every pass. If it is
        /// missing, virtual or cannot show status, the loop returns without rescheduling and stays
        /// stopped until started again.
        /// </summary>
        private void SchedulePoll()
        {
            Log.Info("CashRegisterService receiving cash register status data");
            if (this.pollCancelTokenSource.IsCancellationRequested)
            {
                return;
            }

            var cashRegister = this.localDevicesService.DefaultCashRegister;
            if (cashRegister == null || cashRegister.IsVirtual() || !cashRegister.GetShowRegisterStatusSupported())
            {
                return;
            }

            // Processing finishes before the delay starts, so the interval is measured from the
            // end of one pass to the start of the next.
            this.ProcessRegisterStatus(cashRegister);
            // The continuation shares the cancellation token; once cancelled, the pending
            // continuation is cancelled too and no further pass runs.
            Task.Delay(this.statusTaskDelay, this.pollCancelTokenSource.Token)
                .ContinueWith(
                    _ => this.SchedulePoll(),
                    this.pollCancelTokenSource.Token);
        }

        /// <summary>
        /// Starts both loops on the thread pool, each tied to its own cancellation source.
        /// </summary>
        public void StartPoll()
        {
            Log.Info("CashRegisterService StartPoll");
            Task.Run(this.SchedulePoll, this.pollCancelTokenSource.Token);
            Task.Run(this.ScheduleOfdWaringPoll, this.ofdWarningTaskTokenSource.Token);
        }

        /// <summary>
        /// Cancels both sources. Pending delays end, their continuations do not run, and a pass
        /// already running finishes but does not reschedule.
        /// </summary>
        public void StopPoll()
        {
            Log.Info("CashRegisterService StopPoll");
            this.pollCancelTokenSource.Cancel();
            this.ofdWarningTaskTokenSource.Cancel();
        }

        /// <summary>
        /// Same self-rescheduling pattern as SchedulePoll, but with its own delay and token, and it
        /// stops when the default register does not support OFD.
        /// </summary>
        private void ScheduleOfdWaringPoll()
        {
            Log.Info("CashRegisterService receiving cash register ofd data");
            if (this.ofdWarningTaskTokenSource.IsCancellationRequested)
            {
                return;
            }

            var cashRegister = this.localDevicesService.DefaultCashRegister;
            if (cashRegister == null || cashRegister.IsVirtual() || !cashRegister.IsOfdSupported)
            {
                return;
            }

            this.ProcessOfdWarning(cashRegister);
            Task.Delay(this.ofdWarningTaskDelay, this.ofdWarningTaskTokenSource.Token)
                .ContinueWith(
                    _ => this.ScheduleOfdWaringPoll(),
                    this.ofdWarningTaskTokenSource.Token);
        }

        /// <summary>
        /// The licence flag is inverted: storno is supported unless the regional feature that
        /// disallows it is allowed.
        /// </summary>
        public bool IsStornoSupported => !this.licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.CASH_REGISTER_STORNING_IS_DISALLOWED);

        public AgentPostResult GetCashRegisterData(ICashRegister device, IUser cashier)
        {
            return ChequePrinterDriverHelper.GetCashRegisterData(device, cashier);
        }

        public AgentPostResult GetCashRegisterStatus(ICashRegister device, IUser cashier, IReadOnlyCollection<CashRegisterStatusField> statusFields)
        {
            return ChequePrinterDriverHelper.GetCashRegisterStatus(device, cashier, statusFields);
        }

        /// <summary>
        /// Converts the task to its DTO and records it as a long-running OpenSession operation with
        /// no session id. It then runs the before, execute and after steps through the serial
        /// operation helper. The before step returns the task unchanged, and the execute step uses
        /// the device argument, not the callback's register.
        /// </summary>
        public AgentPostResult OpenSession(ICashRegister device, OpenSessionTask task, IUser cashier)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var dtoTask = task.ConvertToDTO<Data.FrontAgentMessages.OpenSessionTask>();
            var builder = this.longRunningOperationsHelper.CreateBuilder(
                OperationType.OpenSession,
                sessionId: null,
                cashRegisterId: device.Id,
                agentId: device.AgentId,
                task: dtoTask);
            return this.ExecuteSerialOperationWithExternalProcessors(device, cashier, builder, dtoTask,
                (cr, c) =>
                {
                    ChequePrinterDriverHelper.BeforeOpenSession(cr, cashier, null);
                    return c;
                },
                (_, openSessionTask) =>
                {
                    return ChequePrinterDriverHelper.DoOpenSession(device, openSessionTask, cashier, null);
                },
                (cr, _, res) =>
                {
                    ChequePrinterDriverHelper.AfterOpenSession(cr, res, null);
                });
        }

        /// <summary>
        /// Subscribes to CafeSetup changes so a new reset period is applied, then applies the
        /// current one once straight away.
        /// </summary>
        public void InitVatInvoiceCounterReset()
        {
            this.entitiesManager.ServerEntities.AddListener<CafeSetup>(_ =>
            {
                this.UpdateVatInvoiceCounterReset();
            });

            this.RecurringResetVatInvoiceCounter();
        }

        /// <summary>
        /// Reacts only when the configured period differs from the last one applied, so unrelated
        /// CafeSetup edits leave the running schedule alone.
        /// </summary>
        private void UpdateVatInvoiceCounterReset()
        {
            if (this.vatInvoiceCounterResetPeriod == this.configService.CafeSetup.Instance.VatInvoiceNumberCounterResetPeriodType)
            {
                return;
            }

            this.RecurringResetVatInvoiceCounter();
        }

        /// <summary>
        /// A null period logs a warning and leaves all state unchanged. NEVER cancels the loop and
        /// stores DateTime.MinValue as the next reset date. If no loop is running (no source, a
        /// cancelled source or a completed task), a new one starts. Otherwise the running loop is
        /// told that the period changed.
        /// </summary>
        private void RecurringResetVatInvoiceCounter()
        {
            if (this.configService.CafeSetup.Instance.VatInvoiceNumberCounterResetPeriodType == null)
            {
                Log.Warn($"Incorrect reset period type. DateTime: {DateTime.Now}");
                return;
            }

            // Recorded before the lock and for every non-null period, NEVER included, so
            // UpdateVatInvoiceCounterReset compares against the value last applied.
            this.vatInvoiceCounterResetPeriod = this.configService.CafeSetup.Instance.VatInvoiceNumberCounterResetPeriodType;
            lock (this.vatInvoiceCounterResetGate)
            {
                if (this.vatInvoiceCounterResetPeriod == VatInvoiceNumberCounterResetPeriodType.NEVER)
                {
                    this.vatInvoiceCounterResetTokenSource?.Cancel();
                    this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate = DateTime.MinValue;
                    this.cashServer.SaveServerInfo();
                }
                else if (this.vatInvoiceCounterResetTokenSource == null
                    || this.vatInvoiceCounterResetTokenSource.IsCancellationRequested
                    || (this.vatInvoiceCounterResetTask?.IsCompleted ?? false))
                {
                    this.vatInvoiceCounterResetTokenSource = new CancellationTokenSource();
                    var now = DateTime.Now;
                    var serverInfo = this.cashServer.ServerInfo;
                    // Catches up on a reset missed while no loop ran. MinValue is skipped because
                    // NEVER stores it, so switching from NEVER to another period does not reset
                    // the counters at once.
                    if (serverInfo.VatInvoiceCounteNextResetDate < now && serverInfo.VatInvoiceCounteNextResetDate != DateTime.MinValue)
                    {
                        this.ResetVatInvoiceCounters(now);
                    }
                    // The next reset date is computed from now for the new period, and then the
                    // loop task starts with the fresh token.
                    this.UpdateVatInvoiceCounterNextResetDate(this.vatInvoiceCounterResetPeriod, now);
                    this.vatInvoiceCounterResetTask =
                        this.RecurringResetVatInvoiceCountersInternalAsync(this.vatInvoiceCounterResetTokenSource.Token);
                }
                else
                {
                    // The loop keeps running. The stored date is recalculated, and the
                    // period-updated signal is set so the waiting loop can react; TrySetResult
                    // does not throw if the signal is already set.
                    this.UpdateVatInvoiceCounterNextResetDate(this.vatInvoiceCounterResetPeriod, DateTime.Now);
                    this.vatInvoiceCounterResetPeriodUpdated.TrySetResult(true);
                }
            }
        }
    }
}
