using System;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Sync
{
    internal sealed partial class StateSynchronizationClient<TService, TState, TRevision>
    {
        private sealed partial class ServerConnection
        {
            /// <summary>
            /// One long-polling request to the server agent. An answer is applied and the next
            /// request goes out at once; a failure schedules another attempt after
            /// <see cref="RemoteServiceBase.RepeatCallDelay"/>.
            /// </summary>
            private void CallRemoteService()
            {
                var serverAddress = networkingService.GetAgentAddress(Agent);
                if (serverAddress == null)
                {
                    log.InfoFormat("Cannot get “{0}” from {1} ({2}): server has no address", typeof(TState).Name, Agent.Id, Agent.Name);
                    ScheduleRemoteServiceCallAttempt();
                    return;
                }

                var requestProperties = CollectRequestProperties();
                var clientRevision = revision;
                serviceCaller.CallRemoteService<TService, TState>(serverAddress,
                        service => clientBehaviour.Method(service, requestProperties, clientRevision), cancellationToken)
                    .ContinueWith(task => ExecuteIfNotDisposed(() => ProcessAnswer(task, serverAddress)), cancellationToken);
            }

            private void ProcessAnswer(Task<TState> task, string serverAddress)
            {
                if (task.IsCanceled)
                    return;

                if (!task.IsFaulted)
                {
                    lastExceptionType = null;
                    revision = clientBehaviour.HandleStateChange(Agent, task.Result, log);
                    Task.Run(() => ExecuteIfNotDisposed(CallRemoteService), cancellationToken);
                    return;
                }

                var exception = RemoteServiceBase.GetSingleInnerExceptionOrThrow(task.Exception, log);
                switch (exception)
                {
                    case OperationCanceledException _:
                        return;
                    case TimeoutException _:
                        // The server held the request without news: ask again at once.
                        Task.Run(() => ExecuteIfNotDisposed(CallRemoteService), cancellationToken);
                        return;
                    case OperationFaultException<RmsServerRevisionMismatch> rmsRevisionMismatch:
                        // The server answers only clients that have its back-office data: ask for
                        // the exchange and try again later.
                        Log(log.Info, exception, "“{0}” from {1} waits on rms server revision {2} (client has {3})",
                            typeof(TState).Name, Agent.Id, rmsRevisionMismatch.Detail.ServerRevision, rmsRevisionMismatch.Detail.ClientRevision);
                        rmsEntitiesExchangeService.NotifyAgentHasUpdates(Agent, rmsRevisionMismatch.Detail.ServerRevision);
                        break;
                    case OperationFaultException fault:
                        Log(log.Info, exception, "Cannot get “{0}” from {1}: {2}", typeof(TState).Name, Agent.Id, fault.Reason);
                        break;
                    case BrarovoCommunicationException _:
                        Log(log.Debug, exception, "Error while getting “{0}” from {1} at {2}: {3}", typeof(TState).Name, Agent.Id, serverAddress, exception.Message);
                        networkingService.InvalidateAgentAddress(Agent, serverAddress);
                        break;
                    default:
                        log.Error($"Unexpected error while getting “{typeof(TState).Name}” from {Agent.Id}", exception);
                        break;
                }

                ScheduleRemoteServiceCallAttempt();
            }
        }
    }
}
