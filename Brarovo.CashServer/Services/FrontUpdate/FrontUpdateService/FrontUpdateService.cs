using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync.LockService;

namespace Brarovo.CashServer.Services.FrontUpdate.FrontUpdateService
{
    /// <summary>
    /// What the main cash part and the terminal part both do: take the local changes of
    /// synchronized front entities and tell the lock service whether a released lock must wait
    /// for the next exchange.
    /// </summary>
    internal interface IFrontUpdateServiceInstance
    {
        void Init();

        /// <summary>Records the changed (updated or deleted) entities and runs the save.</summary>
        void AddChangedEntities(IReadOnlyCollection<ISynchronizedFrontEntity> entities, Action saveEntitiesToEntityManager);

        bool TryAttachLockHolder(IDeferredLockHolder lockHolder);
    }

    /// <summary>The main cash part: orders every change by sync revision and serves the terminals.</summary>
    internal interface IMainCashFrontUpdateService : IFrontUpdateServiceInstance
    {
        UpdatedEntitiesCollection SynchronizeEntities(UpdatedEntityWrapper[] entities, int syncRevision,
            FrontUpdateRequestProperties requestProperties);

        Guid ConnectToSynchronizationSession(EntityCheckInfo[] entityCheckInfos, Guid terminalDbId,
            Guid expectedMainCashDbId, Guid terminalId);
    }

    /// <summary>The terminal part: sends the queued changes to the main cash and takes its changes back.</summary>
    internal interface ITerminalFrontUpdateService : IFrontUpdateServiceInstance
    {
    }

    /// <summary>
    /// Synchronizes the front entities (<see cref="ISynchronizedFrontEntity"/>) of the terminals with
    /// the main cash. Init fixes the role once, as the lock service does: the main cash part or the
    /// terminal part does the work.
    /// </summary>
    internal sealed class FrontUpdateService : IFrontUpdateService, IRemoteFrontUpdateService, ILockDeferrableFrontUpdateService
    {
        private readonly IMainCashService mainCashService;
        private readonly IMainCashFrontUpdateService mainCashFrontUpdateService;
        private readonly ITerminalFrontUpdateService terminalFrontUpdateService;
        private volatile IFrontUpdateServiceInstance instance;

        public FrontUpdateService(IMainCashService mainCashService, IMainCashFrontUpdateService mainCashFrontUpdateService,
            ITerminalFrontUpdateService terminalFrontUpdateService)
        {
            this.mainCashService = mainCashService;
            this.mainCashFrontUpdateService = mainCashFrontUpdateService;
            this.terminalFrontUpdateService = terminalFrontUpdateService;
        }

        public void Init()
        {
            if (instance != null)
                throw new InvalidOperationException("Service has already been initialized.");
            var chosen = mainCashService.IsMainCash
                ? (IFrontUpdateServiceInstance)mainCashFrontUpdateService
                : terminalFrontUpdateService;
            chosen.Init();
            instance = chosen;
        }

        public void AddUpdatedEntities(IEnumerable<ISynchronizedFrontEntity> updatedEntities, Action saveEntitiesToEntityManager)
        {
            Instance.AddChangedEntities(updatedEntities.ToList(), saveEntitiesToEntityManager);
        }

        public void AddDeletedEntities(IEnumerable<ISynchronizedFrontEntity> deletedEntities, Action saveEntitiesToEntityManager)
        {
            Instance.AddChangedEntities(deletedEntities.ToList(), saveEntitiesToEntityManager);
        }

        /// <summary>Before Init no exchange runs, so nothing can be attached.</summary>
        public bool TryAttachLockHolder(IDeferredLockHolder lockHolder)
        {
            var current = instance;
            return current != null && current.TryAttachLockHolder(lockHolder);
        }

        public UpdatedEntitiesCollection SynchronizeEntities(UpdatedEntityWrapper[] entities, int syncRevision,
            FrontUpdateRequestProperties requestProperties)
        {
            return MainCashInstance.SynchronizeEntities(entities, syncRevision, requestProperties);
        }

        public Guid ConnectToSynchronizationSession(EntityCheckInfo[] entityCheckInfos, Guid terminalDbId,
            Guid expectedMainCashDbId, Guid terminalId)
        {
            return MainCashInstance.ConnectToSynchronizationSession(entityCheckInfos, terminalDbId, expectedMainCashDbId, terminalId);
        }

        /// <summary>Only the terminal part holds a running exchange to stop.</summary>
        public void Dispose()
        {
            (instance as IDisposable)?.Dispose();
        }

        private IFrontUpdateServiceInstance Instance =>
            instance ?? throw new InvalidOperationException($"{nameof(FrontUpdateService)} is not initialized.");

        private IMainCashFrontUpdateService MainCashInstance
        {
            get
            {
                var current = instance;
                if (current == null)
                    throw new FaultException<ServiceUnavailable>(new ServiceUnavailable(), new FaultReason("Service is not ready yet. Try again later..."));
                return current as IMainCashFrontUpdateService
                    ?? throw new FaultException<ServiceUnavailable>(new ServiceUnavailable(), new FaultReason("Destination works in terminal mode"));
            }
        }
    }
}
