/*
 * Keeps local customers and streets in step with each peer server. Every server in the observed
 * list gets a PeerConnection that asks that server for metadata and queues each answer. A
 * dedicated thread takes connections off a shared blocking queue and downloads the customers and
 * streets that local storage lacks. After each batch is saved with its sync revision, the
 * connection asks for the next metadata, so the cycle of metadata call, entity download and save
 * repeats for each server. Failed calls are retried on thread-pool tasks, either after
 * RemoteServiceBase.RepeatCallDelay or at once, and unexpected exceptions go to the main thread
 * through IMainThreadDispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Extensions.Hosting;
using ProtoBuf;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.CommonEntities.ServiceContracts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using DatabaseIdMismatch = Brarovo.CashServer.Services.CommonEntities.ServiceContracts.DatabaseIdMismatch;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Street = Brarovo.CashServer.Data.Entities.Common.Street;
using Customer = Brarovo.CashServer.Data.Entities.Common.Customer;
using Email = Brarovo.CashServer.Services.Data.Email;
using Address = Brarovo.CashServer.Services.Data.Address;
using Phone = Brarovo.CashServer.Services.Data.Phone;

namespace Brarovo.CashServer.Services.CommonEntities {
    internal sealed class CommonEntitiesSynchronizationClient : ServiceBase, IDisposable {
        /// <summary>
        /// Revision used when no sync state is stored for an agent, and the revision a database id
        /// mismatch resets to, so synchronization starts again from the first revision.
        /// </summary>
        private const int StartRevision = 0;

        /// <summary>
        /// Guards disposed, subscription and peerConnections. It also orders the re-adds into
        /// activeConnections against Dispose, so that nothing is added after CompleteAdding has
        /// been called.
        /// </summary>
        private readonly object syncObj = new object();
        private readonly Guid clientId;
        private readonly CancellationToken cancellationToken;

        private IDisposable subscription;
        private Thread entitiesDownloadThread;

        private bool disposed;

        /// <summary>
        /// Work queue for the download thread, in FIFO order through the ConcurrentQueue. A
        /// connection is added once per queued metadata response or re-add, so it can appear
        /// several times.
        /// </summary>
        private readonly BlockingCollection<PeerConnection> activeConnections = new BlockingCollection<PeerConnection>(new ConcurrentQueue<PeerConnection>());
        /// <summary>
        /// One connection per server in the latest list; read and changed only under syncObj.
        /// </summary>
        private readonly List<PeerConnection> peerConnections = new List<PeerConnection>();

        private readonly IEntitiesManager entitiesManager;
        private readonly IServiceCaller serviceCaller;
        private readonly INetworkingService networkingService;
        private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
        private readonly IMainThreadDispatcher mainThreadDispatcher;

        public CommonEntitiesSynchronizationClient(
            IObservable<IEnumerable<IAgent>> availableServers,
            IMainThreadDispatcher mainThreadDispatcher,
            IServiceProvider serviceProvider,
            IServiceCaller serviceCaller,
            IEntitiesManager entitiesManager,
            INetworkingService networkingService,
            ILocalDevicesService localDevicesService,
            IRmsEntitiesExchangeService rmsEntitiesExchangeService,
            IHostApplicationLifetime hostApplicationLifetime) : base(serviceProvider) {
            if (availableServers == null) {
                throw new ArgumentNullException(nameof(availableServers));
            }

            this.mainThreadDispatcher = mainThreadDispatcher;
            this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
            this.entitiesManager = entitiesManager;
            this.serviceCaller = serviceCaller;
            this.networkingService = networkingService;

            // Sent as ClientId in every request built by CollectRequestProperties.
            clientId = localDevicesService.LocalTerminal.Id;
            // Host shutdown token; it ends the download loop and cancels delays, waits and remote
            // calls.
            cancellationToken = hostApplicationLifetime.ApplicationStopping;

            // The thread, not the constructor, subscribes to the server list, so Dispose can tell
            // from subscription whether the loop was ever entered.
            entitiesDownloadThread = new Thread(_ => this.EntitiesDownloadThreadProc(availableServers)) { Name = "CommonEntitiesSynchronizationClient" };
            entitiesDownloadThread.Start();
        }

        /// <summary>
        /// Subscribes to the server list, then handles queued connections one at a time by blocking
        /// on each download, so downloads started from the queue never overlap each other. Retries
        /// started inside CallRemoteEntitiesIfRequired run on thread-pool tasks instead.
        /// </summary>
        private void EntitiesDownloadThreadProc(IObservable<IEnumerable<IAgent>> availableServers) {
            try {
                lock (this.syncObj) {
                    if (this.disposed || this.cancellationToken.IsCancellationRequested) {
                        return;
                    }

                    // Set under the lock so Dispose sees either no subscription (the thread
                    // returned at the check above) or one it must wait for.
                    this.subscription = availableServers.Subscribe(this.UpdateServerConnections);

                    Log.Debug("[CLIENT] Synchronization client for CommonEntity started");
                }

                // Blocks until an item arrives. The loop ends once CompleteAdding was called and
                // the queue is drained, and it throws OperationCanceledException when the token is
                // cancelled.
                foreach (var connection in this.activeConnections.GetConsumingEnumerable(this.cancellationToken)) {

                    if (this.cancellationToken.IsCancellationRequested) {
                        break;
                    }

                    try {
                        // Waiting synchronously keeps the loop on one connection until its
                        // download step returns.
                        this.CallRemoteEntitiesIfRequired(connection).GetAwaiter().GetResult();
                    } catch (Exception exception) when (!this.cancellationToken.IsCancellationRequested) {
                        Log.Error($"[CLIENT] Error processing peer connection for {connection.Agent.Name}", exception);
                        // Rethrowing ends the loop, so no further queued connections are handled
                        // by this thread.
                        throw;
                    }
                }

                Log.Debug("[CLIENT] Synchronization client for CommonEntity completed normally");
            }
            catch (OperationCanceledException) when (this.cancellationToken.IsCancellationRequested) {
                Log.Debug("[CLIENT] Synchronization client for CommonEntity cancelled");
            }
            catch (Exception exception) {
                Log.Error("[CLIENT] Unexpected error in synchronization client thread: {0}", exception);
                mainThreadDispatcher.RethrowExceptionToMainThread(Task.FromException(exception));
            }
        }

        /// <summary>
        /// Marks the client disposed and stops new work under the lock, then waits for the download
        /// thread outside it. A second call returns at once.
        /// </summary>
        public void Dispose() {
            bool joinThread;
            lock (this.syncObj) {
                if (this.disposed) {
                    return;
                }

                this.disposed = true;
                this.subscription?.Dispose();
                // PeerConnection.Dispose is empty, so their pending tasks stop only through the
                // cancellation token.
                this.peerConnections.ForEach(connection => connection.Dispose());
                // Lets GetConsumingEnumerable finish after the remaining items, ending the loop
                // normally.
                this.activeConnections.CompleteAdding();

                // A null subscription means the thread saw disposed and returned without entering
                // the loop, so there is nothing to join.
                joinThread = this.subscription != null;
            }

            if (joinThread) {
                // Joined outside the lock because the download step takes syncObj when it re-adds
                // a connection; holding it here could block both threads.
                this.entitiesDownloadThread.Join();
            }

            // Disposed only after the join, so the loop never reads from a disposed collection.
            this.activeConnections.Dispose();

            Log.DebugFormat("[CLIENT] Synchronization client for CommonEntity disposed");
        }

        /// <summary>
        /// Brings peerConnections in line with a new server list. Example: current {A, B}, new list
        /// {B, C}; A is not in the set and is disposed and dropped, B is removed from the set and
        /// kept, and the leftover {C} gets a new PeerConnection, which starts its first metadata
        /// call in its constructor.
        /// </summary>
        private void UpdateServerConnections(IEnumerable<IAgent> availableServersSource) {
            if (availableServersSource == null) {
                throw new ArgumentNullException(nameof(availableServersSource));
            }

            lock (this.syncObj) {
                if (this.disposed || this.cancellationToken.IsCancellationRequested) {
                    return;
                }

                var availableServerAgents = availableServersSource.ToHashSetImplicit();
                // An unchanged list, compared with the set's own equality, changes nothing and
                // logs nothing.
                if (availableServerAgents.SetEquals(this.peerConnections.Select(connection => connection.Agent))) {
                    return;
                }

                this.LogAvailableServers(availableServerAgents);

                // Remove servers
                foreach (var connection in this.peerConnections.ToList()) {
                    // Remove tests membership and also leaves only the not-yet-connected agents in
                    // the set for the add step below.
                    if (!availableServerAgents.Remove(connection.Agent)) {
                        connection.Dispose();
                        this.peerConnections.Remove(connection);
                    }
                }

                // Add new servers
                this.peerConnections.AddRange(availableServerAgents
                    .Select(agent => new PeerConnection(
                        this.activeConnections,
                        agent,
                        Log,
                        this.serviceCaller,
                        this.networkingService,
                        this.entitiesManager,
                        this.Storage,
                        this.rmsEntitiesExchangeService,
                        this,
                        this.cancellationToken)));
            }
        }

        /// <summary>
        /// Writes one debug entry listing each agent with its stored database id and revision, or
        /// "n/a" for both when no sync state is stored.
        /// </summary>
        private void LogAvailableServers(ICollection<IAgent> availableServerAgents) {
            if (availableServerAgents == null) {
                throw new ArgumentNullException(nameof(availableServerAgents));
            }

            if (availableServerAgents.Count == 0) {
                Log.Debug("[CLIENT] There are no available servers");
                return;
            }

            var sb = new StringBuilder()
                .AppendFormat("[CLIENT] Available servers ({0}):", availableServerAgents.Count)
                .AppendLine();
            foreach (var agent in availableServerAgents) {
                var syncState = this.Storage.GetSyncState(agent.Id);
                sb.AppendFormat(@"- {0} (agent id = {1}, database id = {2}, rev = {3}) {4}",
                    agent.Name,
                    agent.Id,
                    syncState?.DatabaseId.ToString() ?? "n/a",
                    syncState?.SyncRevision.ToString() ?? "n/a",
                    agent.Addresses.Join(", "))
                  .AppendLine();
            }
            Log.Debug(sb);
        }

        /// <summary>
        /// Requires the concrete EntitiesManager; any other IEntitiesManager implementation makes
        /// this cast throw.
        /// </summary>
        private EntitiesStorage Storage => ((EntitiesManager)this.entitiesManager).Storage;
        private EntitiesManager.CommonEntitiesManager CommonEntitiesManager => (EntitiesManager.CommonEntitiesManager)this.entitiesManager.CommonEntities;

        /// <summary>
        /// Attached to every metadata and entities call. The server can answer with
        /// ServerIdMismatch or RmsServerRevisionMismatch faults, which are handled below.
        /// </summary>
        private RequestProperties CollectRequestProperties(Guid agentId) => new RequestProperties {
            ClientId = this.clientId,
            ServerId = agentId,
            RmsServerRevision = this.entitiesManager.ServerEntities.EntitiesUpdateRevision
        };

        /// <summary>
        /// Handles one metadata response for a peer: downloads the entities it names that are newer
        /// than the local copies, saves them, then asks the peer for the next metadata. Failures
        /// either retry this step or reset the peer's sync state.
        /// </summary>
        private async Task CallRemoteEntitiesIfRequired(PeerConnection peerConnection) {
            if (peerConnection == null) {
                throw new ArgumentNullException(nameof(peerConnection));
            }

            // Each queue item comes after a response was enqueued, or from a re-add that keeps the
            // active one, so an empty state here breaks that pairing.
            if (peerConnection.MetadataResponses.Count == 0 && peerConnection.ActiveMetadataResponse == null) {
                throw new InvalidOperationException("Metadata response queue can not be empty.");
            }

            var agent = peerConnection.Agent;
            var serverAddress = this.networkingService.GetAgentAddress(agent);
            // Without an address the connection goes back to the end of the queue, keeping its
            // pending response.
            if (serverAddress == null) {
                lock (this.syncObj) {
                    // Adding after Dispose's CompleteAdding would throw, hence the check under the
                    // same lock.
                    if (this.disposed) {
                        return;
                    }

                    this.activeConnections.Add(peerConnection, this.cancellationToken);
                }

                return;
            }

            // The active response survives retries, so a retried call resumes the same batch
            // instead of taking the next one.
            if (peerConnection.ActiveMetadataResponse == null) {
                if (!peerConnection.MetadataResponses.TryDequeue(out var response)) {
                    // Precaution
                    this.ScheduleRemoteServiceCallAttempt(peerConnection);
                    return;
                }

                peerConnection.ActiveMetadataResponse = response;
            }
            var (metadataResponse, databaseId) = peerConnection.ActiveMetadataResponse.Value;

            var entitiesRequest = this.CollectEntitiesRequest(metadataResponse, databaseId);
            // Nothing newer to fetch: the stored revision still advances to the response's
            // revision and the next metadata is requested.
            if (entitiesRequest == null) {
                Storage.TryUpdateLocalRevision(agent.Id, databaseId, metadataResponse.MaxRevision, metadataResponse.SyncRevision);
                peerConnection.ActiveMetadataResponse = null;
                peerConnection.RequestNextMetadataImmediate();
                return;
            }

            EntitiesResponse entitiesResponse;
            try {
                entitiesResponse = await this.serviceCaller.CallRemoteService<IRemoteCommonEntitiesSynchronizationService, EntitiesResponse>(
                    serverAddress,
                    service => service.GetEntities(entitiesRequest, this.CollectRequestProperties(agent.Id)),
                    this.cancellationToken);

                // Customers can reference streets the first response did not carry; those are
                // fetched in a second GetEntities call.
                var missingStreetsRequest = this.CollectMissingStreetsRequest(entitiesResponse, entitiesRequest.DatabaseId);
                if (missingStreetsRequest != null) {
                    var entitiesResponse2 = await this.serviceCaller.CallRemoteService<IRemoteCommonEntitiesSynchronizationService, EntitiesResponse>(
                        serverAddress,
                        service => service.GetEntities(missingStreetsRequest, this.CollectRequestProperties(agent.Id)),
                        this.cancellationToken);
                    // Streets from the second response are placed before those of the first.
                    entitiesResponse.Streets = entitiesResponse2.Streets.Concat(entitiesResponse.Streets).ToArray();
                }
            } catch (OperationCanceledException) when (this.cancellationToken.IsCancellationRequested) {
                // Stop repeating attempts
                return;
            }catch (TimeoutException) {
                // Repeat remote service call
                this.CallRemoteEntitiesIfRequired(peerConnection).RethrowExceptionToMainThread(mainThreadDispatcher);
                return;
            } catch (OperationFaultException<ServiceUnavailable> exception) {
                Log.InfoFormat(
                    "[CLIENT] Remote service on “{0}” ({1}) is unavailable: {2}",
                    agent.Name,
                    agent.Id,
                    exception.Reason);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            } catch (OperationFaultException<ServerIdMismatch> exception) {
                Log.WarnFormat(
                    "[CLIENT] Cannot connect to server “{0}”: wrong destination (expected {1}, actual {2})",
                    agent.Name,
                    agent.Id,
                    exception.Detail.ActualServerId);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            } catch (OperationFaultException<DatabaseIdMismatch> exception) {
                Log.WarnFormat(
                    "[CLIENT] Synchronization with “{0}” ({1}) blocked by database id mismatch. Database id on server {2}, on client {3}",
                    agent.Name, agent.Id, exception.Detail.ActualDatabaseId, exception.Detail.ClientExpectedDatabaseId);

                // Sync state restarts at StartRevision under the database id the server reported.
                this.Storage.ResetSyncState(agent.Id, exception.Detail.ActualDatabaseId, StartRevision);

                Log.DebugFormat(
                    "[CLIENT] Restarting communication with “{0}” ({1}) from rev {2} (database id = {3})",
                    agent.Name, agent.Id, StartRevision, exception.Detail.ActualDatabaseId);

                // Reset cycle state
                peerConnection.ActiveMetadataResponse = null;
                // Retries the peer's metadata call, not this step, so the next metadata request is
                // built from the reset state.
                peerConnection.ScheduleRemoteServiceCallAttempt();

                return;
            } catch (OperationFaultException<RmsServerRevisionMismatch> exception) {
                var rmsServerRevision = exception.Detail.ServerRevision;
                // A local RMS revision at or above the server's means the mismatch may not last,
                // so the call is retried at once. Example: server 12, local 12 gives an immediate
                // retry; server 12, local 10 goes on to the wait below.
                if (this.entitiesManager.ServerEntities.EntitiesUpdateRevision >= rmsServerRevision) {
                    // Maybe intermittent error
                    this.CallRemoteEntitiesIfRequired(peerConnection).RethrowExceptionToMainThread(mainThreadDispatcher);
                    return;
                }

                Log.InfoFormat(
                    "[CLIENT] Synchronization with “{0}” ({1}) blocked by rms server revision mismatch. Rms server revision on server {2}, on client {3}.",
                    agent.Name, agent.Id, rmsServerRevision, exception.Detail.ClientRevision);

                // Tells the exchange service that this agent has RMS updates up to
                // rmsServerRevision.
                this.rmsEntitiesExchangeService.NotifyAgentHasUpdates(agent, rmsServerRevision);

                // Retries only after the local RMS entities reach the server's revision;
                // cancellation skips the retry.
                this.entitiesManager.ServerEntities
                    .WaitForRevision(rmsServerRevision, this.cancellationToken)
                    .ContinueWith(_ => this.CallRemoteEntitiesIfRequired(peerConnection), this.cancellationToken)
                    .RethrowExceptionToMainThread(mainThreadDispatcher);
                return;
            } catch (OperationFaultException<ExceptionDetail> exception) {
                var detail = exception.Detail;
                Log.ErrorFormat(
                    "[CLIENT] Unexpected server-side exception on requesting {0} from {1} ({2}): {3}",
                    "ICommonEntity",
                    agent.Name,
                    agent.Id,
                    detail);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            } catch (OperationFaultException exception) {
                Log.ErrorFormat(
                    "[CLIENT] Unexpected server-side exception on requesting {0} from {1} ({2}): {3}",
                    "ICommonEntity",
                    agent.Name,
                    agent.Id,
                    exception);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            } catch (BrarovoCommunicationException exception) {
                Log.DebugFormat(
                    "[CLIENT] Communication exception on {0} ({1}) remote service call: {2}",
                    agent.Name,
                    agent.Id,
                    exception.Message);
                // Drops the failing address so a later GetAgentAddress call does not return it for
                // this agent.
                this.networkingService.InvalidateAgentAddress(agent, serverAddress);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            } catch (ProtoException exception) {
                Log.DebugFormat(
                    "[CLIENT] Exception on deserializing proto stream received from {0} ({1}): {2}",
                    agent.Name,
                    agent.Id,
                    exception.Message);
                this.ScheduleRemoteServiceCallAttempt(peerConnection);
                return;
            }

            // Saves the batch with the response's revisions before the next metadata request reads
            // the stored revision.
            this.HandleCompletedCall(entitiesResponse, peerConnection.Agent, databaseId, metadataResponse.MaxRevision, metadataResponse.SyncRevision);

            peerConnection.ActiveMetadataResponse = null;
            peerConnection.RequestNextMetadataImmediate();
        }

        /// <summary>
        /// Builds a follow-up request for street ids that addresses reference but the response
        /// lacks. Example: addresses point to S1 and S2 and the response holds S1, so S2 is passed
        /// to Storage.GetNewStreets. Returns null when there are no customers, nothing is missing,
        /// or storage returns no ids.
        /// </summary>
        private EntitiesRequest CollectMissingStreetsRequest(EntitiesResponse entitiesResponse, Guid databaseId) {
            if (entitiesResponse == null) {
                throw new ArgumentNullException(nameof(entitiesResponse));
            }


            if (entitiesResponse.Customers.Length == 0) {
                return null;
            }

            var receivedStreetIds = entitiesResponse.Streets.ToHashSet(street => street.Id, GuidComparer.Default);
            var missingReferencedStreetIds = entitiesResponse.Customers
                .SelectMany(c => c.Addresses)
                .Select(address => address.StreetId)
                .Where(streetId => !receivedStreetIds.Contains(streetId))
                .Distinct(GuidComparer.Default)
                .ToList();

            if (missingReferencedStreetIds.Count == 0) {
                return null;
            }

            var newStreets = this.Storage.GetNewStreets(missingReferencedStreetIds);
            if (newStreets.Count == 0) {
                return null;
            }

            // Asks only for streets; CustomerIds is sent as an empty array.
            return new EntitiesRequest {
                CustomerIds = Array.Empty<Guid>(),
                StreetIds = newStreets.ToArray(),
                DatabaseId = databaseId,
            };
        }

        /// <summary>
        /// Retries the download step for this connection after RemoteServiceBase.RepeatCallDelay.
        /// Because the continuation takes the token, the retry does not run once shutdown has
        /// begun.
        /// </summary>
        private void ScheduleRemoteServiceCallAttempt(PeerConnection peerConnection) {
            if (peerConnection == null) {
                throw new ArgumentNullException(nameof(peerConnection));
            }

            Task.Delay(RemoteServiceBase.RepeatCallDelay, this.cancellationToken)
                .ContinueWith(_ => this.CallRemoteEntitiesIfRequired(peerConnection).RethrowExceptionToMainThread(mainThreadDispatcher), this.cancellationToken);
        }

        /// <summary>
        /// Converts the response to local entities and passes them to SaveInternal together with
        /// the new sync state. The next metadata request is built from the SyncRevision stored
        /// there.
        /// </summary>
        private void HandleCompletedCall(EntitiesResponse entitiesResponse, IAgent agent, Guid databaseId, int maxRevision, int syncRevision) {
            if (entitiesResponse == null) {
                throw new ArgumentNullException(nameof(entitiesResponse));
            }
            if (agent == null) {
                throw new ArgumentNullException(nameof(agent));
            }

            // Read only for the log entry, to show the revision step.
            var prevSyncRevision = this.Storage.GetSyncState(agent.Id)?.SyncRevision ?? StartRevision;
            Log.DebugFormat("[CLIENT] Received new entities from {0} ({1}): (rev {2}->{3} of {4}): {5} customers, {6} streets",
                agent.Name, agent.Id, prevSyncRevision, syncRevision, maxRevision, entitiesResponse.Customers.Length, entitiesResponse.Streets.Length);

            var syncState = new SyncState {
                AgentId = agent.Id,
                DatabaseId = databaseId,
                MaxRevision = maxRevision,
                SyncRevision = syncRevision,
            };

            this.CommonEntitiesManager.SaveInternal(
                customers: entitiesResponse.Customers.Select(this.FromServiceContract).ToList(),
                streets: entitiesResponse.Streets.Select(this.FromServiceContract).ToList(),
                remoteSyncState: syncState);
        }

        /// <summary>
        /// Gives storage each listed entity id paired with its (Timestamp, TimestampId) revision
        /// and builds a request from the ids storage returns. Returns null when storage returns no
        /// ids for either kind.
        /// </summary>
        private EntitiesRequest CollectEntitiesRequest(MetadataResponse metadataResponse, Guid databaseId) {
            if (metadataResponse == null) {
                throw new ArgumentNullException(nameof(metadataResponse));
            }

            var neededCustomerIds = this.Storage.GetNewCustomers(metadataResponse.Customers
                .Select(x => Tuples.Pair(x.Id, new CommonEntityRevision(x.Timestamp, x.TimestampId))))
                .ToArray();

            var neededStreetIds = this.Storage.GetNewStreets(metadataResponse.Streets
                .Select(x => Tuples.Pair(x.Id, new CommonEntityRevision(x.Timestamp, x.TimestampId))))
                .ToArray();

            if (neededCustomerIds.IsEmpty() && neededStreetIds.IsEmpty()) {
                return null;
            }

            return new EntitiesRequest {
                CustomerIds = neededCustomerIds,
                StreetIds = neededStreetIds,
                DatabaseId = databaseId,
            };
        }

        /// <summary>
        /// The city is resolved by id from the server entities; the rest is copied as is.
        /// </summary>
        private Street FromServiceContract(ServiceContracts.Street source) {
            var city = this.entitiesManager.ServerEntities.Get<ICity>(source.CityId);
            return new Street(
                source.Id,
                source.IsDeleted,
                source.IsKnownToRms,
                source.Timestamp,
                source.TimestampId,
                source.Name,
                city,
                source.ExternalId);
        }

        /// <summary>
        /// Linked counteragent and marketing source are looked up only when their ids are present
        /// and are null otherwise.
        /// </summary>
        private Customer FromServiceContract(ServiceContracts.Customer source) {
            var linkedCounteragent = source.LinkedCounteragentId.HasValue
                ? this.entitiesManager.ServerEntities.Get<IUser>(source.LinkedCounteragentId.Value)
                : null;

            var marketingSource = source.MarketingSourceId.HasValue
                ? this.entitiesManager.ServerEntities.Get<IMarketingSource>(source.MarketingSourceId.Value)
                : null;
            // A counteragent is built only when the contract carries a counteragent name.
            var counteragent = source.CounteragentName == null
                ? null
                : new Brarovo.CashServer.Services.Data.Counteragent(
                    source.CounteragentName,
                    source.CounteragentCode,
                    source.CounteragentAddress,
                    source.CounteragentAccountingReasonCode,
                    source.CounteragentRecipientCode,
                    source.CounteragentPublicOrganizationProjectCode,
                    source.CounteragentPublicOrganizationTenderCode,
                    source.CounteragentFullAddressPostCode,
                    source.CounteragentFullAddressCountry,
                    source.CounteragentFullAddressRegion,
                    source.CounteragentFullAddressCity,
                    source.CounteragentFullAddressStreet,
                    source.CounteragentFullAddressHouse,
                    source.CounteragentFinanciallyResponsiblePerson);

            return new Customer(
                source.Id,
                source.Timestamp,
                source.TimestampId,
                source.IsDeleted,
                source.IsKnownToRms,
                source.Name,
                source.Surname,
                source.Nick,
                source.Comment,
                source.CardNumber,
                linkedCounteragent,
                counteragent,
                source.BraratroBizId,
                source.InBlackList,
                source.BlackListReason,
                source.DateCreated,
                marketingSource,
                source.LastOrderDate,
                source.BirthDate,
                source.Gender,
                source.Emails.Select(FromServiceContract),
                source.Addresses.Select(this.FromServiceContract),
                source.Phones.Select(FromServiceContract),
                source.ReceivesOrderStatusNotifications,
                source.ReceivesLoyaltySystemNotifications,
                source.ReceivesPromotionalNotifications,
                source.PersonalDataConsent,
                source.PersonalDataStatus,
                source.ConsentDateFrom,
                source.ConsentDateTo,
                source.ProcessingDateFrom,
                source.ProcessingDateTo);
        }

        /// <summary>
        /// The region is looked up only when RegionId is present; the street stays as a bare id.
        /// </summary>
        private Address FromServiceContract(AddressDto source) {
            var region = source.RegionId.HasValue
                ? this.entitiesManager.ServerEntities.Get<IRegion>(source.RegionId.Value)
                : null;
            return new Address(
                source.Line1,
                source.Line2,
                source.House,
                source.Building,
                source.Flat,
                source.Entrance,
                source.Floor,
                source.Doorphone,
                source.Index,
                source.ExternalCartographyId,
                source.AdditionalInfo,
                source.StreetId,
                region,
                source.IsMain);
        }

        /// <summary>
        /// Plain field copies with no lookups, as for Email below.
        /// </summary>
        private static Phone FromServiceContract(ServiceContracts.Phone source) {
            return new Phone(
                source.Number,
                source.IsMain,
                source.Comment);
        }

        private static Email FromServiceContract(ServiceContracts.Email source) {
            return new Email(
                source.Value,
                source.IsMain,
                source.Comment);
        }

        private sealed partial class PeerConnection : IDisposable {
            /// <summary>
            /// Shared work queue of the owning client; this connection adds itself once per
            /// metadata response it enqueues.
            /// </summary>
            private readonly BlockingCollection<PeerConnection> activeConnections;
            private readonly INetworkingService networkingService;
            private readonly IServiceCaller serviceCaller;
            private readonly IEntitiesManager entitiesManager;
            private readonly EntitiesStorage entitiesStorage;
            private readonly CommonEntitiesSynchronizationClient commonEntitiesSynchronizationClient;
            private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
            private readonly CancellationToken cancellationToken;

            /// <summary>
            /// Upper bound on metadata responses waiting in MetadataResponses before further
            /// metadata calls are skipped.
            /// </summary>
            private const int MaxMetadataResponsesCount = 3;

            private readonly ILog log;
            /// <summary>
            /// Type of the last logged failure. Log uses it to skip repeats, and a successful call
            /// clears it.
            /// </summary>
            private Type lastExceptionType;

            /// <summary>
            /// Sends the first metadata request as soon as the connection is created.
            /// </summary>
            public PeerConnection(
                BlockingCollection<PeerConnection> activeConnections,
                IAgent agent,
                ILog log,
                IServiceCaller serviceCaller,
                INetworkingService networkingService,
                IEntitiesManager entitiesManager,
                EntitiesStorage entitiesStorage,
                IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                CommonEntitiesSynchronizationClient commonEntitiesSynchronizationClient,
                CancellationToken cancellationToken) {
                this.networkingService = networkingService;
                this.entitiesManager = entitiesManager;
                this.entitiesStorage = entitiesStorage;
                this.serviceCaller = serviceCaller;

                this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
                this.commonEntitiesSynchronizationClient = commonEntitiesSynchronizationClient;
                this.cancellationToken = cancellationToken;

                this.Agent = agent ?? throw new ArgumentNullException(nameof(agent));
                this.log = log ?? throw new ArgumentNullException(nameof(log));
                this.MetadataResponses = new ConcurrentQueue<(MetadataResponse, Guid)>();
                this.activeConnections = activeConnections;

                this.StartRemoteServiceCall();
            }

            /// <summary>
            /// Wraps only the first call; later calls go through ScheduleRemoteServiceCallAttempt
            /// and RequestNextMetadataImmediate instead.
            /// </summary>
            private void StartRemoteServiceCall() {
                Task.Run(async () => {
                    try {
                        await this.CallRemoteService().ConfigureAwait(false);
                    } catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) {
                        this.log.Debug($"[CLIENT] Remote service call cancelled for {this.Agent.Name} ({this.Agent.Id})");
                    } catch (Exception exception) {
                        if (!cancellationToken.IsCancellationRequested) {
                            this.log.Error($"[CLIENT] Unhandled exception in CallRemoteService for {this.Agent.Name} ({this.Agent.Id}): {exception}");
                        }
                    }
                }, this.cancellationToken);
            }

            /// <summary>
            /// One long-polling metadata request to the peer. An answer is queued for the download
            /// thread, which asks for the next metadata once it has stored that batch; a failure
            /// schedules another attempt after RemoteServiceBase.RepeatCallDelay.
            /// </summary>
            private async Task CallRemoteService() {
                // Enough answers wait in the queue already; the download thread asks again.
                if (this.MetadataResponses.Count >= MaxMetadataResponsesCount) {
                    return;
                }

                // Without an address, another attempt is scheduled after the delay.
                var serverAddress = this.networkingService.GetAgentAddress(this.Agent);
                if (serverAddress == null) {
                    this.log.InfoFormat("[CLIENT] Cannot get metadata from {0} ({1}): server has no address", this.Agent.Name, this.Agent.Id);
                    this.ScheduleRemoteServiceCallAttempt();
                    return;
                }

                // Built from the stored sync state, so the request asks for changes after the last
                // saved revision.
                var request = this.CollectMetadataRequest();
                MetadataResponse response;
                try {
                    response = await this.serviceCaller.CallRemoteService<IRemoteCommonEntitiesSynchronizationService, MetadataResponse>(
                        serverAddress,
                        service => service.GetMetadata(request, this.commonEntitiesSynchronizationClient.CollectRequestProperties(this.Agent.Id)),
                        this.cancellationToken).ConfigureAwait(false);
                } catch (TimeoutException) {
                    // The server held the request without news: ask again at once.
                    this.RequestNextMetadataImmediate();
                    return;
                } catch (OperationFaultException<DatabaseIdMismatch> exception) {
                    this.Log(this.log.Warn, exception, "[CLIENT] Synchronization with “{0}” ({1}) blocked by database id mismatch. Database id on server {2}, on client {3}",
                        this.Agent.Name, this.Agent.Id, exception.Detail.ActualDatabaseId, exception.Detail.ClientExpectedDatabaseId);
                    // Starts again from the beginning against the server's database.
                    this.entitiesStorage.ResetSyncState(this.Agent.Id, exception.Detail.ActualDatabaseId, StartRevision);
                    this.ScheduleRemoteServiceCallAttempt();
                    return;
                } catch (OperationFaultException exception) {
                    // Any other fault, including the ones the download step handles separately, is
                    // logged and retried after the delay.
                    this.Log(this.log.Info, exception, "[CLIENT] Cannot get metadata from {0} ({1}): {2}", this.Agent.Name, this.Agent.Id, exception.Reason);
                    this.ScheduleRemoteServiceCallAttempt();
                    return;
                } catch (BrarovoCommunicationException exception) {
                    this.Log(this.log.Debug, exception, "[CLIENT] Communication exception on {0} ({1}) metadata call: {2}", this.Agent.Name, this.Agent.Id, exception.Message);
                    // Drops the failing address so a later lookup does not return it for this
                    // agent.
                    this.networkingService.InvalidateAgentAddress(this.Agent, serverAddress);
                    this.ScheduleRemoteServiceCallAttempt();
                    return;
                } catch (ProtoException exception) {
                    this.Log(this.log.Debug, exception, "[CLIENT] Exception on deserializing proto stream received from {0} ({1}): {2}", this.Agent.Name, this.Agent.Id, exception.Message);
                    this.ScheduleRemoteServiceCallAttempt();
                    return;
                }

                // Hands on the database id that was sent in the request, not one taken from the
                // response.
                this.HandleCompletedCall(response, request.DatabaseId);
            }

            /// <summary>
            /// Does nothing; scheduled delays and calls for this connection stop only through the
            /// cancellation token.
            /// </summary>
            public void Dispose() {
            }

            public IAgent Agent { get; }
            /// <summary>
            /// Pairs each metadata response with the database id used to request it, so the
            /// download step requests and saves against that id.
            /// </summary>
            public ConcurrentQueue<(MetadataResponse, Guid)> MetadataResponses { get; private set; }
            /// <summary>
            /// Set by the download step when it takes a response and cleared once that batch is
            /// handled or the sync state is reset.
            /// </summary>
            public (MetadataResponse, Guid)? ActiveMetadataResponse { get; set; }

            private void HandleCompletedCall(MetadataResponse metadataResponse, Guid databaseId) {
                if (metadataResponse == null) {
                    throw new ArgumentNullException(nameof(metadataResponse));
                }

                // A success resets failure logging, so the next error is written even if it has
                // the same type as the last one.
                this.lastExceptionType = null;

                var prevSyncRevision = this.entitiesStorage.GetSyncState(this.Agent.Id)?.SyncRevision ?? StartRevision;
                this.log.DebugFormat("[CLIENT] Received new metadata from {0} ({1}): (rev {2}->{3} of {4}): {5} customers, {6} streets",
                    this.Agent.Name,
                    this.Agent.Id,
                    prevSyncRevision, metadataResponse.SyncRevision, metadataResponse.MaxRevision,
                    metadataResponse.Customers.Length,
                    metadataResponse.Streets.Length);

                // Enqueued before the connection is added to the work queue, so the download step
                // finds a response for this item.
                this.MetadataResponses.Enqueue((metadataResponse, databaseId));

                this.activeConnections.Add(this, this.cancellationToken);
            }

            /// <summary>
            /// Despite the name, this checks only the cancellation token; it does not check
            /// Dispose.
            /// </summary>
            private void ExecuteIfNotDisposed(Action action) {
                if (action == null) {
                    throw new ArgumentNullException(nameof(action));
                }

                if (this.cancellationToken.IsCancellationRequested) {
                    return;
                }

                action();
            }

            private void ExecuteIfNotDisposed(Func<Task> action) {
                if (action == null) {
                    throw new ArgumentNullException(nameof(action));
                }

                if (this.cancellationToken.IsCancellationRequested) {
                    return;
                }

                // The returned task is not awaited, so this returns once the call first yields.
                action();
            }

            /// <summary>
            /// Writes a failure message only when its exception type differs from the previous
            /// failure's. Example: two BrarovoCommunicationExceptions in a row are logged once, a
            /// following ProtoException is logged, and a success resets the sequence.
            /// </summary>
            private void Log(Action<string> write, Exception exception, string messageFormat, params object[] args) {
                var description = string.Format(messageFormat, args);
                var exceptionType = exception.GetType();

                if (exceptionType == this.lastExceptionType) {
                    return;
                }

                this.lastExceptionType = exceptionType;
                write(description);
            }

            /// <summary>
            /// Retries the metadata call after RemoteServiceBase.RepeatCallDelay, unless the token
            /// is cancelled first.
            /// </summary>
            internal void ScheduleRemoteServiceCallAttempt() {
                Task.Delay(RemoteServiceBase.RepeatCallDelay, this.cancellationToken)
                    .ContinueWith(_ => this.ExecuteIfNotDisposed(this.CallRemoteService), this.cancellationToken);
            }

            /// <summary>
            /// Runs the next metadata call on the thread pool without delay.
            /// </summary>
            internal void RequestNextMetadataImmediate() {
                Task.Run(() => this.ExecuteIfNotDisposed(this.CallRemoteService), this.cancellationToken);
            }

            /// <summary>
            /// With no stored sync state the request starts at StartRevision.
            /// </summary>
            private MetadataRequest CollectMetadataRequest() {
                var syncState = this.entitiesStorage.GetSyncState(this.Agent.Id);
                return new MetadataRequest {
                    Revision = syncState?.SyncRevision ?? StartRevision,
                    DatabaseId = syncState?.DatabaseId ?? Guid.Empty,
                };
            }
        }
    }
}
