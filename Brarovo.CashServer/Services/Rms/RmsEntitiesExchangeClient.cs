/*
 * Pulls RMS entities from a remote agent whose revision is ahead of the local one and applies them
 * locally. When connected, NotifyAgentHasUpdates queues the notice on a subject that re-emits it
 * after ten seconds and drops it if the local revision has caught up; otherwise it calls
 * MakeRequest at once. MakeRequest opens at most one UpdateRequest at a time, and SendRequest
 * fetches one page whose continuations route success to CompleteRequestOrReset and failure or
 * cancellation to CancelRequest. CompleteRequest buffers pages until no continuation position
 * remains, then deserializes and applies them in one batch. currentRequest and disposed are shared
 * state guarded by syncObj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.EntityManager;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Data.DataObjects;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Services.Rms {
    internal sealed class RmsEntitiesExchangeClient : ServiceBase, IRmsEntitiesExchangeService {
        /// <summary>
        /// How long a notice received while connected waits before it is re-checked against the
        /// local revision and possibly acted on.
        /// </summary>
        private static readonly TimeSpan DelayedRequestObsolescenceExpectInterval = TimeSpan.FromSeconds(10);

        private readonly IMainThreadDispatcher mainThreadDispatcher;

        private readonly INetworkingService networkingService;
        private readonly IConfigService configService;
        private readonly ISerializationService serializationService;
        private readonly IEntitiesManager entitiesManager;
        private readonly Brarovo.CashServer.Services.Core.IRmsConnectionService rmsConnectionService;
        private readonly IServiceCaller serviceCaller;
        private readonly IRmsUpdateService rmsUpdateService;

        /// <summary>
        /// Guards currentRequest and disposed; SendRequest is only called while this lock is held,
        /// from MakeRequest or CompleteRequest.
        /// </summary>
        private readonly object syncObj = new object();

        /// <summary>
        /// Owns the subject and its delayed subscription so Dispose tears both down together.
        /// </summary>
        private readonly CompositeDisposable resources = new CompositeDisposable();
        private readonly Subject<DelayedRequest> delayedRequests;
        /// <summary>
        /// The single exchange in progress, or null when idle; while it is set, MakeRequest refuses
        /// to start another one.
        /// </summary>
        private UpdateRequest currentRequest;
        private bool disposed;

        public RmsEntitiesExchangeClient(
            IMainThreadDispatcher mainThreadDispatcher,
            INetworkingService networkingService,
            IConfigService configService,
            ISerializationService serializationService,
            IEntitiesManager entitiesManager,
            Brarovo.CashServer.Services.Core.IRmsConnectionService rmsConnectionService,
            IRmsUpdateService rmsUpdateService,
            IServiceCaller serviceCaller,
            IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.networkingService = networkingService;
            this.configService = configService;
            this.serializationService = serializationService;
            this.entitiesManager = entitiesManager;
            this.rmsConnectionService = rmsConnectionService;
            this.serviceCaller = serviceCaller;
            this.rmsUpdateService = rmsUpdateService;
            this.mainThreadDispatcher = mainThreadDispatcher;

            // Each notice is re-emitted after the delay and passed on only if its revision still
            // exceeds the local one. For example, a notice for 120 while local is 100 is dropped
            // if local reaches 120 in the meantime. The filter runs without syncObj; MakeRequest
            // re-checks under the lock.
            resources.Add(delayedRequests = new Subject<DelayedRequest>());
            resources.Add(delayedRequests
                .Delay(DelayedRequestObsolescenceExpectInterval)
                .Where(request => request.RmsRevision > this.CurrentRevision)
                .Subscribe(request => this.MakeRequest(request.Agent, request.RmsRevision)));
        }

        /// <summary>
        /// Repeated calls return early under the lock. Disposing resources unsubscribes the delay
        /// pipeline so pending notices stop firing, and the flag makes in-flight callbacks return
        /// without touching state.
        /// </summary>
        public void Dispose() {
            lock (syncObj) {
                if (disposed)
                    return;

                resources.Dispose();
                disposed = true;
            }
        }

        #region IRmsEntitiesExchangeService implementation

        public void NotifyAgentHasUpdates(IAgent remoteAgent, int remoteRmsRevision) {
            if (remoteAgent == null)
                throw new ArgumentNullException("remoteAgent");
            if (remoteRmsRevision <= 0)
                throw new ArgumentOutOfRangeException("remoteRmsRevision", remoteRmsRevision, "Remote rms revision must be positive.");

            if (this.rmsConnectionService.ConnectionStatus == ConnectionStatus.Connected) {
                // In case of intensive transaction processing it is possible that there is no enough time for servers to exchange entities. 
                // So we need to postpone processing of remote revision to the moment when new transaction processing period occurs:
                delayedRequests.OnNext(new DelayedRequest(remoteAgent, remoteRmsRevision));
            }
            else {
                // When not connected, the request is attempted immediately; MakeRequest still
                // ignores it if an exchange is running or the local revision is not behind.
                this.MakeRequest(remoteAgent, remoteRmsRevision);
            }
        }

        #endregion

        /// <summary>
        /// Starts an exchange only when it is not disposed, idle, behind the remote revision, and
        /// the agent has an address. Every other case returns silently, and nothing retries a
        /// notice dropped here.
        /// </summary>
        private void MakeRequest(IAgent remoteAgent, int remoteRmsRevision) {
            lock (syncObj) {
                if (disposed)
                    return; // Disposed while got into critical section.
                if (currentRequest != null)
                    return; // Can't make simultaneous requests.

                var localRevision = CurrentRevision;
                // Example: local 100 and remote 100 return here; local 100 and remote 101
                // continue.
                if (localRevision >= remoteRmsRevision)
                    return; // No need to exchange: remote revision is older than local revision.

                var serverAddress = networkingService.GetAgentAddress(remoteAgent);
                if (serverAddress == null) 
                    return; // There is no address for selected delivery service, so we cannot make exchange request.

                // currentRequest is set before the call goes out, so concurrent notices stop at
                // the check above until this exchange ends.
                currentRequest = new UpdateRequest(remoteAgent.Id, serverAddress, localRevision);

                Log.DebugFormat("Requesting for rms entities from {0} ({1}). Local rms revision is {2}, remote revision is {3}", remoteAgent.Name, remoteAgent.Id, localRevision, remoteRmsRevision);
                this.SendRequest(ExchangeContinuationPosition.StartFrom(localRevision));
            }
        }

        /// <summary>
        /// Requests one page from currentRequest's address, passing the remote agent id and this
        /// cafe setup id, which RmsEntitiesExchangeServer compares with its own agent id and setup
        /// id.
        /// </summary>
        private void SendRequest(ExchangeContinuationPosition continuationPosition) {
            var rmsEntitiesTask = this.serviceCaller.CallRemoteService<IRmsEntitiesExchangeServer, RmsEntitiesCollection>(
                currentRequest.ServerAddress,
                service => service.GetRmsEntities(currentRequest.ServerId, configService.CafeSetup.Instance.Id, continuationPosition));

            // Success goes to CompleteRequestOrReset, and faults or cancellations go to
            // CancelRequest; only one of the two continuations runs for each page.
            rmsEntitiesTask
                .ContinueWith(CompleteRequestOrReset, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default)
                .RethrowExceptionToMainThread(mainThreadDispatcher);

            // A cancelled task has a null Exception, so CancelRequest then only clears the request
            // and logs nothing.
            rmsEntitiesTask
                .ContinueWith(x => CancelRequest(x.Exception), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion, TaskScheduler.Default)
                .RethrowExceptionToMainThread(mainThreadDispatcher); // The second "RethrowExceptionToMainThread" needed only for case of errors within "CancelRequest" method, it is fake usage to prevent potential silent exception (for the case if exception was raised after rethrowing handler task has been created).
        }

        /// <summary>
        /// Runs CompleteRequest and clears the request if it throws, so a later request can start.
        /// </summary>
        private void CompleteRequestOrReset(Task<RmsEntitiesCollection> task) {
            try {
                CompleteRequest(task);
            }
            catch {
                lock (syncObj) {
                    currentRequest = null;
                }
                // Rethrowing faults the continuation task, so the error still propagates after
                // currentRequest has been reset.
                throw;
            }
        }

        /// <summary>
        /// Handles one received page under the lock: it validates the page, buffers it, and either
        /// requests the next page or, on the last page, applies the whole buffered set.
        /// </summary>
        private void CompleteRequest(Task<RmsEntitiesCollection> task) {
            lock (syncObj) {
                if (disposed)
                    return; // Disposed.

                if (currentRequest == null)
                    throw new InvalidOperationException("There is no current request.");

                // A page must either contain entities or end the exchange; an empty page that
                // still points onward is rejected.
                if (task.Result.Entities.Length == 0 && task.Result.ContinuationPosition != null) 
                    throw new ArgumentException("Resulting rms entities collection is empty, but continuation position isn't null.", "task");

                // Example: a request started at 100 rejects a page whose revision is 95.
                if (task.Result.Revision < currentRequest.StartRevision)
                    throw new ArgumentException("Server returned an update to revision that is less than the current client revision.");

                // Any change to the local revision since the request began discards the buffered
                // pages. Nothing is re-requested here, so a later notice must start over from the
                // new revision.
                if (currentRequest.StartRevision != this.CurrentRevision) // Local entities has been updated.
                {
                    // Current request is outdated, so there is reason to start new request:
                    Log.DebugFormat(
                        "Current request is outdated, it has been created to get updates starting from {0} revision, but current revision grew up to {1} while request was in processing.",
                        currentRequest.StartRevision,
                        CurrentRevision);
                    currentRequest = null;
                    return;
                }

                // Buffering by entity Id lets a later page replace an earlier copy: if entity X
                // arrives at revision 5 and again at revision 7, only the revision 7 copy is
                // applied.
                currentRequest.BufferEntities(task.Result.Entities);
                // The request stays current while the next page is fetched, so MakeRequest keeps
                // refusing new exchanges until the final page arrives.
                if (task.Result.ContinuationPosition != null) {
                    this.SendRequest(task.Result.ContinuationPosition);
                    return;
                }

                // One context is shared by every entity in the batch and afterwards reports the
                // entities it could not initialize.
                var context = new DeserializationContext(EntitiesManager, true, false);
                var entitiesToUpdate = new List<(ServerEntity Destination, ServerEntity Source)>();
                var entitiesToCreate = new List<ServerEntity>();
                foreach (var wrapper in currentRequest.Entities) {
                    var clientEntity = serializationService.FromXml<ServerEntity>(wrapper.SerializedEntity, context);
                    // Entities whose Id is not found locally are created; the rest are paired with
                    // their local instance for update.
                    var localEntity = EntitiesManager.ServerEntities.TryGet<ServerEntity>(wrapper.Id);
                    if (localEntity == null) {
                        entitiesToCreate.Add(clientEntity);
                    }
                    else {
                        entitiesToUpdate.Add((localEntity, clientEntity));
                    }
                }

                // If any entity stayed uninitialized, nothing from the batch is applied and the
                // request is dropped.
                if (context.UninitializedEntities.Any()) {
                    Log.ErrorFormat(
                        "Cannot apply {0} created and {1} updated rms entities received from {2} with starting revision {3}. {4}",
                        entitiesToCreate.Count,
                        entitiesToUpdate.Count,
                        currentRequest.ServerAddress,
                        currentRequest.StartRevision,
                        context.GetUninitializedEntitiesLogMessage());

                    currentRequest = null;
                    return;
                }

                // The batch is applied with this exchange's start revision and the revision
                // reported on its last page.
                Log.DebugFormat("Apply {0} created and {1} updated rms entities...", entitiesToCreate.Count, entitiesToUpdate.Count);
                ((Brarovo.CashServer.EntitiesManager.ServerEntitiesManager)EntitiesManager.ServerEntities).TryUpdateEntities(
                    rmsUpdateService,
                    entitiesToCreate,
                    entitiesToUpdate,
                    currentRequest.StartRevision,
                    task.Result.Revision);

                // Clearing the request lets the next notice start a new exchange.
                currentRequest = null;
            }
        }

        /// <summary>
        /// Clears the request first under the lock, then classifies the failure outside it. Known
        /// faults, timeouts and communication errors are logged and swallowed; multiple or
        /// unrecognised exceptions are rethrown.
        /// </summary>
        private void CancelRequest(AggregateException aggregateException) {
            lock (syncObj) {
                if (disposed)
                    return; // Disposed.

                if (currentRequest == null)
                    throw new InvalidOperationException("There is no current request.");

                currentRequest = null;
            }

            // Null means the task was cancelled rather than faulted.
            if (aggregateException == null) 
                return;

            // Flattening merges nested aggregates into one list, so a single inner exception is
            // the actual failure.
            var flattenedException = aggregateException.Flatten();
            if (flattenedException.InnerExceptions.Count > 1) {
                Log.Error("Unexpected exception", aggregateException); // More than one exceptions are unexpected.
                throw ExceptionHelper.PrepareForRethrow(flattenedException);
            }

            var exception = flattenedException.InnerException;
            // ServiceUnavailable is the fault the server raises while its cafe setup or corporate
            // settings are still loading.
            if (exception is OperationFaultException<ServiceUnavailable>) {
                Log.Debug("Rms entities exchange service is unavailable");
            }
            else if (exception is OperationFaultException<ServerIdMismatch> serverMismatch) {
                // Raised by the server when the agent id sent here differs from its own.
                Log.WarnFormat("Request for rms entities failed: wrong destination {0}", serverMismatch.Detail.ActualServerId);
            }
            else if (exception is OperationFaultException<RmsServerIdMismatch> rmsMismatch) {
                // Raised by the server when this side's cafe setup id differs from its own.
                Log.WarnFormat("Request for rms entities failed: cafe setup identifiers differ between client ({0}) and server ({1}). " +
                               "Probably client and server use different rms servers", rmsMismatch.Detail.ClientRmsServerId, rmsMismatch.Detail.ServerRmsServerId);
            }
            else if (exception is TimeoutException || exception is BrarovoCommunicationException) {
                Log.DebugFormat("Request for rms entities failed: {0}", exception.Message);
            }
            else { // Unexpected exception
                // Anything else is rethrown and faults the continuation task.
                throw ExceptionHelper.PrepareForRethrow(exception);
            }

        }

        /// <summary>
        /// Casts the injected manager to the concrete type that exposes ServerEntities.
        /// </summary>
        private CashServer.EntitiesManager EntitiesManager => (CashServer.EntitiesManager) entitiesManager;

        /// <summary>
        /// The local revision, compared against remote revisions and used as each exchange's start
        /// revision.
        /// </summary>
        private int CurrentRevision => EntitiesManager.ServerEntities.EntitiesUpdateRevision;

        /// <summary>
        /// Immutable pair of the notifying agent and its revision, carried through the delay
        /// pipeline.
        /// </summary>
        private struct DelayedRequest {
            private readonly IAgent agent;
            private readonly int rmsRevision;

            public DelayedRequest(IAgent agent, int rmsRevision) {
                this.agent = agent;
                this.rmsRevision = rmsRevision;
            }

            public IAgent Agent => this.agent;

            public int RmsRevision => this.rmsRevision;
        }

        /// <summary>
        /// State of one exchange across its pages: the target agent id and address, the fixed start
        /// revision, and the entities received so far, keyed by Id.
        /// </summary>
        private sealed class UpdateRequest {
            private readonly Guid serverId;
            private readonly string serverAddress;
            private readonly int startRevision;

            private readonly IDictionary<Guid, RmsEntityWrapper> entitiesBuffer = new Dictionary<Guid, RmsEntityWrapper>(GuidComparer.Default);

            public UpdateRequest(Guid serverId, string serverAddress, int startRevision) {
                // An address is required; MakeRequest returns before constructing a request when
                // none is found.
                if (serverAddress == null)
                    throw new ArgumentNullException("serverAddress");

                this.serverId = serverId;
                this.serverAddress = serverAddress;
                this.startRevision = startRevision;
            }

            public ICollection<RmsEntityWrapper> Entities => entitiesBuffer.Values;

            public Guid ServerId => this.serverId;

            public string ServerAddress => this.serverAddress;

            public int StartRevision => this.startRevision;

            public void BufferEntities(IEnumerable<RmsEntityWrapper> entities) {
                if (entities == null)
                    throw new ArgumentNullException("entities");

                // Indexer assignment overwrites, so a duplicate Id keeps the last copy seen.
                entities.ForEach(entity => entitiesBuffer[entity.Id] = entity);
            }
        }
    }
}
