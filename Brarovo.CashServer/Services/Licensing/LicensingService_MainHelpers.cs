/*
 * Holds the helpers and remote endpoints behind the licensing service's seat handling. Before any
 * new seat is obtained, ExecuteWithLimitCheck compares the seats counted from neighbours and local
 * plural entries with the licensed maximum, and rejected responses become
 * InsufficientLicenseException. Neighbours call GetLicenseUsageRating and then TransferConnections
 * to take idle singular seats from this terminal. Each change to the seat collections goes through
 * OnLicenseUsageChanged, which rebuilds the usage state with CollectLicenseUsage and publishes it
 * to the listening server. The listening server answers the long-polling ListenLicenseUsage calls.
 * Remote entry points refuse work until Init has finished and after disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Licensing.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Common;
using Brarovo.Common.Licensing;
using Brarovo.Framework.Common;
using Brarovo.Licensing.Client;

namespace Brarovo.CashServer.Services.Licensing
{
    internal sealed partial class LicensingService
    {
        /// <summary>
        /// Only the disposed flag is checked, so calls made before Init pass here; the remote
        /// endpoints use CheckRemoteCallConditions to cover that case.
        /// </summary>
        private void CheckNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(LicensingService));
            }
        }

        /// <summary>
        /// Refuses without calling func when any module is unavailable or already at its limit.
        /// Distinct seat ids across neighbours plus local plural seats are compared with the
        /// licensed maximum. Example: a limit of 3, two neighbour seats and one local seat gives
        /// Locked.
        /// </summary>
        private GetConnectionsResponse ExecuteWithLimitCheck(Func<GetConnectionsResponse> func, params int[] moduleIds)
        {
            var now = DateTime.Now;
            foreach (var moduleId in moduleIds)
            {
                // The first module whose status is not Obtained (for example NotEnabled) ends the
                // loop and is named as the rejected module; modules after it are not checked.
                var (number, status) = licenseClient.GetMaxAllowedConnections(moduleId, now);
                if (status != GetConnectionsResponse.ResponseStatus.Obtained)
                {
                    return new GetConnectionsResponse(status, moduleId);
                }

                // Distinct makes a seat id reported by several neighbours count once. Example:
                // neighbours A and B both list connection X for module 5, so used is 1, not 2.
                var used = neighbours.SelectMany(pair => pair.Value.Modules).Where(moduleUsage => moduleUsage.ModuleId == moduleId).SelectMany(moduleUsage => moduleUsage.ConnectionIds).Distinct().Count();
                // Local singular seats are not added, since the license client keeps its own count
                // of them.
                if (!SingularModuleIds.Contains(moduleId))
                {
                    used += pluralModuleConnections.Count(info => info.ModuleId == moduleId);
                }

                // Reaching the limit is already enough to refuse, because the requested seat would
                // go past it.
                if (used >= number)
                {
                    return new GetConnectionsResponse(GetConnectionsResponse.ResponseStatus.Locked, moduleId);
                }
            }

            // The license client's own request runs only after every module has passed, so no seat
            // is obtained for part of a request this check rejects.
            return func();
        }

        private static InsufficientLicenseException InsufficientLicenseException(GetConnectionsResponse rejectedResponse)
        {
            return new InsufficientLicenseException(rejectedResponse.RejectedModuleId, Convert(rejectedResponse.Status));
        }

        /// <summary>
        /// Obtained has no case and falls to the default throw, so this is meant only for responses
        /// a caller has already found rejected.
        /// </summary>
        private static RejectReason Convert(GetConnectionsResponse.ResponseStatus status)
        {
            switch (status)
            {
                case GetConnectionsResponse.ResponseStatus.Rejected:
                    return RejectReason.NotEnough;
                case GetConnectionsResponse.ResponseStatus.NotEnabled:
                    return RejectReason.NotEnabled;
                case GetConnectionsResponse.ResponseStatus.Locked:
                    return RejectReason.Locked;
                default:
                    throw new InvalidEnumArgumentException(nameof(status), (int) status, typeof(GetConnectionsResponse.ResponseStatus));
            }
        }

        /// <summary>
        /// Delivery list wins whenever it is enabled for login and module 400 is present. Otherwise
        /// the routine decides: FastFood gives PRE_ORDER, TableService follows the cafe setup's
        /// TABLES or SCHEMA choice and falls back to PRE_ORDER, and any other routine throws.
        /// </summary>
        public BlockPageType BlockPage
        {
            get
            {
                if (configService.CashServerConfig.ShowDeliveryListOnLogin && IsDeliveryEnabled)
                {
                    return BlockPageType.DELIVERY_LIST;
                }

                switch (configService.Routine)
                {
                    case CashServerRoutine.FastFood:
                        return BlockPageType.PRE_ORDER;
                    case CashServerRoutine.TableService:
                        if (Equals(configService.CafeSetup.Instance.BlockPageType, Brarovo.Data.BlockPageType.TABLES))
                        {
                            return BlockPageType.TABLE_LIST;
                        }

                        if (Equals(configService.CafeSetup.Instance.BlockPageType, Brarovo.Data.BlockPageType.SCHEMA))
                        {
                            return BlockPageType.SCHEMA;
                        }

                        return BlockPageType.PRE_ORDER;
                    default:
                        throw new UnsupportedEnumValueException<CashServerRoutine>(nameof(configService.Routine), configService.Routine);
                }
            }
        }

        public string GetLicenseExtensionData(string moduleId)
        {
            Log.DebugFormat("GetLicenseExtensionData called for moduleId='{0}' — not yet supported by license server.", moduleId);
            return null;
        }

        #region ILicenseTransferService implementation

        /// <summary>
        /// Offers only this terminal's singular seats that no one is currently using, each with its
        /// idle time, so the caller can pick the one idle longest.
        /// </summary>
        public AvailableModuleInfo[] GetLicenseUsageRating(Guid serverId, int[] moduleIds)
        {
            if (moduleIds == null)
            {
                throw new ArgumentNullException(nameof(moduleIds));
            }

            if (moduleIds.Length == 0)
            {
                throw new ArgumentException("Module ids is empty.");
            }

            // Duplicates are refused because the join below would emit the same seat once per
            // repeated id.
            if (moduleIds.HasDuplicates())
            {
                throw new ArgumentException("Module ids has duplicates: " + moduleIds.Select(id => id.ToString()).Join(", "), nameof(moduleIds));
            }

            lock (syncObj)
            {
                // The server id must equal this terminal's agent id, so a request that reached the
                // wrong terminal fails instead of offering that terminal's seats.
                CheckRemoteCallConditions(serverId);

                // Seats come from the license client, not the local map. A held singular seat with
                // no local entry counts as unused and gets TimeSpan.MaxValue from GetIdleTimeFor,
                // so it is preferred over any tracked seat.
                return licenseClient.GetObtainedConnections()
                    .Where(connection => SingularModuleIds.Contains(connection.ModuleId))
                    .Where(connection => !HasUsedSingularModuleConnection(connection.ModuleId))
                    .Join(
                        moduleIds,
                        connection => connection.ModuleId,
                        moduleId => moduleId,
                        (connection, moduleId) => new AvailableModuleInfo { ModuleId = moduleId, ConnectionId = connection.ConnectionId, IsLocal = connection.IsLocal, IdleTime = GetIdleTimeFor(moduleId) }
                    )
                    .ToArray();
            }
        }

        public void TransferConnections(Guid serverId, Guid clientId, ConnectionTransferInfo[] transferInfos)
        {
            if (clientId == Guid.Empty)
            {
                throw new ArgumentException("Agent id is empty.", nameof(clientId));
            }

            if (transferInfos == null)
            {
                throw new ArgumentNullException(nameof(transferInfos));
            }

            if (transferInfos.Length == 0)
            {
                throw new ArgumentException("Transfer infos is empty.");
            }

            // Only singular seats can move; the error names the first plural module id found.
            if (!transferInfos.All(info => SingularModuleIds.Contains(info.ModuleId)))
            {
                throw new ArgumentOutOfRangeException(nameof(transferInfos), transferInfos.Select(i => i.ModuleId).First(id => !SingularModuleIds.Contains(id)), "Plural connection transfer isn't supported.");
            }

            lock (syncObj)
            {
                CheckRemoteCallConditions(serverId);

                // Seats that became used since the rating was sent are filtered out again, so an
                // active seat is never given away.
                var connectionsToDelete = transferInfos
                    .Where(info => !HasUsedSingularModuleConnection(info.ModuleId))
                    .Join(
                        licenseClient.GetObtainedConnections(),
                        x => x.ConnectionId,
                        x => x.ConnectionId,
                        (_, connectionInfo) => connectionInfo
                    )
                    .ToArray();
                // Nothing is deleted or published when every requested seat is in use or no longer
                // held here.
                if (connectionsToDelete.Length == 0)
                {
                    return;
                }

                Log.DebugFormat(
                    "Deleted {0} license connections, which where transferred to terminal {1}: {2}",
                    connectionsToDelete.Length, clientId, connectionsToDelete.Select(id => id.ConnectionId.ToString()).Join(", "));

                // The seats are deleted from the license client first, then dropped from the local
                // map by module id, and only then is the new state published.
                licenseClient.DeleteObtainedConnections(connectionsToDelete);

                // These entries all have a zero reference count, because seats in use were
                // filtered out above.
                connectionsToDelete.ForEach(info => singularModuleConnections.Remove(info.ModuleId));

                OnLicenseUsageChanged();
            }
        }

        #endregion

        public Brarovo.CashServer.Services.Licensing.ServiceContracts.LicenseUsageInfo ListenLicenseUsage(Guid clientRevision, RequestProperties requestProperties)
        {
            // No server id is checked here, so any neighbour that knows the address may listen.
            CheckRemoteCallConditions();

            // ListeningServerBehaviour makes this task complete at once for a stale revision; for
            // a current revision it completes at the next OnNext.
            var task = (Task<LicenseUsageInfo>)listeningServer.GetCurrentState(clientRevision, requestProperties);

            try
            {
                // Blocks until a state change or shutdown. Cancellation turns into
                // ServiceUnavailable, and the task's later fault is observed so it is not reported
                // as unobserved.
                task.Wait(listeningServerCts.Token);
                return task.Result;
            }
            catch (AggregateException e)
            {
                // A fault of the state task is passed to TranslateAggregateException instead of
                // leaving the AggregateException wrapped.
                throw TranslateAggregateException(e);
            }
            catch (OperationCanceledException)
            {
                task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                throw FaultException(new ServiceUnavailable(), "Service is shutting down");
            }
        }

        /// <summary>
        /// Both seat collections are read without taking the lock, so each caller shown here calls
        /// it while holding syncObj.
        /// </summary>
        private LicenseUsageInfo CollectLicenseUsage()
        {
            // Each plural module gives one entry listing all its seat ids, used or idle. Example:
            // two seats of module 5 give one entry with two ids.
            var pluralInfo = pluralModuleConnections
                .GroupBy(info => info.ModuleId, info => info.ConnectionId)
                .Select(connections => new ModuleUsageInfo { ModuleId = connections.Key, ConnectionIds = connections.ToArray() });

            // Singular modules report the connection id the license client holds for them, whether
            // in use or not.
            var singularInfo = singularModuleConnections.Keys.Join(
                licenseClient.GetObtainedConnections(),
                id => id,
                info => info.ModuleId,
                (moduleId, info) => new ModuleUsageInfo { ModuleId = moduleId, ConnectionIds = new[] { info.ConnectionId } });

            // If no seats are held this array is empty, which neighbours read as the terminal
            // holding nothing and remove it from their maps.
            var modules = pluralInfo.Concat(singularInfo).ToArray();
            // Every collection gets a new revision, so neighbours always see a change after each
            // notification.
            var revision = Guid.NewGuid();
            return new LicenseUsageInfo { Modules = modules, Revision = revision };
        }

        #region Notifications

        private void OnLicenseUsageChanged()
        {
            var licenseUsageInfo = CollectLicenseUsage();
            // Publishing with the new revision completes the ListenLicenseUsage calls that are
            // waiting on the previous one.
            listeningServer.OnNext(licenseUsageInfo, licenseUsageInfo.Revision);
        }

        #endregion

        #region Common method checks

        /// <summary>
        /// This runs both inside and outside the lock; initialized is volatile, so a listener on
        /// another thread sees it once Init sets it last.
        /// </summary>
        private void CheckRemoteCallConditions()
        {
            if (!initialized)
            {
                throw FaultException(new ServiceUnavailable(), "Service is not ready yet. Try again later...");
            }

            if (disposed)
            {
                throw FaultException(new ServiceUnavailable(), "Service has already been disposed.");
            }
        }

        private void CheckRemoteCallConditions(Guid serverId)
        {
            CheckRemoteCallConditions();

            // Both ids are returned, so the caller can see that it reached a different terminal
            // than it meant to.
            if (serverId != agentId)
            {
                throw FaultException(new ServerIdMismatch { ActualServerId = agentId, ClientExpectedServerId = serverId });
            }
        }

        #endregion

        #region Singular connections helpers

        private bool HasUsedSingularModuleConnection(int moduleId)
        {
            // A module with no local entry counts as unused, and so does one whose reference count
            // has fallen to zero.
            var usageInfo = singularModuleConnections.GetOrDefault(moduleId);
            return usageInfo != null && usageInfo.RefCount > 0;
        }

        private TimeSpan GetIdleTimeFor(int moduleId)
        {
            var info = singularModuleConnections.GetOrDefault(moduleId);
            // A module not held locally gets the largest idle time.
            return info?.IdleTime ?? TimeSpan.MaxValue;
        }

        #endregion
    }
}
