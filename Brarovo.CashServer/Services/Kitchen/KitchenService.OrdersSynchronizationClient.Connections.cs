/*
 * Keeps this main cash's kitchen-order links to adjacent main cash servers in step, with all
 * shared state guarded by syncObj. UpdateRemoteKitchenServers matches serverConnections against
 * the agents currently reported, drops links and remote orders of agents that are gone, and
 * connects new ones. A connect opens a synchronization session on the remote kitchen service;
 * after that, GetUpdates repeatedly asks for orders changed since the connection's revision.
 * Failures are sorted by fault type: retry later as Disconnected or Paused, reset and reconnect,
 * wait for the rms server revision, remove the link, or rethrow. A timer tick and
 * UpdateRmsServerRevisionMismatches resume the suspended links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.OrdersExchange;
using Brarovo.CashServer.OrdersExchange.Contracts.Kitchens;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Synchronization;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Src;

namespace Brarovo.CashServer.Services.Kitchen
{
    partial class KitchenService
    {
        #region Impl

        private sealed partial class MainCashKitchenService : IKitchenServiceInstance
        {
            #region Orders synchronization client

            private sealed partial class OrdersSynchronizationClient : IDisposable
            {
                /// <summary>
                /// Brings serverConnections in line with the agents now reported as adjacent main
                /// cashes: stale links are removed and disposed, orders of unavailable servers are
                /// deleted, and links for newly seen agents are created, registered and connected.
                /// </summary>
                private void UpdateRemoteKitchenServers()
                {
                    lock (syncObj)
                    {
                        // Once the client is disposed or cancelled, no links are created or
                        // removed.
                        if(disposed || cancellationToken.IsCancellationRequested) return;

                        // Materialized once, so Contains, Except and the log all see the same
                        // agent set.
                        var availableServers = mainCashService.GetAdjacentMainCashAgents().ToArray();
                        LogAvailableServers(availableServers);

                        // ToArray snapshots the stale links first, because RemoveConnection
                        // removes entries from serverConnections and that cannot happen while the
                        // dictionary is being enumerated.
                        serverConnections.Values
                            .Where(connection => !availableServers.Contains(connection.Agent))
                            .ToArray()
                            .ForEach(deletedConnection => RemoveConnection(deletedConnection, "Server's agent isn't main cash."));

                        //Add new servers
                        var addedServers = availableServers
                            .Except(serverConnections.Values
                                .Select(client => client.Agent))
                            .Select(agent => new ServerConnection(networkingService, agent, cancellationToken))
                            .ToArray();

                        // Works from the orders' RemoteMainCashId rather than from
                        // serverConnections, so orders of servers that never had a link here are
                        // deleted too.
                        DeleteRemoteOrdersForNotAvailableServers(availableServers);

                        // Links must be in the map before connecting: a connect with no address
                        // calls ScheduleConnectionAttempt at once, and that method ignores links
                        // missing from serverConnections, which would leave the link never
                        // retried.
                        addedServers.ForEach(addedConnection => serverConnections.Add(addedConnection.ServerId, addedConnection));
                        addedServers.ForEach(ConnectClientToServer);
                    }
                }

                /// <summary>
                /// Groups the stored remote orders by source server and deletes every group whose
                /// server id is not among the available agents. Example: available ids {A, B},
                /// orders from A, C and C; the two C orders are deleted and the log reports 2.
                /// </summary>
                private void DeleteRemoteOrdersForNotAvailableServers(IAgent[] availableServers)
                {
                    var agentIds = availableServers.ToHashSet(x => x.Id);
                    var ordersToDelete = kitchenOrdersByRemoteId.Values.GroupBy(x => x.RemoteMainCashId)
                        .Where(y => !agentIds.Contains(y.Key))
                        .SelectMany(o => o).ToArray();

                    // With nothing to delete, neither the log line nor the delete call runs.
                    if(ordersToDelete.Length != 0)
                    {
                        log.Debug($"Deleting {ordersToDelete.Length} remote orders.");
                        DeleteRemoteKitchenOrders(ordersToDelete);
                    }
                }

                /// <summary>
                /// Timer callback: retries connections that are disconnected or paused once
                /// RepeatingAttemptWaitingTimeSeconds have passed since LastConnectionAttempt. The
                /// time is taken once so both passes compare against the same moment.
                /// </summary>
                // The wait before a failed link is retried; one minute, the retry timer's period (a choice).
                private const int RepeatingAttemptWaitingTimeSeconds = 60;

                /// <summary>
                /// Disconnected links start a whole new session, while Paused links keep their
                /// session and only poll again. Example: a link that failed 59 seconds before the
                /// tick is skipped and is retried on a later tick.
                /// </summary>
                private void RepeatConnectionAttempt(object sender, ElapsedEventArgs args)
                {
                    lock (syncObj)
                    {
                        var now = TimeStamp.Now();

                        if(disposed || cancellationToken.IsCancellationRequested) return;

                        // ConnectClientToServer sets Connecting and RepeatGetUpdates sets
                        // WaitingForUpdates, so a link taken here is not taken again by the next
                        // tick while its call is still running.
                        RepeatConnectionAttempt(ConnectionState.Disconnected, ConnectClientToServer, x => x.SecondsSinceLastConnectionAttempt(now) >= RepeatingAttemptWaitingTimeSeconds);
                        RepeatConnectionAttempt(ConnectionState.Paused, RepeatGetUpdates, x => x.SecondsSinceLastConnectionAttempt(now) >= RepeatingAttemptWaitingTimeSeconds);
                    }
                }

                /// <summary>
                /// Selects the links in suspendedState that pass the caller's filter and runs
                /// connectMethod on each; ToArray fixes the selection before connectMethod changes
                /// any link's state.
                /// </summary>
                private void RepeatConnectionAttempt(ConnectionState suspendedState, Action<ServerConnection> connectMethod, Func<ServerConnection, bool> filter)
                {
                    serverConnections.Values
                        .Where(client => client.State == suspendedState)
                        .Where(filter)
                        .ToArray()
                        .ForEach(connectMethod);
                }

                /// <summary>
                /// Moving the link out of Paused or WaitingForRmsServer before polling keeps later
                /// timer and rms passes from picking it again while this request runs.
                /// </summary>
                private void RepeatGetUpdates(ServerConnection serverConnection)
                {
                    serverConnection.SetWaitingForUpdates();
                    GetUpdates(serverConnection);
                }

                /// <summary>
                /// Opens a synchronization session on the remote server. A missing address counts
                /// as a failed attempt: the link goes Disconnected with a new timestamp and the
                /// timer retries it.
                /// </summary>
                private void ConnectClientToServer(ServerConnection serverConnection)
                {
                    var serverAddress = serverConnection.Address;
                    if(serverAddress == null)
                    {
                        log.InfoFormat("Cannot connect to {0}: server has no address", serverConnection);
                        ScheduleConnectionAttempt(serverConnection);
                        return;
                    }

                    // Taken before the call is made; after a RevisionMismatch these infos have
                    // just been reset, so the server receives the reset set.
                    var entityCheckInfos = GetEntityCheckInfos(serverConnection);

                    serverConnection.SetConnecting();

                    // Bound to the link's own token, so cancelling that link stops both the call
                    // and the success continuation below.
                    var connectTask = serviceCaller.CallRemoteService<IRemoteKitchenService, SynchronizationSessionInfo>(serverAddress, service =>
                        service.ConnectToSynchronizationSession(serverConnection.ServerId, entityCheckInfos),
                        serverConnection.CancellationToken);

                    // Runs only when the call succeeded, on the thread pool; GetResult returns the
                    // session info. An error inside ProcessConnectedClient is only logged, and no
                    // retry is scheduled for it.
                    connectTask.ContinueWith(sessionInfo =>
                        {
                            try
                            {
                                ProcessConnectedClient(serverConnection, sessionInfo.GetAwaiter().GetResult());
                            }
                            catch(Exception ex)
                            {
                                log.Error("Error when getting kitchen session", ex);
                            }
                        },
                        serverConnection.CancellationToken,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.Default);
                    // Faulted calls go to ProcessConnectionError; whatever that rethrows is
                    // forwarded to mainThreadDispatcher.
                    connectTask.HandleExceptions(aggregateException => ProcessConnectionError(serverConnection, serverAddress, aggregateException)).RethrowExceptionToMainThread(mainThreadDispatcher);
                }

                /// <summary>
                /// Asks the server for orders changed after CurrentSyncRevision within the current
                /// session. A missing address pauses the link instead of dropping its session.
                /// </summary>
                private void GetUpdates(ServerConnection serverConnection)
                {
                    var serverAddress = serverConnection.Address;
                    if(serverAddress == null)
                    {
                        log.InfoFormat("Cannot get updates from {0}: server has no address", serverConnection);
                        ScheduleGetUpdatesAttempt(serverConnection);
                        return;
                    }

                    // The local rms revision goes with the request so the server can report
                    // RmsServerRevisionMismatch when this side is behind.
                    var rmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision;
                    var updatesTask = serviceCaller.CallRemoteService<IRemoteKitchenService, RemoteKitchenOrder[]>(serverAddress, service =>
                        service.GetUpdatedOrders(serverConnection.CurrentSyncRevision, serverConnection.SessionId, rmsServerRevision),
                        serverConnection.CancellationToken);
                    // Unlike the connect path, a failure while applying updates pauses the link
                    // for a timed retry.
                    updatesTask.ContinueWith(updates =>
                        {
                            try
                            {
                                ProcessUpdates(serverConnection, updates.GetAwaiter().GetResult());
                            }
                            catch(Exception ex)
                            {
                                log.Error("Error when getting kitchen orders", ex);
                                lock (syncObj)
                                {
                                    // The retry is skipped once the client or this link has been
                                    // cancelled, so a disposed link is not revived.
                                    if(!disposed && !cancellationToken.IsCancellationRequested && !serverConnection.CancellationToken.IsCancellationRequested)
                                        ScheduleGetUpdatesAttempt(serverConnection);
                                }
                            }
                        },
                        serverConnection.CancellationToken,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.Default).RethrowExceptionToMainThread(mainThreadDispatcher);
                    // Faulted polls go to ProcessUpdateError; unexpected errors reach the main
                    // thread dispatcher.
                    updatesTask.HandleExceptions(aggregateException => ProcessUpdateError(serverConnection, serverAddress, aggregateException)).RethrowExceptionToMainThread(mainThreadDispatcher);
                }

                /// <summary>
                /// Unwraps the single inner exception and checks the fault types in order.
                /// Cancellation is ignored. Types not matched here leave the lock and are rethrown
                /// as the original AggregateException.
                /// </summary>
                private void ProcessConnectionError(ServerConnection serverConnection, string serverAddress, AggregateException aggregateException)
                {
                    var exception = RemoteServiceBase.GetSingleInnerExceptionOrThrow(aggregateException, log);

                    lock (syncObj)
                    {
                        if(disposed || cancellationToken.IsCancellationRequested) return;
                        // A link that was removed or cancelled while its call was running must not
                        // be rescheduled.
                        if(serverConnection.CancellationToken.IsCancellationRequested) return;

                        if(exception is OperationCanceledException) return;

                        // The address reached a different server, so it is invalidated for this
                        // agent before the timed retry, letting the next attempt use another
                        // address.
                        var serverIdMismatch = exception as OperationFaultException<ServerIdMismatch>;
                        if(serverIdMismatch != null)
                        {
                            log.WarnFormat("Cannot connect to {0}: wrong destination ({1})", serverConnection, serverIdMismatch.Detail.ActualServerId);
                            networkingService.InvalidateAgentAddress(serverConnection.Agent, serverAddress);
                            ScheduleConnectionAttempt(serverConnection);
                            return;
                        }

                        var serviceUnavailable = exception as OperationFaultException<ServiceUnavailable>;
                        if(serviceUnavailable != null)
                        {
                            log.InfoFormat("Cannot connect to {0}: {1}", serverConnection, serviceUnavailable.Reason);
                            ScheduleConnectionAttempt(serverConnection);
                            return;
                        }

                        // The link is removed without retry; it returns only if a later
                        // UpdateRemoteKitchenServers still lists the agent, since Except then sees
                        // it as new.
                        var serviceDisabled = exception as OperationFaultException<ServiceDisabled>;
                        if(serviceDisabled != null)
                        {
                            RemoveConnection(serverConnection, serviceDisabled.Reason);
                            return;
                        }

                        // The local copy of this server's orders is inconsistent: all of them are
                        // deleted, check infos are reset and a fresh session is requested at once
                        // rather than on the timer.
                        var revisionMismatch = exception as OperationFaultException<RevisionMismatch>;
                        if(revisionMismatch != null)
                        {
                            log.ErrorFormat("Synchronization distortion detected. {0} (order {1}, server revision {2}, client revision {3}).",
                                revisionMismatch.Reason,
                                revisionMismatch.Detail.OrderId,
                                revisionMismatch.Detail.ServerRevision,
                                revisionMismatch.Detail.ClientRevision);

                            var deletedOrders = kitchenOrdersByRemoteId.Values.Where(kitchenOrder => kitchenOrder.RemoteMainCashId == serverConnection.ServerId).ToArray();
                            DeleteRemoteKitchenOrders(deletedOrders);
                            serverConnection.ResetEntityCheckInfos();

                            serverConnection.SetDisconnected();
                            ConnectClientToServer(serverConnection);
                            return;
                        }

                        var communicationException = exception as BrarovoCommunicationException;
                        // Transport failures, meaning communication exceptions that are not fault
                        // contracts, and timeouts invalidate the address and wait for the timer.
                        // Fault types not handled above fall through to the rethrow.
                        if((communicationException != null && !(communicationException is OperationFaultException)) || exception is TimeoutException)
                        {
                            log.DebugFormat("Cannot connect to {0}: {1}", serverConnection, exception.Message);
                            networkingService.InvalidateAgentAddress(serverConnection.Agent, serverAddress);

                            ScheduleConnectionAttempt(serverConnection);
                            return;
                        }
                    }

                    // Пробрасываем этот фейл на уровень выше, потому что это какой-то неожиданный вид ошибки
                    throw ExceptionHelper.PrepareForRethrow(aggregateException);
                }

                /// <summary>
                /// Marks the link Disconnected and stamps the attempt time so the timer reconnects
                /// it after the wait; links no longer in serverConnections are left untouched.
                /// </summary>
                private void ScheduleConnectionAttempt(ServerConnection serverConnection)
                {
                    if(!serverConnections.ContainsKey(serverConnection.ServerId))
                        return;

                    serverConnection.SetDisconnected();
                    serverConnection.LastConnectionAttempt = TimeStamp.Now();
                }

                /// <summary>
                /// Paused keeps the session, so the timer resumes polling through RepeatGetUpdates
                /// instead of reconnecting.
                /// </summary>
                private void ScheduleGetUpdatesAttempt(ServerConnection serverConnection)
                {
                    if(!serverConnections.ContainsKey(serverConnection.ServerId))
                        return;

                    serverConnection.SetPaused();
                    serverConnection.LastConnectionAttempt = TimeStamp.Now();
                }

                /// <summary>
                /// Example: the server needs rms revision 15. With a local revision of 15 or more,
                /// polling resumes at once; with 12, the link waits with 15 recorded and the rms
                /// exchange is notified, and a later UpdateRmsServerRevisionMismatches(15) resumes
                /// it.
                /// </summary>
                private void ProcessRmsServerRevisionMismatch(ServerConnection serverConnection, int requiredRmsServerRevision)
                {
                    if(!serverConnections.ContainsKey(serverConnection.ServerId))
                        return;

                    var currentRmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision;
                    if(currentRmsServerRevision >= requiredRmsServerRevision)
                    {
                        log.InfoFormat("Rms server revision is already {0}, immediately get updates from {1}", currentRmsServerRevision, serverConnection);
                        GetUpdates(serverConnection);
                    }
                    else
                    {
                        serverConnection.SetWaitingForRmsServer(requiredRmsServerRevision);
                        serverConnection.LastConnectionAttempt = TimeStamp.Now();
                        //send request to rms to exchange data
                        rmsEntitiesExchangeService.NotifyAgentHasUpdates(serverConnection.Agent, requiredRmsServerRevision);
                    }
                }

                /// <summary>
                /// Same order of checks as the connect path, but most outcomes keep the session: a
                /// timeout polls again, an expired session reconnects, and transport or
                /// availability errors pause the link. Unmatched types rethrow the unwrapped
                /// exception.
                /// </summary>
                private void ProcessUpdateError(ServerConnection serverConnection, string serverAddress, AggregateException aggregateException)
                {
                    var exception = RemoteServiceBase.GetSingleInnerExceptionOrThrow(aggregateException, log);

                    lock (syncObj)
                    {
                        if(disposed || cancellationToken.IsCancellationRequested) return;
                        if(serverConnection.CancellationToken.IsCancellationRequested) return;

                        if(exception is OperationCanceledException) return;
                        // A timeout does not invalidate the address or pause the link; the last
                        // response is updated and a new request is sent at once.
                        if(exception is TimeoutException)
                        {
                            serverConnection.UpdateLastResponse();

                            GetUpdates(serverConnection);
                            return;
                        }

                        // Unlike RevisionMismatch, the stored orders are kept; only a new session
                        // is opened, immediately.
                        var syncSessionMismatch = exception as OperationFaultException<SynchronizationSessionMismatch>;
                        if(syncSessionMismatch != null)
                        {
                            log.DebugFormat("Synchronization session {0} is expired. Connecting to new session {1} on server {2}...",
                                syncSessionMismatch.Detail.ClientSessionId,
                                syncSessionMismatch.Detail.ServerSessionId,
                                serverConnection);
                            serverConnection.SetDisconnected();
                            ConnectClientToServer(serverConnection);
                            return;
                        }

                        var serviceUnavailable = exception as OperationFaultException<ServiceUnavailable>;
                        if(serviceUnavailable != null)
                        {
                            log.InfoFormat("Cannot get updates from {0}: {1}", serverConnection, serviceUnavailable.Reason);
                            ScheduleGetUpdatesAttempt(serverConnection);
                            return;
                        }

                        var serviceDisabled = exception as OperationFaultException<ServiceDisabled>;
                        if(serviceDisabled != null)
                        {
                            //we won't try to reconnect
                            RemoveConnection(serverConnection, serviceDisabled.Reason);
                            return;
                        }

                        // The server is ahead of the local rms data, so polling waits until the
                        // local rms revision catches up.
                        var rmsRevisionMismatch = exception as OperationFaultException<RmsServerRevisionMismatch>;
                        if(rmsRevisionMismatch != null)
                        {
                            var detail = rmsRevisionMismatch.Detail;
                            log.InfoFormat("Synchronization blocked by rms server revision mismatch. Rms server revision on server {0}, on client {1}. Server: {2}",
                                detail.ServerRevision,
                                detail.ClientRevision,
                                serverConnection);
                            ProcessRmsServerRevisionMismatch(serverConnection, detail.ServerRevision);
                            return;
                        }

                        var communicationException = exception as BrarovoCommunicationException;
                        // Timeouts were handled earlier, so only non-fault communication errors
                        // reach this branch; they invalidate the address and pause the link.
                        if(communicationException != null && !(communicationException is OperationFaultException))
                        {
                            log.DebugFormat("Error while waiting updates from {0}: {1}", serverConnection, exception.Message);
                            networkingService.InvalidateAgentAddress(serverConnection.Agent, serverAddress);
                            ScheduleGetUpdatesAttempt(serverConnection);
                            return;
                        }
                    }

                    // Пробрасываем этот фейл на уровень выше, потому что это какой-то неожиданный вид ошибки
                    throw ExceptionHelper.PrepareForRethrow(exception);
                }

                /// <summary>
                /// Called under syncObj; the link is taken out of the map before Dispose, so
                /// scheduling methods called later ignore it.
                /// </summary>
                private void RemoveConnection(ServerConnection serverConnection, string reason)
                {
                    log.DebugFormat("Disable synchronization with {0}: {1}", serverConnection, reason);
                    serverConnections.Remove(serverConnection.ServerId);
                    serverConnection.Dispose();
                }

                /// <summary>
                /// Writes either a single line for no servers or a count followed by one line per
                /// agent with its id, name and comma-joined addresses.
                /// </summary>
                private void LogAvailableServers(ICollection<IAgent> availableServers)
                {
                    if(availableServers.Count == 0)
                    {
                        log.Debug("There are no available kitchen servers");
                    }
                    else
                    {
                        log.DebugFormat("Available kitchen servers ({0}):{1}{2}",
                            availableServers.Count,
                            Environment.NewLine,
                            availableServers.Select(agent => $"- {agent.Id} ({agent.Name}) {agent.Addresses.Join(", ")}").Join(Environment.NewLine)
                        );
                    }
                }

                /// <summary>
                /// Resumes every link waiting for an rms revision now reached. Example: links
                /// needing 10 and 15 with rmsServerRevision 12; only the first polls again.
                /// </summary>
                private void UpdateRmsServerRevisionMismatches(int rmsServerRevision)
                {
                    lock(syncObj)
                    {
                        if(disposed || cancellationToken.IsCancellationRequested) return;

                        RepeatConnectionAttempt(ConnectionState.WaitingForRmsServer, RepeatGetUpdates, client => client.RequiredRmsServerRevision <= rmsServerRevision);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
