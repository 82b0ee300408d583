// Stand-in for Brarovo.Licensing.Client.LicenseServiceClient. It cannot read or check licence data,
// so it never has a licence: no module is present, none has a date, no regional feature is on,
// every restriction is in force, and every slot request is refused as NotEnabled. It keeps the
// list of slots handed to this terminal (taken over from neighbours) and hands them back to the
// licence server through the linked main licence service.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Licensing.Core;
using Brarovo.Licensing.Core.Licensing;
using Microsoft.Extensions.Logging;

namespace Brarovo.Licensing.Client
{
    public sealed class LicenseServiceClient : ILicenseServiceClient
    {
        private readonly ILogger<LicenseServiceClient> logger;
        private readonly License license = new License();
        private readonly List<ConnectionInfo> obtainedConnections = new List<ConnectionInfo>();
        private readonly object syncObj = new object();
        private IMainLicenseService mainLicenseService;

        private LicenseServiceClient(ILogger<LicenseServiceClient> logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// The real client loads its cached licence from homePath and calls onLicenseLoaded with
        /// each licence it loads; the stand-in loads none, so it reads nothing and never calls it.
        /// </summary>
        public static ILicenseServiceClient CreateFileCached(string homePath, Action<ILicenseServiceClient> onLicenseLoaded, ILogger<LicenseServiceClient> logger)
        {
            return new LicenseServiceClient(logger);
        }

        /// <summary>No licence is loaded, so there is no licence hash.</summary>
        public int LicenseHash => 0;

        /// <summary>No restriction state is loaded, so there is no state hash.</summary>
        public int RestrictionsStateHash => 0;

        public void SetMainLicenseService(IMainLicenseService mainLicenseService)
        {
            lock (syncObj)
            {
                this.mainLicenseService = mainLicenseService;
            }
        }

        /// <summary>
        /// The stand-in cannot check the licence data, so it loads none of it.
        /// </summary>
        public void SetLicenseAndRestrictionsState(string licenseData, int licenseHash, string stateData, int stateHash, DateTime? validTill)
        {
            logger.LogWarning("Licence {0} from the licence server not loaded: this licence client stand-in loads no licence.", licenseHash);
        }

        public License GetLicense() => license;

        public bool IsModulePresent(int moduleId) => false;

        public DateTime? GetModuleExpireDate(int moduleId) => null;

        public bool IsRegionalFeatureEnabled(int featureIndex, bool enabledWhenModuleIsMissing) => false;

        /// <summary>
        /// With no licence every restriction is in force (1), whatever default the caller gives.
        /// </summary>
        public decimal GetRestrictionStateSafe(int index, RestrictionId restrictionId, decimal defaultValue) => 1m;

        public (int, GetConnectionsResponse.ResponseStatus) GetMaxAllowedConnections(int moduleId, DateTime time)
        {
            return (0, GetConnectionsResponse.ResponseStatus.NotEnabled);
        }

        public GetConnectionsResponse GetPluralConnection(int moduleId, Guid connectionId, bool offline)
        {
            return Refuse(moduleId);
        }

        public GetConnectionsResponse GetSingularConnections(int[] moduleIds)
        {
            return Refuse(moduleIds[0]);
        }

        private GetConnectionsResponse Refuse(int moduleId)
        {
            logger.LogWarning("Licence slot for module {0} refused: no licence.", moduleId);
            return new GetConnectionsResponse(GetConnectionsResponse.ResponseStatus.NotEnabled, moduleId);
        }

        public ConnectionInfo[] GetObtainedConnections()
        {
            lock (syncObj)
            {
                return obtainedConnections.ToArray();
            }
        }

        public void AddObtainedConnections(ConnectionInfo[] connections)
        {
            lock (syncObj)
            {
                obtainedConnections.AddRange(connections);
            }
        }

        public void DeleteObtainedConnections(ConnectionInfo[] connections)
        {
            lock (syncObj)
            {
                obtainedConnections.RemoveAll(connections.Contains);
            }
        }

        public bool TryReleaseConnection(Guid connectionId)
        {
            lock (syncObj)
            {
                if (!TryRelease(new[] { connectionId }))
                {
                    return false;
                }

                obtainedConnections.RemoveAll(info => info.ConnectionId == connectionId);
                return true;
            }
        }

        public void TryReleaseObtainedConnections()
        {
            lock (syncObj)
            {
                if (obtainedConnections.Count != 0 && TryRelease(obtainedConnections.Select(info => info.ConnectionId).ToArray()))
                {
                    obtainedConnections.Clear();
                }
            }
        }

        /// <summary>
        /// False when no main licence service is linked or the licence server call fails.
        /// </summary>
        private bool TryRelease(Guid[] connectionIds)
        {
            if (mainLicenseService == null)
            {
                return false;
            }

            try
            {
                mainLicenseService.ReleaseConnections(null, connectionIds);
                return true;
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Licence slots {0} not released.", string.Join(", ", connectionIds));
                return false;
            }
        }
    }
}
