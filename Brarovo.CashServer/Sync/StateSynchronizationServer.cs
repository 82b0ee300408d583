/*
 * Holds the latest state and revision of one synchronized entity and answers clients' polling
 * requests for it. GetCurrentState checks the server id and, when the behaviour implements
 * IRmsRevisionDependent, the client's RMS revision; it then either returns the current state at
 * once or parks the request as a long-polling context. OnNext swaps in a new state and revision,
 * releases the parked requests the behaviour now allows to be answered, and fails those whose RMS
 * revision is behind. All shared fields are guarded by syncObj, and OnNext delivers results to
 * requests outside the lock. Dispose faults every parked request and turns later OnNext and
 * disconnect calls into no-ops.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using log4net;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;
using System.Linq;
using Brarovo.Framework.Common.Collections;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;

namespace Brarovo.CashServer.Sync
{
    internal sealed partial class StateSynchronizationServer<TState, TRevision> : IDisposable
    {
        private readonly ILog log;
        /// <summary>
        /// Compared against the server id each client sends; taken from the cash server config's
        /// AgentId.
        /// </summary>
        private readonly Guid serverId;
        // Так как мы можем переедакртировать ранее сконфигурированные блюда
        // не увеличивая ревизию, то необходимо отслеживать версию редактирования
        // остальных сущностей
        private readonly IServerEntitiesManager serverEntitiesManager;
        private readonly CancellationToken cancellationToken;
        private readonly IServerBehaviour serverBehaviour;

        /// <summary>
        /// Guards currentState, currentRevision, disposed and waitingRequests, which are touched by
        /// OnNext, GetCurrentState, disconnect callbacks and Dispose.
        /// </summary>
        private readonly object syncObj = new object();
        private TState currentState;
        private TRevision currentRevision;
        private bool disposed = false;
        /// <summary>
        /// Requests that could not be answered yet; an entry leaves when OnNext releases it or when
        /// its client disconnects.
        /// </summary>
        private readonly List<LongPollingRequestContext<TState, LongPollingRequestProperties>> waitingRequests =
            new List<LongPollingRequestContext<TState, LongPollingRequestProperties>>();

        /// <summary>
        /// The initial state and revision are served until the first OnNext call.
        /// </summary>
        internal StateSynchronizationServer(TState initialState, TRevision initialRevision,
            IServerBehaviour serverBehaviour, ILog log, IServerEntitiesManager serverEntitiesManager,
            IConfigService configService, CancellationToken cancellationToken)
        {
            if (log == null) throw new ArgumentNullException(nameof(log));
            if (serverBehaviour == null) throw new ArgumentNullException(nameof(serverBehaviour));

            this.serverEntitiesManager = serverEntitiesManager;
            this.cancellationToken = cancellationToken;
            currentState = initialState;
            currentRevision = initialRevision;
            this.serverBehaviour = serverBehaviour;
            this.log = log;
            serverId = configService.CashServerConfig.AgentId;

            log.DebugFormat("Synchronization server for “{0}” started", typeof(TState).Name);
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                // A second Dispose returns here, so parked requests receive the fault only once.
                if (disposed)
                    return;

                // Each parked request is failed with a ServiceUnavailable fault; unlike the
                // completions in OnNext, this runs while the lock is held.
                waitingRequests.ForEach(
                    request =>
                        request.OnError(
                            new FaultException<ServiceUnavailable>(new ServiceUnavailable(), new FaultReason("Service has been disposed."))));

                log.DebugFormat("Synchronization server for “{0}” disposed", typeof(TState).Name);

                disposed = true;
            }
        }

        public void OnNext(TState newState, TRevision newRevision)
        {
            List<Pair<LongPollingRequestContext<TState, LongPollingRequestProperties>, FaultException>>
                dataMismatchWithError = null;
            List<LongPollingRequestContext<TState, LongPollingRequestProperties>> waitingRequestsToComplete;

            lock (syncObj)
            {
                if (disposed)
                    return;

                // State and revision are stored even when nobody is waiting, so later
                // GetCurrentState calls see them.
                currentState = newState;
                currentRevision = newRevision;

                if (waitingRequests.Count == 0)
                    return;

                // Selection and removal happen under the lock, so a concurrent disconnect of the
                // same request finds it gone and HandleDisconnectedClient returns false.
                waitingRequestsToComplete = waitingRequests.Where(
                    request => serverBehaviour.CanResponseImmediately(request.Properties.Revision, currentRevision)).ToList();
                waitingRequestsToComplete.ForEach(x => waitingRequests.Remove(x));

                if (serverBehaviour is IRmsRevisionDependent)
                {
                    var currentRmsRevision = serverEntitiesManager.EntitiesUpdateRevision;

                    // With EntitiesUpdateRevision 7, a request parked with RmsRevision 7 or 8 is
                    // completed, and one with 5 is failed with a fault carrying server 7 and
                    // client 5. Requests the behaviour did not release stay parked whatever their
                    // RMS revision.
                    waitingRequestsToComplete.Split(
                        request => request.Properties.RmsRevision >= currentRmsRevision,
                        out waitingRequestsToComplete, out var mismatchRevisionRequests);
                    if (mismatchRevisionRequests.Count > 0)
                    {
                        dataMismatchWithError = mismatchRevisionRequests.Select(
                                request => Tuples.Pair(
                                    request, CreateRmsRevisionMismatch(currentRmsRevision, request.Properties.RmsRevision!.Value)))
                            .ToList(); // crunching with eager evaluation of stuff
                    }
                }
            }

            // Faults and completions are delivered after the lock is released, using only the
            // lists captured inside it.
            dataMismatchWithError?.ForEach(p => p.First.OnError(p.Second));

            if (waitingRequestsToComplete.Count == 0)
                return;

            // Completes with the newState argument rather than re-reading currentState.
            waitingRequestsToComplete.ForEach(request => request.OnCompleted(newState));

            log.DebugFormat("Delayed response: transferred revision {0} to {1}", newRevision,
                waitingRequestsToComplete.Select(request => request.Properties.ClientId.ToString()).Join(", "));
        }

        /// <summary>
        /// The result is either already completed or belongs to a parked request that OnNext later
        /// completes or fails, or that Dispose faults. Checks run in order: server id, then RMS
        /// revision, then revision.
        /// </summary>
        public IAsyncResult GetCurrentState(TRevision clientRevision, RequestProperties requestProperties)
        {
            if (requestProperties == null)
                throw new ArgumentNullException(nameof(requestProperties));

            lock (syncObj)
            {
                // A client expecting a different server gets a ServerIdMismatch fault carrying
                // both ids.
                if (requestProperties.ServerId != serverId)
                {
                    throw new FaultException<ServerIdMismatch>(new ServerIdMismatch
                    {
                        ActualServerId = serverId,
                        ClientExpectedServerId = requestProperties.ServerId
                    });
                }

                if (serverBehaviour is IRmsRevisionDependent)
                {
                    var currentRmsRevision = serverEntitiesManager.EntitiesUpdateRevision;
                    // Only a client that is behind is rejected: with server 7, client 6 gets the
                    // fault, while 7 or 8 passes.
                    if (requestProperties.RmsServerRevision!.Value < currentRmsRevision)
                    {
                        throw CreateRmsRevisionMismatch(currentRmsRevision, requestProperties.RmsServerRevision!.Value);
                    }
                }

                if (serverBehaviour.CanResponseImmediately(clientRevision, currentRevision))
                    return currentState.ToCompletedTask();

                // The client's RMS revision is kept so that OnNext can check it again when it
                // releases the request.
                var request = new LongPollingRequestContext<TState, LongPollingRequestProperties>(
                    new LongPollingRequestProperties(requestProperties.ClientId, clientRevision, requestProperties.RmsServerRevision),
                    HandleDisconnectedClient, cancellationToken: cancellationToken);
                waitingRequests.Add(request);
                return request.AsyncResult;
            }
        }

        /// <summary>
        /// Snapshot of what a parked request asked for: client id, revision and RMS revision, set
        /// once in the constructor.
        /// </summary>
        private sealed class LongPollingRequestProperties
        {
            private readonly Guid clientId;
            private readonly TRevision revision;
            private readonly int? rmsRevision;

            public LongPollingRequestProperties(Guid clientId, TRevision revision, int? rmsRevision)
            {
                this.clientId = clientId;
                this.revision = revision;
                this.rmsRevision = rmsRevision;
            }

            public int? RmsRevision => rmsRevision;

            public Guid ClientId => clientId;

            public TRevision Revision => revision;
        }

        /// <summary>
        /// Disconnect callback passed to each request context; it returns true only if the request
        /// was still parked and has now been removed, and false after Dispose or once OnNext has
        /// taken it.
        /// </summary>
        private bool HandleDisconnectedClient(LongPollingRequestContext<TState, LongPollingRequestProperties> request)
        {
            lock (syncObj)
            {
                if (disposed)
                    return false;

                return waitingRequests.Remove(request);
            }
        }

        /// <summary>
        /// Given the client's revision and the current one, decides whether to send the current
        /// state now or to park the request. Behaviours that also implement IRmsRevisionDependent
        /// turn on the RMS revision checks.
        /// </summary>
        public interface IServerBehaviour
        {
            bool CanResponseImmediately(TRevision clientRevision, TRevision currentRevision);
        }

        /// <summary>
        /// Builds the fault used by both GetCurrentState and OnNext, carrying both revisions.
        /// </summary>
        private static FaultException CreateRmsRevisionMismatch(int serverRmsRevision, int clientRmsRevision)
        {
            return new FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch
            {
                ClientRevision = clientRmsRevision,
                ServerRevision = serverRmsRevision
            });
        }
    }
}
