using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using log4net;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Keeps the server entities up to the server's: once listening starts (on each move to
    /// Connected), one thread waits on the server for entities after the revision held, takes them
    /// and applies them to the entities manager, which calls <see cref="OnUpdateFinished"/> when
    /// they are in. A failed round is reported through <see cref="ConnectionStatusChanged"/> and
    /// tried again after a pause; the next good round reports the connection back.
    /// </summary>
    internal sealed class RmsUpdateService : IRmsUpdateService
    {
        /// <summary>How long the server holds a wait open when nothing has changed.</summary>
        private const int WaitTimeoutMillis = 60000;

        /// <summary>The pause after a failed round, as RmsConnectionService's between connects.</summary>
        private static readonly TimeSpan RetryDelay = TimeSpan.FromMinutes(1);

        private readonly ILog log = LogFactory.Instance.GetLogger<RmsUpdateService>();
        private readonly IServiceClientFactory serviceClientFactory;
        private readonly IEntitiesManager entitiesManager;
        private readonly ISerializableConfigService configService;
        private readonly CancellationTokenSource stopTokenSource = new CancellationTokenSource();
        private readonly object sync = new object();
        private Thread listenThread;
        private bool hasError;

        public RmsUpdateService(IServiceClientFactory serviceClientFactory, IEntitiesManager entitiesManager, ISerializableConfigService configService)
        {
            this.serviceClientFactory = serviceClientFactory;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
        }

        public event EntitiesUpdateFinished UpdateFinished;

        public event AsyncErrorHandler ConnectionStatusChanged;

        /// <summary>Starts the listening thread unless it already runs (it outlives connection losses).</summary>
        public void BeginListen()
        {
            lock (sync)
            {
                if (stopTokenSource.IsCancellationRequested || (listenThread != null && listenThread.IsAlive))
                    return;
                listenThread = new Thread(() => Listen(stopTokenSource.Token)) { Name = GetType().Name, IsBackground = true };
                listenThread.Start();
            }
        }

        public void OnUpdateFinished()
        {
            UpdateFinished?.Invoke();
        }

        /// <summary>
        /// Stops the listening thread: it wakes at once from its pause, and a wait held open on the
        /// server ends with its timeout, its answer no longer applied (the thread is a background one).
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                stopTokenSource.Cancel();
            }
        }

        private void Listen(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TimeSpan pause;
                try
                {
                    pause = UpdateOnce(token) ? TimeSpan.Zero : configService.CashServerConfig.PauseOnRevisionMismatch;
                    SetError(false, null);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception e)
                {
                    log.Error("Can't get entities update from server.", e);
                    SetError(true, e);
                    pause = RetryDelay;
                }
                if (pause > TimeSpan.Zero)
                    token.WaitHandle.WaitOne(pause);
            }
        }

        /// <summary>
        /// One round: waits for entities after the held revision (none are held yet: no wait), takes
        /// them and applies them.
        /// </summary>
        /// <returns>False when the held revision moved on meanwhile, so the update was not applied.</returns>
        private bool UpdateOnce(CancellationToken token)
        {
            var revision = entitiesManager.ServerEntities.EntitiesUpdateRevision;
            if (revision >= 0)
                serviceClientFactory.UpdateService.WaitEntitiesUpdate(revision, WaitTimeoutMillis, null).CallSync();
            token.ThrowIfCancellationRequested();

            var update = serviceClientFactory.UpdateService.GetEntitiesUpdate(revision, WaitTimeoutMillis, null).CallSync();
            token.ThrowIfCancellationRequested();
            if (update.Revision <= revision && update.Items.Count == 0)
                return true;

            var (changedEntities, deletedEntityIds) = ReadItems(update.Items);
            var serverEntities = (EntitiesManager.ServerEntitiesManager)entitiesManager.ServerEntities;
            var serverId = GetServerInstanceId();
            if (update.FullUpdate)
                serverEntities.TryReplaceEntities(this, changedEntities, revision, update.Revision, serverId);
            else
                serverEntities.TryUpdateEntities(this, changedEntities, deletedEntityIds, revision, update.Revision, serverId);
            return serverEntities.EntitiesUpdateRevision == update.Revision;
        }

        /// <summary>
        /// The entities of the items, read through one context, so that items naming each other share
        /// one instance; an item with no XML is an entity removed on the server.
        /// </summary>
        internal static (IList<PersistedEntity> Changed, IReadOnlyCollection<Guid> Deleted) ReadItems(IEnumerable<EntitiesUpdateItem> items)
        {
            var context = new DeserializationContext();
            var changed = new List<PersistedEntity>();
            var deleted = new List<Guid>();
            foreach (var item in items)
            {
                if (item.Xml == null)
                {
                    deleted.Add(item.Id);
                    continue;
                }
                using (var text = new StringReader(item.Xml))
                using (var reader = XmlReader.Create(text, new XmlReaderSettings { CheckCharacters = false }))
                {
                    changed.Add((PersistedEntity)Serializer.Deserialize(typeof(PersistedEntity), reader, context, false));
                }
            }
            return (changed, deleted);
        }

        /// <summary>
        /// The server's database id (of its fingerprints), which the revisions belong to; the one
        /// stored with the entities when the server gives none.
        /// </summary>
        private Guid GetServerInstanceId()
        {
            var serverId = serviceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync()?.DbId
                           ?? ((EntitiesManager)entitiesManager).Storage.GetEntitiesVersion()?.ServerInstanceId;
            if (serverId == null)
                throw new InvalidOperationException("The server gave no database id for its entities.");
            return serverId.Value;
        }

        /// <summary>Reports the connection only when it changes: lost on a failed round, back on a good one.</summary>
        private void SetError(bool error, Exception exception)
        {
            if (hasError == error)
                return;
            hasError = error;
            ConnectionStatusChanged?.Invoke(error, exception);
        }
    }
}
