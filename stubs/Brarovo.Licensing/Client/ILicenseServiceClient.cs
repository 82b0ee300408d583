// Stand-in for Brarovo.Licensing.Client.ILicenseServiceClient: the cash server's licence client,
// which reads the licence, answers what it allows and hands out licence slots.
using System;
using Brarovo.Licensing.Core;
using Brarovo.Licensing.Core.Licensing;

namespace Brarovo.Licensing.Client
{
    public interface ILicenseServiceClient
    {
        int LicenseHash { get; }

        int RestrictionsStateHash { get; }

        void SetMainLicenseService(IMainLicenseService mainLicenseService);

        /// <summary>
        /// Takes the licence and restriction state the licence server sent.
        /// </summary>
        void SetLicenseAndRestrictionsState(string licenseData, int licenseHash, string stateData, int stateHash, DateTime? validTill);

        License GetLicense();

        bool IsModulePresent(int moduleId);

        DateTime? GetModuleExpireDate(int moduleId);

        bool IsRegionalFeatureEnabled(int featureIndex, bool enabledWhenModuleIsMissing);

        decimal GetRestrictionStateSafe(int index, RestrictionId restrictionId, decimal defaultValue);

        /// <summary>
        /// How many slots of the module the licence allows at the given time, and whether any may
        /// be had at all (Obtained when they may).
        /// </summary>
        (int, GetConnectionsResponse.ResponseStatus) GetMaxAllowedConnections(int moduleId, DateTime time);

        GetConnectionsResponse GetPluralConnection(int moduleId, Guid connectionId, bool offline);

        GetConnectionsResponse GetSingularConnections(int[] moduleIds);

        ConnectionInfo[] GetObtainedConnections();

        void AddObtainedConnections(ConnectionInfo[] connections);

        void DeleteObtainedConnections(ConnectionInfo[] connections);

        /// <summary>
        /// Hands the slot back; false when it could not be, so the caller keeps it.
        /// </summary>
        bool TryReleaseConnection(Guid connectionId);

        void TryReleaseObtainedConnections();
    }
}
