/*
 * Adapts an ILicenseServiceClient to IMainLicenseService. The constructor registers the adapter
 * with the client and installs two static hooks: UpdateLicenseInfo on RemoteMethodCaller and
 * BuildCustomHeaders on ServerSession. Because these hooks are static, only the most recently
 * constructed adapter's hooks are active, and disposing any adapter clears them. Connection
 * requests run synchronously through ServiceClientFactory.LicenseService, except
 * ReleaseConnections, which uses the injected licenseService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Licensing.Client;

namespace Brarovo.Common.Licensing
{
    public class RmsLicenseServiceAdapter : IMainLicenseService, IDisposable
    {
        public RmsLicenseServiceAdapter(ILicenseServiceClient client, ILicenseService licenseService)
        {
            // Only client is checked. licenseService is stored as given and is first used in
            // ReleaseConnections.
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            this.client = client;
            this.licenseService = licenseService;
            // Fields are assigned before the hooks are installed, so a hook that fires at once
            // already finds client set.
            client.SetMainLicenseService(this);
            RemoteMethodCaller.DoUpdateLicenseInfo = UpdateLicenseInfo;
            ServerSession.BuildCustomHeaders = this.BuildCustomHeaders;
        }
        public void Dispose()
        {
            // After the first Dispose, client is null, so any later Dispose returns here.
            if (client == null)
            {
                return;
            }

            // The hooks are removed before client is nulled, so neither hook can run against a
            // null client.
            ServerSession.BuildCustomHeaders = null;
            RemoteMethodCaller.DoUpdateLicenseInfo = null;
            client.SetMainLicenseService(null);
            client = null;
        }

        protected ILicenseServiceClient Client { get { return this.client; } }

        /// <summary>
        /// Null is rejected. Otherwise the five license fields go to the client in a single call.
        /// </summary>
        protected virtual void UpdateLicenseInfo(LicenseInfoResult licenseInfo)
        {
            if (licenseInfo == null)
            {
                throw new ArgumentNullException(nameof(licenseInfo));
            }

            client.SetLicenseAndRestrictionsState(
                licenseInfo.LicenseData,
                licenseInfo.LicenseHash,
                licenseInfo.StateData,
                licenseInfo.StateHash,
                licenseInfo.ValidTill);
        }

        /// <summary>
        /// Sends the hashes as text and the connection ids joined by commas: two ids give "a,b",
        /// and none give an empty string.
        /// </summary>
        private Dictionary<RPCHeaders, string> BuildCustomHeaders()
        {
            return new Dictionary<RPCHeaders, string>()
            {
                { RPCHeaders.LICENSE_HASH, client.LicenseHash.ToString() },
                { RPCHeaders.RESTRICTIONS_STATE_HASH, client.RestrictionsStateHash.ToString() },
                { RPCHeaders.OBTAINED_LICENSE_CONNECTIONS_IDS, string.Join(",", GetObtainedConnectionIds()) }
            };
        }

        protected virtual Guid[] GetObtainedConnectionIds()
        {
            return client.GetObtainedConnections().Select(info => info.ConnectionId).ToArray();
        }

        public GetConnectionsResponse GetConnections(IEnumerable<Pair<Guid, int>> connectionAndModuleIds, TimeSpan? timeout = null)
        {
            if (connectionAndModuleIds == null)
            {
                throw new ArgumentNullException(nameof(connectionAndModuleIds));
            }

            var requests = connectionAndModuleIds.Select(p => new LicenseConnectionRequest(p.First, p.Second, null)).ToList();

            var call = ServiceClientFactory.LicenseService.GetConnections(requests);

            // With no timeout, the parameterless CallSync overload is used.
            var response = timeout.HasValue ? call.CallSync(timeout.Value) : call.CallSync();
            return new GetConnectionsResponse(Convert(response.Type), response.RejectedModuleId);
        }

        /// <summary>
        /// A null timeout is passed through unchanged.
        /// </summary>
        public virtual void ReleaseConnections(TimeSpan? timeout = null, params Guid[] connectionIds)
          => licenseService
            .ReleaseConnections(connectionIds)
            .CallSync(timeout);

        public virtual bool GetDeveloperSandboxModeInfo() => false;

        public bool IsValidConnectionIdForModule(int moduleId, Guid connectionId)
        {
            // The service takes the connection id first and the module id second, the reverse of
            // this method's parameter order.
            return ServiceClientFactory
                .LicenseService
                .IsValidConnectionIdForModule(connectionId, moduleId)
                .CallSync();
        }

        private static GetConnectionsResponse.ResponseStatus Convert(LicenseConnectionResultType resultType)
        {
            switch (resultType)
            {
                case LicenseConnectionResultType.SUCCESS:
                    return GetConnectionsResponse.ResponseStatus.SUCCESS;
                case LicenseConnectionResultType.UNLICENSED:
                    return GetConnectionsResponse.ResponseStatus.UNLICENSED;
                case LicenseConnectionResultType.EXPIRED:
                    return GetConnectionsResponse.ResponseStatus.EXPIRED;
                case LicenseConnectionResultType.EXCEEDED:
                    return GetConnectionsResponse.ResponseStatus.EXCEEDED;
                // Any result type other than these four throws, which makes GetConnections fail.
                default:
                    throw new InvalidEnumArgumentException(nameof(resultType), (int)resultType, typeof(LicenseConnectionResultType));
            }
        }

        private ILicenseServiceClient client;
        private ILicenseService licenseService;

    }
}
