/*
 * Tracks the work shift ("cafe session") of each cash register and the wider operational day. A
 * cache keyed by register is filled lazily from the front entity store and reset when a session's
 * data is removed. Opening a session first clears any leftover session and its related entities.
 * It then creates the new session, resets a yearly VAT invoice counter when it is due, and replays
 * deletion events for orders deleted with delayed deletion. Closing backs up both databases before
 * the session closes itself. Per-register handles stop a shift from being opened or closed while
 * the session is in use. Server-wide counters for sessions, cheques and VAT invoices are kept here
 * too.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using Brarovo.CashServer.Config;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data.DTO.Configs;
using Brarovo.Data.DTO.PrintTemplates;
using IxteMex.Common;
using IxteMex.Common.Extensions;
using IxteMex.Model;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services
{
    internal sealed class CafeSessionService : ServiceBase, ICafeSessionService, IInitable, IDisposable
    {
        private IEntitiesManager entitiesManager;
        private ILocalTransactionManager localTransactionManager;
        private Brarovo.CashServer.Data.Entities.Events.IEventsManager eventsManager;
        private ILocalDevicesService localDevicesService;
        private Brarovo.CashServer.Services.MainCash.IMainCashService mainCashDevicesService;
        /// <summary>
        /// Holds the licensing service passed to the constructor; every module-presence check in
        /// this class goes through it.
        /// </summary>
        private Brarovo.CashServer.Services.Licensing.ILicensingService dbd;
        private IConfigService configService;
        private ILockService lockService;
        private Brarovo.CashServer.Services.Core.ICashServer cashServer;
        private Brarovo.CashServer.Services.ProductStocks.IProductStocksService productStocksService;
        private IOrderService orderService;
        private IMainThreadDispatcher mainThreadDispatcher;
        private IFrontEventsService frontEventsService;
        private IStopListService stopListService;
        private ILongRunningOperationsHelper longRunningOperationsHelper;
        /// <summary>
        /// Holds one entry per local cash register. A null value means the register is known to
        /// have no session, so later lookups skip the store. Registers outside localDevicesService.CashRegisters
        /// are never cached here.
        /// </summary>
        private readonly Dictionary<ICashRegister, ICafeSession> activeCafeSessionDictionary;
        /// <summary>
        /// Guards the OrdersInProcessing set of the default register's session; it is separate from
        /// lockSlim.
        /// </summary>
        private readonly object syncSession;
        /// <summary>
        /// Guards activeCafeSessionDictionary. Recursion is allowed; the indexer takes the write
        /// lock while it still holds its upgradeable read lock.
        /// </summary>
        private readonly System.Threading.ReaderWriterLockSlim lockSlim;
        /// <summary>
        /// One entry per register that has a pending operation. A null value marks an exclusive
        /// open/close lock from TryManageCafeSession. A non-null value is the shared reference
        /// count from TryUseCafeSession. The two kinds block each other.
        /// </summary>
        private readonly Dictionary<ICashRegister, System.Reactive.Disposables.RefCountDisposable> cashRegisterOperations;
        /// <summary>
        /// Guards cashRegisterOperations, both when entries are added and when the returned
        /// disposables remove them.
        /// </summary>
        private readonly object syncCashRegisterOperations;
        /// <summary>
        /// Minute-ticker subscription for full report updates; it stays null when that option is
        /// off, so Dispose uses a null-conditional call.
        /// </summary>
        private IDisposable subscription;

        public CafeSessionService(
            IEntitiesManager entitiesManager, 
            ILocalTransactionManager localTransactionManager, 
            Brarovo.CashServer.Data.Entities.Events.IEventsManager eventsManager, 
            ILocalDevicesService localDevicesService, 
            Brarovo.CashServer.Services.MainCash.IMainCashService mainCashDevicesService, 
            Brarovo.CashServer.Services.Licensing.ILicensingService licensingService, 
            IConfigService configService, 
            ILockService lockService, 
            Brarovo.CashServer.Services.Core.ICashServer cashServer, 
            Brarovo.CashServer.Services.ProductStocks.IProductStocksService productStocksService, 
            IOrderService orderService, 
            IMainThreadDispatcher mainThreadDispatcher,
            IFrontEventsService frontEventsService,
            IStopListService stopListService,
            ILongRunningOperationsHelper longRunningOperationsHelper,
            IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            this.entitiesManager = entitiesManager;
            this.localTransactionManager = localTransactionManager;
            this.eventsManager = eventsManager;
            this.localDevicesService = localDevicesService;
            this.mainCashDevicesService = mainCashDevicesService;
            dbd = licensingService;
            this.configService = configService;
            this.lockService = lockService;
            this.cashServer = cashServer;
            this.productStocksService = productStocksService;
            this.orderService = orderService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.frontEventsService = frontEventsService;
            this.stopListService = stopListService;
            this.longRunningOperationsHelper = longRunningOperationsHelper;
            activeCafeSessionDictionary = new Dictionary<ICashRegister, ICafeSession>();
            syncSession = new object();
            lockSlim = new System.Threading.ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            cashRegisterOperations = new Dictionary<ICashRegister, System.Reactive.Disposables.RefCountDisposable>();
            syncCashRegisterOperations = new object();
        }

        private ICashRegister DefaultCashRegister
        {
            get
            {
                return localDevicesService.DefaultCashRegister;
            }
        }

        private ICafeSession DefaultCafeSession
        {
            get
            {
                // May be null when no default register is configured, because the indexer returns
                // null for a null register.
                return this[DefaultCashRegister];
            }
        }

        /// <summary>
        /// When the module is present, TryUseCafeSession hands out use handles even if the register
        /// has no open session.
        /// </summary>
        private bool IndependentCashRegisterSessions
        {
            get
            {
                return dbd.IsModulePresent(21052601);
            }
        }

        public void Init()
        {
            // The ticker is subscribed only when the config asks for it. UpdateFullReports then
            // runs about once a minute for as long as the service lives.
            if (configService.CashServerConfig.UpdateSessionFullReportAfterEachSessionOperation)
            {
                subscription =
                IxteMex.Common.Core.Ticker.Instance.CreateMinuteElapsedObservable()
                    .Subscribe(_ => UpdateFullReports());
            }

            // Every create or remove of a CafeSession in the front store now passes through
            // CafeSessionChanged; Dispose removes the listener again.
            entitiesManager.FrontEntities.AddListener<CafeSession>(CafeSessionChanged);
        }

        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        private void CafeSessionChanged(EntityChangedEventArgs<CafeSession> sessionEventArgs)
        {
            // A removed session is the point where old soft-deleted entities are purged from the
            // store, before any stop-list handling.
            if (sessionEventArgs.EventType == EntityEventType.Removed)
            {
                entitiesManager.FrontEntities.DeleteOldDeletedEntities();
            }

            ClearStopListIfNeed(sessionEventArgs);
        }

        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        private void ClearStopListIfNeed(EntityChangedEventArgs<CafeSession> cafeSessionArgs)
        {
            switch (cafeSessionArgs.EventType)
            {
                case EntityEventType.Removed:
                    // IsAllCafeSessionsClosed checks only local registers and is true when there
                    // are none. So with no local registers, removing any session can clear the
                    // stop list.
                    if (IsAllCafeSessionsClosed && configService.CashServerConfig.ClearStopListOnClosingCashRegisterShifts)
                    {
                        Log.Info("ClearStopList when AllCafeSessionsClosed is started");
                        stopListService.ClearStopList(false);
                        // The event is attributed to the predefined automatic-operations user, not
                        // to the cashier who closed the shift.
                        frontEventsService.FireStopListClearedOnCashRegisterShiftClose(entitiesManager.ServerEntities.Get<IUser>(Brarovo.Data.PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id));
                        Log.Info("ClearStopList when AllCafeSessionsClosed is finished");
                    }
                    break;
                case EntityEventType.Created:
                    // The stop list is cleared only for the first shift of the day. Exactly one
                    // session must be cached, and it must be the one just created. If two
                    // registers are already open, a third opening does nothing here.
                    if (ActiveCafeSessions.Count == 1 && ActiveCafeSessions.First().Id == cafeSessionArgs.Entity.Id && configService.CashServerConfig.ClearStopListOnOpeningCashRegisterShifts)
                    {
                        Log.Info("ClearStopList on opening CafeSession is started");
                        stopListService.ClearStopList(false);
                        frontEventsService.FireStopListClearedOnCashRegisterShiftOpen(entitiesManager.ServerEntities.Get<IUser>(Brarovo.Data.PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id));
                        Log.Info("ClearStopList on opening CafeSession is finished");
                    }
                    break;
            }
        }

        /// <summary>
        /// Undoes Init, so it is meant to run after Init; the subscription may be null when the
        /// ticker option was off.
        /// </summary>
        public void Dispose()
        {
            subscription?.Dispose();
            entitiesManager.FrontEntities.RemoveListener<CafeSession>(CafeSessionChanged);
        }

        public ICafeSession this[ICashRegister cashRegister]
        {
            get
            {
                // A null register is answered with null rather than an exception, so callers such
                // as DefaultCafeSession can pass an unconfigured register.
                if (cashRegister == null)
                {
                    return null;
                }

                using (lockSlim.GetUpgradeableReadLock())
                {
                    // A cached null counts as "known to have no session" and skips the store
                    // query. Only RemoveCafeSessionRelatedData and SetCafeSession change an entry
                    // afterwards.
                    if (!activeCafeSessionDictionary.ContainsKey(cashRegister))
                    {
                        var cafeSessions = entitiesManager.FrontEntities.GetAll<CafeSession>(session => session.CashRegister.Id == cashRegister.Id);
                        // The store must never hold more than one session for a register. Two rows
                        // are treated as a broken state and surface as an exception on every
                        // lookup.
                        if (cafeSessions.Count > 1)
                        {
                            throw new BrarovoException("Internal error: too many stored sessions (" + cafeSessions.Count + ")");
                        }

                        // Registers that are not local are read straight from the store on each
                        // call and are never cached.
                        if (localDevicesService.CashRegisters.Contains(cashRegister))
                        {
                            using (lockSlim.GetWriteLock())
                            {
                                activeCafeSessionDictionary[cashRegister] = cafeSessions.SingleOrDefault();
                            }
                        }
                        else
                        {
                            return cafeSessions.SingleOrDefault();
                        }
                    }

                    return activeCafeSessionDictionary[cashRegister];
                }
            }
        }

        /// <summary>
        /// Called from the callback that CafeSession.CreateAndOpenCafeSession receives in
        /// OpenCafeSession. A null register is silently ignored.
        /// </summary>
        private void SetCafeSession(ICashRegister cashRegister, ICafeSession value)
        {
            if (cashRegister == null)
            {
                return;
            }

            using (lockSlim.GetWriteLock())
            {
                ICafeSession session;
                // Overwriting is allowed only when there is no entry or a null entry.
                // OpenCafeSession therefore clears an existing session first; otherwise this
                // throws.
                if (activeCafeSessionDictionary.TryGetValue(cashRegister, out session) && session != null)
                {
                    throw new BrarovoException("Can not set open cafe session because previous is not deleted.");
                }

                activeCafeSessionDictionary[cashRegister] = value;
            }
        }


        public bool IsCafeSessionOpen(ICashRegister cashRegister)
        {
            var session = this[cashRegister];
            // A session that is cached but marked closed counts as not open, the same as having no
            // session.
            return session != null && !session.IsClosed;
        }

        public bool IsAllCafeSessionsOpen
        {
            get
            {
                // The register set depends on FiscalizeOnMainTerminalInstead: either the local
                // registers or those of the main cash service. An empty set always yields false,
                // so "all open" never holds vacuously.
                if (!ServiceBase.Services.LocalDevices.FiscalizeOnMainTerminalInstead)
                {
                    return localDevicesService.CashRegisters.Count > 0 && localDevicesService.CashRegisters.All(IsCafeSessionOpen);
                }
                return mainCashDevicesService.CashRegisters.Count > 0 && mainCashDevicesService.CashRegisters.All(IsCafeSessionOpen);
            }
        }

        public bool IsAllCafeSessionsClosed
        {
            get
            {
                // Unlike IsAllCafeSessionsOpen, this always uses local registers. An empty list
                // gives true, because All over nothing succeeds.
                return localDevicesService.CashRegisters.All(cashRegister => !IsCafeSessionOpen(cashRegister));
            }
        }

        public IList<ICafeSession> ActiveCafeSessions
        {
            get
            {
                using (lockSlim.GetReadLock())
                {
                    // Lists only sessions already loaded into the cache, not every session in the
                    // store. It returns a snapshot copy, so callers may enumerate it after the
                    // lock is released.
                    return activeCafeSessionDictionary.Values.Where(s => s != null).ToList();
                }
            }
        }

        public IEnumerable<ICafeSession> GetNotClosedSessions()
        {
            // Deferred filter over the snapshot; IsClosed is evaluated when the caller enumerates.
            return ActiveCafeSessions.Where(s => !s.IsClosed);
        }

        public void OpenCafeSession(ICashRegister cashRegister, IUser openedUser, IUser authUser, ILockedObjectsToken lockedObjectsToken)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (openedUser == null)
            {
                throw new ArgumentNullException(nameof(openedUser));
            }

            if (authUser == null)
            {
                throw new ArgumentNullException(nameof(authUser));
            }

            // Looking up the register also fills the cache, which SetCafeSession later checks.
            var existingSession = this[cashRegister];
            if (existingSession != null)
            {
                Log.WarnFormat("There is existing cafe session {0}", existingSession.Id);
                // The leftover session, its events, transactions and related entities are removed,
                // and its cache entry is reset to null. Without that reset, SetCafeSession would
                // throw.
                ClearExistingSession(existingSession);
            }

            CafeSession.CreateAndOpenCafeSession(
                cashRegister, 
                authUser, 
                openedUser, 
                lockedObjectsToken, 
                cafeSession => SetCafeSession(cashRegister, cafeSession));
            // The register number picks the VAT counter. The counter is dropped when its refresh
            // date is at least a year old, so the next number starts a new counter.
            FlushVatInvoiceNumberIfNeed(cashRegister.Number);

            // Must come after the new session is cached, because SendDeletedOrdersEvents looks it
            // up and does nothing when there is none.
            SendDeletedOrdersEvents(cashRegister);
        }

        private void SendDeletedOrdersEvents(ICashRegister cashRegister)
        {
            var session = this[cashRegister];
            if (session == null)
            {
                return;
            }
            // Selects orders deleted with delayed deletion on this register. Their deletion events
            // are written now, against the session just opened.
            var orders = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(o => o.Status == OrderStatus.DELETED && o.DelayedDeletionInfo != null && o.DelayedDeletionInfo.CashRegister == cashRegister);
            if (orders.Count == 0)
            {
                return;
            }

            // Takes a silent lock: if any order is held elsewhere, the method returns without
            // writing events and without an error.
            using (var holder = lockService.GetNewLockSilent(orders))
            {
                if (!holder.IsSuccessLock)
                {
                    return;
                }

                // Builders are edited and saved back under the same lock.
                // SaveEventsForDeletedOrder gets the cashier recorded in each order's delayed
                // deletion info.
                List<IBaseOrderBuilder> twins = orders.Select(b => b.CreateBuilder()).ToList();
                foreach (var twin in twins)
                {
                    orderService.SaveEventsForDeletedOrder(twin, twin.DelayedDeletionInfo.Cashier, session);
                }
                entitiesManager.FrontEntities.Save(twins.Select(b => b.ToBaseOrder()), holder.LockedObjects);
            }
        }

        private void ClearExistingSession(ICafeSession existingSession)
        {
            var relatedEntities = CollectCafeSessionRelatedEntities(existingSession);
            // Lock only when there is something lockable; otherwise the empty token from
            // LockedObjectsTokenExtensions is passed, so removal never waits on the lock service.
            var lockables = relatedEntities.GetLockables().ToArray();

            if (lockables.Length != 0)
            {
                using (var lockHolder = lockService.GetNewLock(lockables))
                {
                    if (!lockHolder.IsSuccessLock)
                    {
                        // Unlike SendDeletedOrdersEvents, a failed lock here is fatal.
                        // OpenCafeSession then aborts before creating a new session.
                        throw new BrarovoException("Can't lock related entities to delete them.");
                    }

                    RemoveCafeSessionRelatedData(existingSession, relatedEntities, lockHolder.LockedObjects);
                }
            }
            else
            {
                RemoveCafeSessionRelatedData(existingSession, relatedEntities, Extensions.LockedObjectsTokenExtensions.Empty);
            }
        }

        public bool CloseActiveCafeSession(ISessionCloseParameters parameters, ICashRegister cashRegister, XElement zReportMarkup, out string msg, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            try
            {
                var session = this[cashRegister];
                Log.Info("Copy db");
                // Both databases are backed up before the close, so the backup reflects the
                // session's state before any close work runs.
                eventsManager.BackupDb();
                localTransactionManager.BackupDb();

                Log.Debug("Close cafe session..");
                var result = session.Close(parameters, zReportMarkup, determinator, suggestRepeatOnError, changeProgressBarMessage);
                // Success is judged only by the result type: anything other than AgentErrorResult
                // counts as success. Its message is still passed out in msg.
                var isError = result is Brarovo.Data.AgentErrorResult;
                if (result is Brarovo.Data.AgentErrorResult)
                {
                    Log.ErrorFormat("Error on cash register: {0}", result.Message);
                }
                // Invalidate full report cache for this session.
                ServiceBase.Services.Reports.InvalidateFullReportCache(session.Id);
                msg = result.Message;
                return !isError;
            }
            catch (Exception e)
            {
                Log.Error(e);
                msg = e.Message;
                return false;
            }
        }

        public string GetCafeSessionInfo(IEnumerable<string> cashRegistersNamesWithOpenCafeSession)
        {
            var cashRegisterNames = cashRegistersNamesWithOpenCafeSession.ToList();
            // With no names, it returns the "already verified" text. Otherwise the names, one per
            // line, are put into the open-session message.
            return cashRegisterNames.Count == 0 ? AttendanceLocalResources.AttendancesAreAlreadyVerified :
                string.Format(AttendanceLocalResources.ExistOpenCafeSession, cashRegisterNames.Join(Environment.NewLine));
        }

        public CafeSessionRelatedEntities CollectCafeSessionRelatedEntities(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            // IDs of every other session in the store. A deleted order is kept for removal unless
            // it belongs to one of them, so deleted orders with a session ID that no longer exists
            // are swept up too.
            var otherCafeSessionIds = entitiesManager.FrontEntities
                .GetAll<ICafeSession>(o => o != cafeSession)
                .ToHashSet(o => o.Id);

            // When the module is active, closed orders come from all sessions, not just this one.
            // Delivery orders are kept only once their delivery is Closed or Cancelled; open
            // deliveries survive the session.
            var closedOrders = (dbd.IsBulgarianModuleActive(21071101) ?
                    cafeSession.GetClosedOrdersFromAllSessions() :
                    cafeSession.GetClosedOrders())
                .Where(o => !(o is IDeliveryOrder) ||
                            (((IDeliveryOrder) o).Delivery.Status.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled)))
                .ToArray();

            var stornedOrders = cafeSession.GetStornedOrders();
            // Storned orders are excluded here because they are already in their own list, so the
            // combined lists contain no duplicates.
            var deletedOrders = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(
                    o => o.Status == OrderStatus.DELETED && !otherCafeSessionIds.Contains(o.SessionId))
                .Except(stornedOrders).ToArray();

            // Empty GUIDs mean "no reserve" and are dropped.
            var closedReserveIds = (closedOrders.Concat(deletedOrders).Select(i => i.ReserveId))
             .Where(id => id != Guid.Empty).ToHashSetImplicit();

            var openReserveIds = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>()
                .Where(order => order.Status.IsOpenStatus()).Select(x=>x.ReserveId).Where(x => x != Guid.Empty).Distinct().ToHashSetImplicit(GuidComparer.Default);

            // A reserve still used by any open order is kept. For example, if reserve R is linked
            // to closed order A and to open order B, R is removed from the set and survives.
            closedReserveIds.RemoveWhere(openReserveIds.Contains);

            var closedReserves = entitiesManager.FrontEntities.TryGetByIds<IReserveEntity>(closedReserveIds).AsEnumerable();

            // if all sessions are closed reserves will be deleted even if it is posponed
            // all posponed reserve not connected by itemStatus to any cafe session
            var ordersToDelete = closedOrders.Concat(stornedOrders).Concat(deletedOrders).Select(x => x.Id).ToHashSetImplicit(GuidComparer.Default);
            // This runs only when the cache holds exactly one session, the one being collected.
            // New, non-banquet reserves whose own Id appears among the IDs of the orders to delete
            // are then added as well, unless they are already listed.
            if (ActiveCafeSessions.Count == 1)
            {
                var futureReserves =
                    entitiesManager.FrontEntities.GetAll<IReserveEntity>(
                        r =>
                            !r.IsBanquet && r.Status == ReserveStatus.New &&
                            closedReserves.All(x => x.Id != r.Id) && ordersToDelete.Any(o => o == r.Id));

                if (futureReserves.Any())
                {
                    closedReserves = closedReserves.Concat(futureReserves);
                }
            }
           
            // The four lists are used by RemoveCafeSessionRelatedData and give the lockables taken
            // in ClearExistingSession.
            return new CafeSessionRelatedEntities(closedOrders, stornedOrders, deletedOrders, closedReserves);
        }

        public void RemoveCafeSessionRelatedData(ICafeSession cafeSession, CafeSessionRelatedEntities relatedEntities, ILockedObjectsToken token)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }
            if (relatedEntities == null)
            {
                throw new ArgumentNullException(nameof(relatedEntities));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            Log.Debug("Delete server events.");
            // Server events and local transactions are removed by session ID before any entity is
            // deleted.
            eventsManager.DeleteServerEventsBySessionId(cafeSession.Id);
            Log.Debug("Delete server transactions.");
            localTransactionManager.DeleteTransactionsBySessionId(cafeSession.Id);

            Log.Debug("Delete cafe session related entities...");
            var ordersToDelete = relatedEntities.ClosedOrders.Concat(relatedEntities.StornedOrders).Concat(relatedEntities.DeletedOrders).ToList();
            // Operations and fiscal requests without an OrderId are deleted along with those tied
            // to a removed order, so unbound records never outlive a session.
            var operationsToDelete = entitiesManager.FrontEntities.GetAll<LongRunningOperation>(op => !op.OrderId.HasValue || ordersToDelete.Select(o => o.Id).Contains(op.OrderId.Value));
            var fiscalDocumentRequestsToDelete = entitiesManager.FrontEntities.GetAll<IFiscalDocumentRequestData>(d => !d.OrderId.HasValue || ordersToDelete.Select(o => o.Id).Contains(d.OrderId.Value));
            // Fiscal responses are matched through the OperationId of the requests removed above,
            // so they are gathered after those requests.
            var nonFiscalOperationResultsToDelete = entitiesManager.FrontEntities.GetAll<IFiscalDocumentResponseData>(d => fiscalDocumentRequestsToDelete.Select(o => o.OperationId).Contains(d.OperationId));

            // Everything is deleted in a single call under the caller's token. The session itself
            // is put in last through ContinueWith, after all entities that depend on it.
            entitiesManager.FrontEntities.Delete(
                ordersToDelete
                .Concat<IFrontEntity>(relatedEntities.ClosedReserves)
                .Concat(entitiesManager.FrontEntities.GetAll<CashRegisterResultSavedData>(i => i.SessionId == cafeSession.Id))
                .Concat(operationsToDelete)
                .Concat(fiscalDocumentRequestsToDelete)
                .Concat(nonFiscalOperationResultsToDelete)
                .Concat(entitiesManager.FrontEntities.GetAll<IFiscalDocumentCustomData>(d => operationsToDelete.Select(o => o.Id).Contains(d.OperationId)))
                .ContinueWith(cafeSession)
                .ToList(),
                token);

            // Only closed orders' items, child items included, are passed to the stock service;
            // storned and deleted orders are not.
            productStocksService.DeleteProducts(relatedEntities.ClosedOrders.SelectMany(order => order.Items.WithIncludedChildren()));

            using (var lWrite = lockSlim.GetWriteLock())
            {
                var cashRegister = cafeSession.CashRegister;
                // The out argument reuses the cafeSession variable, which is why the register was
                // read first. A cached non-null entry is reset to null. A register that is not
                // cached keeps no entry, so the next lookup goes to the store again.
                if (activeCafeSessionDictionary.TryGetValue(cashRegister, out cafeSession) && cafeSession != null)
                    activeCafeSessionDictionary[cashRegister] = null;
            }
        }

        public int GetNextSessionNumber()
        {
            var serverInfo = cashServer.ServerInfo;
            // Pre-increment, then persist: a stored 41 becomes 42, is saved and returned, so each
            // call consumes one number.
            var currentCafeSessionNumber = ++serverInfo.CurrentCafeSessionNumber;
            cashServer.SaveServerInfo();
            return currentCafeSessionNumber;
        }

        public int GetNextChequeNumber(IPaymentType paymentType)
        {
            var serverInfo = cashServer.ServerInfo;

            // Each payment type has its own counter, matched by Id. A missing counter is added
            // with the type's Id and Name, then incremented and saved like an existing one.
            var current = serverInfo.CurrentChequeNumbers.FirstOrDefault(t => t.PaymentTypeId == paymentType.Id);
            if (current == null)
            {
                current = new CurrentChequeNumber(paymentType.Id, paymentType.Name);
                serverInfo.CurrentChequeNumbers.Add(current);
            }
            ++current.ChequeNumber;
            cashServer.SaveServerInfo();
            return current.ChequeNumber;
        }

        public int GetNextVatInvoiceNumber(int cashRegisterNumber)
        {
            return GetVatInvoiceNumberInternal(cashRegisterNumber, true);
        }

        public int GetCurrentVatInvoiceNumber(int cashRegisterNumber)
        {
            return GetVatInvoiceNumberInternal(cashRegisterNumber, false);
        }

        private int GetVatInvoiceNumberInternal(int cashRegisterNumber, bool increment)
        {
            var serverInfo = cashServer.ServerInfo;

            var current = serverInfo.VatInvoiceCounters.FirstOrDefault(t => t.CashNumber == cashRegisterNumber);
            if (current == null)
            {
                // A new counter gets the first of January of the current year as its refresh date.
                // This is the date FlushVatInvoiceNumberIfNeed later compares against.
                current = new Brarovo.CashServer.Services.Config.VatInvoiceCounterInfo(cashRegisterNumber, new DateTime(DateTime.Now.Year, 1, 1));
                serverInfo.VatInvoiceCounters.Add(current);
                // A newly added counter is saved even when increment is false, so reading the
                // current number can write server info.
                cashServer.SaveServerInfo();
            }
            if (increment)
            {
                ++current.VatInvoiceNumber;
                cashServer.SaveServerInfo();
            }
            return current.VatInvoiceNumber;
        }

        private void FlushVatInvoiceNumberIfNeed(int cashRegisterNumber)
        {
            var serverInfo = cashServer.ServerInfo;

            var current = serverInfo.VatInvoiceCounters.FirstOrDefault(t => t.CashNumber == cashRegisterNumber);
            // Returns early when there is no counter or less than a full year has passed since its
            // refresh date. Otherwise the counter is removed, and GetVatInvoiceNumberInternal
            // recreates it with a fresh date.
            if (current == null || GetDifferenceInYears(current.RefreshDate, DateTime.Now) == 0)
            {
                return;
            }

            serverInfo.VatInvoiceCounters.Remove(current);
            cashServer.SaveServerInfo();
        }

        private int GetDifferenceInYears(DateTime start, DateTime end)
        {
            // Counts whole years, counting the anniversary day as reached. Start on January 1 of
            // year Y and end on December 31 of Y: -1 + 1 = 0. End on January 1 of Y+1: 0 + 1 = 1.
            // End on a March day of Y+1: also 1.
            int yearBasedDifference = end.Year - start.Year - 1;
            int monthBasedDifference = (end.Month > start.Month) || (end.Month == start.Month && end.Day >= start.Day) ? 1 : 0;
            return yearBasedDifference + monthBasedDifference;
        }

        public IDisposable TryManageCafeSession(ICashRegister cashRegister, bool closeCafeSession)
        {
            if (cashRegister == null)
            {    
                throw new ArgumentNullException(nameof(cashRegister));
            }

            lock (syncCashRegisterOperations)
            {
                // The session state check and the entry insertion happen under the same lock, so
                // two callers cannot both get the lock for one register.
                var session = this[cashRegister];

                if (closeCafeSession)
                {
                    // Closing needs an open session, and opening needs none (or a closed one). The
                    // wrong state returns null instead of throwing.
                    if (session == null || session.IsClosed)
                    {
                        return null;
                    }
                }

                if (!closeCafeSession && session != null && !session.IsClosed)
                {
                    return null;
                }

                // Any existing entry blocks this request, whether it is another open/close lock or
                // a use handle.
                if (cashRegisterOperations.ContainsKey(cashRegister))
                {
                    return null;
                }

                Log.InfoFormat("Locked cash register “{0}” for cafe session {1}...", cashRegister.FriendlyName, closeCafeSession ? "closing" : "opening");
                // A null value marks an exclusive lock. TryUseCafeSession sees the key and returns
                // null through operation?.GetDisposable().
                cashRegisterOperations.Add(cashRegister, null);

                // Disposing the returned handle removes the entry under the same lock, which
                // releases the register for later use or management.
                return System.Reactive.Disposables.Disposable.Create(() =>
                {
                    lock (syncCashRegisterOperations)
                    {
                        cashRegisterOperations.Remove(cashRegister);
                    }
                    Log.InfoFormat("Unlocked cash register “{0}” for cafe session {1}.", cashRegister.FriendlyName, closeCafeSession ? "closing" : "opening");
                });
            }
        }

        public IDisposable TryUseCafeSession(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            lock (syncCashRegisterOperations)
            {
                ICafeSession session = this[cashRegister];

                // Without the independent-sessions module, a register with no open session cannot
                // be used and gets null.
                if (((session == null) || session.IsClosed) && !IndependentCashRegisterSessions)
                {
                    return null;
                }

                if (cashRegisterOperations.ContainsKey(cashRegister))
                {
                    // With an existing RefCountDisposable, a new dependent handle is taken from
                    // it. Disposing the primary again through using has no further effect. A null
                    // entry comes from TryManageCafeSession, so the result is null.
                    using (var operation = cashRegisterOperations[cashRegister])
                    {
                        return operation?.GetDisposable();
                    }
                }

                // Disposing the primary at the end of using does not run the removal yet. Under
                // Rx's RefCountDisposable, the removal action runs only once every handle handed
                // out has been disposed too.
                using (var refCountDisposable = new System.Reactive.Disposables.RefCountDisposable(System.Reactive.Disposables.Disposable.Create(() => { lock (syncCashRegisterOperations) { cashRegisterOperations.Remove(cashRegister); } })))
                {
                    cashRegisterOperations.Add(cashRegister, refCountDisposable);
                    return refCountDisposable.GetDisposable();
                }
            }
        }

        public IDisposable StartOrderProcessing(Guid orderId)
        {
            lock (syncSession)
            {
                // With no default session, or an order ID already present, nothing is added and no
                // UI update is made. The caller still gets a handle whose disposal runs
                // OrderProcessingFinished.
                if (DefaultCafeSession == null || DefaultCafeSession.OrdersInProcessing.Contains(orderId))
                {
                    return System.Reactive.Disposables.Disposable.Create(() => OrderProcessingFinished(orderId));
                }

                DefaultCafeSession.OrdersInProcessing.Add(orderId);
            }

            // Called outside syncSession. The flag is computed on the main thread when the queued
            // action runs, so it shows the state at that moment.
            UpdateOrdersInProcessing();
            return System.Reactive.Disposables.Disposable.Create(() => OrderProcessingFinished(orderId));
        }

        private void OrderProcessingFinished(Guid orderId)
        {
            lock (syncSession)
            {
                // A missing session or an unknown ID is ignored, so disposing a handle twice
                // removes at most once.
                if (DefaultCafeSession == null || !DefaultCafeSession.OrdersInProcessing.Contains(orderId))
                {
                    return;
                }

                DefaultCafeSession.OrdersInProcessing.Remove(orderId);
            }

            UpdateOrdersInProcessing();
        }

        public bool HasAnyOrderOnProcessing()
        {
            lock (syncSession)
            {
                return DefaultCafeSession != null && DefaultCafeSession.OrdersInProcessing.Count > 0;
            }
        }

        private void UpdateOrdersInProcessing()
        {
            // The UI flag is the inverse of HasAnyOrderOnProcessing and is set on the main thread
            // through the dispatcher.
            mainThreadDispatcher.ExecuteAsync(() => ModelFactoryBase.Instance.AllOrders.NoOrdersInProcessing = !HasAnyOrderOnProcessing());
        }

        public bool IsOperationalDayExplicit()
        {
            // An operational day is used only when business date settings exist and attendances
            // are confirmed on session opening, closing or both.
            return configService.RestarauntDepartment.BusinessDateSettings != null && (configService.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionOpening ||
                configService.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionClosing);
        }

        public DateTime GetCurrentBusinessDate(DateTime now)
        {
            // The business day start is subtracted before the date is taken. If it is four hours,
            // 02:30 falls on the previous calendar date and 05:00 on the current one.
            return (now - configService.RestarauntDepartment.GetBusinessDateStart()).Date;
        }

        public bool IsOperationalDayOpen()
        {
            // When operational days are not configured, the day always counts as open.
            return !IsOperationalDayExplicit() || OperationalDayInstance.IsOpen;
        }

        public DateTime? GetOperationalDayStart()
        {
            return OperationalDayInstance.DateStart;
        }

        public IUser GetOperationalDayUser()
        {
            return OperationalDayInstance.User;
        }

        public void OpenOperationalDay(IUser user)
        {
            if (!IsOperationalDayExplicit())
            {
                throw new InvalidOperationException(CashServerLocalResources.UsageOfOperationalDayNotConfiguredError);
            }

            Log.Debug("Trying to lock OperationalDay.");

            // The operational day is a single entity read from the store; its lock keeps
            // concurrent open and close calls apart.
            var opened = OperationalDayInstance;
            using (var holder = opened.GetNewLock())
            {
                if (!holder.IsSuccessLock)
                {
                    Log.Debug("Lock denied.");
                    // A denied lock and an already-open day both return silently, so callers
                    // cannot tell from the call whether the day was opened.
                    return;
                }

                if (opened.IsOpen)
                {
                    return;
                }

                Log.Debug("Lock received. Starting operation.");
                opened.IsOpen = true;
                opened.DateStart = DateTime.Now;
                // Reopening clears the previous end time and replaces the user and the start time.
                opened.DateEnd = null;
                opened.User = user;
                opened.Save(holder.LockedObjects);
            }
        }

        public void CloseOperationalDay()
        {
            if (!IsOperationalDayExplicit())
            {
                throw new InvalidOperationException(CashServerLocalResources.UsageOfOperationalDayNotConfiguredError);
            }

            Log.Debug("Trying to lock OperationalDay.");

            var opened = OperationalDayInstance;
            using (var holder = opened.GetNewLock())
            {
                if (!holder.IsSuccessLock)
                {
                    Log.Debug("Lock denied.");
                    return;
                }

                // Closing an already closed day changes nothing. The start time and user are kept,
                // and only the end time is set.
                if (!opened.IsOpen)
                {
                    return;
                }

                Log.Debug("Lock received. Starting operation.");
                opened.IsOpen = false;
                opened.DateEnd = DateTime.Now;
                opened.Save(holder.LockedObjects);
            }
        }

        public DateTime GetAccountingDayBeginForDate(DateTime date)
        {
            // The Minutes value is split into hours and minutes: 270 gives 4 and 30, so the result
            // is 04:30 on the given date. The DateTime constructor throws if the hour reaches 24.
            int businessDateStarting = configService.RestarauntDepartment.BusinessDateSettings.DayStartTime.Minutes;
            int hours = businessDateStarting / 60;
            int minutes = businessDateStarting % 60;
            return new DateTime(date.Year, date.Month, date.Day, hours, minutes, 0);
        }

        public ISessionCloseParameters GetSessionCloseParameters(
            decimal cashTaking,
            decimal cashRest,
            decimal cashRestPrior,
            Brarovo.CashServer.Services.Data.IAuthData authData,
            IUser loggedUser,
            bool printCashRegisterTape)
        {
            return new SessionCloseParameters(
                cashTaking,
                cashRest,
                cashRestPrior,
                authData,
                loggedUser,
                printCashRegisterTape);
        }

        public bool SkipRecalculationOnSessionClose { get; set; }

        private IOperationalDay OperationalDayInstance
        {
            get
            {
                return entitiesManager.FrontEntities.GetSingleton<OperationalDay>();
            }
        }

        private void UpdateFullReports()
        {
            // Called from the minute ticker. Not-closed cached sessions are cast to CafeSession,
            // and only those with an outdated full report are updated, one after another.
            GetNotClosedSessions().Cast<CafeSession>().Where(session => session.IsFullReportOutdated).ToList().ForEach(session => session.UpdateFullReportInternal());
        }

        public IReadOnlyList<IBaseOrderEntity> ListOfOrdersInProcessingStatusBeforeSessionClose()
        {
            // Orders in CLOSING or STORNING. With none, the result is null, which means nothing
            // blocks the close.
            var ordersInProcessing = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(e => e.Status.In(OrderStatus.CLOSING, OrderStatus.STORNING));
            if (ordersInProcessing.IsEmpty())
            {
                return null;
            }

            // An order is "hanging" when it has a New full or per-item payment operation with an
            // empty CashRegisterId, meaning no register has taken the operation.
            var hangingOrders = ordersInProcessing
                .Where(order => longRunningOperationsHelper.TryGet(item => item.OrderId == order.Id && item.OperationType.In(OperationType.PerItemPayment, OperationType.FullPayment) &&
                                                    item.Status == OperationStatus.New && item.CashRegisterId == Guid.Empty) != null).ToList();

            if (hangingOrders.IsEmpty())
            {
                return null;
            }

            Log.Warn($"Can't close cafe session because of orders in processing status: {hangingOrders.ToLogString()}");
            // One hanging order is enough to return the whole list of in-processing orders, not
            // just the hanging ones.
            return ordersInProcessing;
        }

        public string ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(ICafeSession session = null)
        {
            // Checks closed orders that still have a payment not in Processed status. With a null
            // session every session's orders are checked; otherwise only that session's.
            string[] orderNumbers = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(e => e.Status == OrderStatus.CLOSED
                                                               && e.Payments.Any(p => p.Status != Brarovo.Data.PaymentItemStatus.Processed)
                                                               && (session == null || e.SessionId == session.Id))
                .Select(o => o.Number.ToString())
                .ToArray();

            if (orderNumbers.Length == 0)
            {
                return null;
            }

            // Returns the numbers comma-joined, such as "12, 15", and logs them. Null means no
            // such order.
            var orderList = orderNumbers.Join(", ");
            Log.Warn($"Can't close cafe session because of orders: {orderList}");
            return orderList;
        }

        public void CheckGroupCafeSessionsOutdated()
        {
            //Проверка активна только для Корп кафе
            if (!dbd.IsModulePresent(21137901))
            {
                return;
            }

            // Reads every not-closed session in the store, not only cached ones.
            var notClosedSessions = entitiesManager.FrontEntities.GetAll<ICafeSession>(session => session.IsClosed == false).ToList();

            if (notClosedSessions.Count == 0)
            {
                return;
            }

            // Only the first department's week schedule is used. A missing department or schedule
            // gives null, which GetPreviousPeriodEnd treats as midnight today.
            var departmentWeekSchedule = entitiesManager.ServerEntities.GetAll<IDepartment>().FirstOrDefault()?.WeekScheduleInfo?.Days;
            var previousPeriodEnd = GetPreviousPeriodEnd(departmentWeekSchedule);  

            // A session counts as outdated when it opened before the end of yesterday's last
            // working interval.
            var sessionsFromPreviousPeriod = notClosedSessions.Where(session => session.OpenDate < previousPeriodEnd).ToList();
            
            if (sessionsFromPreviousPeriod.Count == 0)
            {
                return;
            }

            var terminalIds = sessionsFromPreviousPeriod.Select(session => session.LastChangedTerminalId).Distinct().ToArray();
            var terminals = entitiesManager.ServerEntities.TryGetByIds<ITerminal>(terminalIds).ToList();

            foreach (var cafeSession in sessionsFromPreviousPeriod)
            {
                // The terminal that last changed the session is looked up. If it is not found, the
                // message is formatted with a null name.
                var terminal = terminals.FirstOrDefault(t => t.Id == cafeSession.LastChangedTerminalId as Guid?);
                var message = string.Format(CashServerLocalResources.CafeSessionOutdated, cafeSession.Number, cafeSession.OpenDate, terminal?.FriendlyName);
                
                Services.Messages.AddErrorMessage(message, "velvoBex");
            }

        }

        private DateTime GetPreviousPeriodEnd(Dictionary<Brarovo.Data.WeekDays, List<Brarovo.Data.LocalTimeInterval>> days)
        {
            var today = DateTime.Today;

            // Without a schedule, or without intervals for yesterday, the boundary is midnight
            // today, so any session opened before today counts as outdated.
            if (days == null || days.Count == 0)
            {
                return today;
            }

            var previousDate = today.AddDays(-1);

            var weekDay = Brarovo.Data.WeekDays.FromDayOfWeek(previousDate.DayOfWeek);
           
            if (!days.TryGetValue(weekDay, out var intervals) || intervals == null || intervals.Count == 0)
            {
                return today;
            }

            return intervals.Select(interval =>
            {
                var end = previousDate.Add(interval.End);

                // An interval whose end is before its start runs past midnight. Its end moves to
                // the next day. Yesterday 10:00–22:00 and 18:00–02:00 give yesterday 22:00 and
                // today 02:00, and Max picks today 02:00.
                if (interval.End < interval.Begin)
                {
                    end = end.AddDays(1);
                }

                return end;
                
            }).Max();
        }
    }
}
