/*
 * Root entity that holds the server's current upgrade status, translated from the data-layer
 * status enumeration into the upgrade service's own. Conversion happens only through the explicit
 * IRmsAssignable implementation. A fixed lookup table drives it, and any value missing from the
 * table is rejected with an exception instead of being given a default.
 */
using System;
using System.Collections.Generic;

using Brarovo.Data;

using Brarovo.CashServer.Services.Upgrade;

using DataServerUpgradeStatus = Brarovo.Data.ServerUpgradeStatus;
using UpgradeServerUpgradeStatus = Brarovo.CashServer.Services.Upgrade.ServerUpgradeStatus;

namespace Brarovo.CashServer.Data.Upgrade
{
    [ServerRootEntity]
    public sealed class ServerUpgradeState : ServerEntity, IRmsAssignable<Brarovo.Data.ServerUpgradeState>
    {
        /// <summary>
        /// The mapping is many-to-one: both LOCK and LOCK_SHUTDOWN become LOCK, so the shutdown
        /// distinction is lost after conversion. Any data status added later must also be added
        /// here, or Convert will throw.
        /// </summary>
        private static readonly IReadOnlyDictionary<DataServerUpgradeStatus, UpgradeServerUpgradeStatus> StatusMapping = new Dictionary<DataServerUpgradeStatus, UpgradeServerUpgradeStatus>
        {
            { DataServerUpgradeStatus.IDLE, UpgradeServerUpgradeStatus.IDLE },
            { DataServerUpgradeStatus.BACKGROUND, UpgradeServerUpgradeStatus.BACKGROUND },
            { DataServerUpgradeStatus.FOREGROUND, UpgradeServerUpgradeStatus.FOREGROUND },
            { DataServerUpgradeStatus.LOCK, UpgradeServerUpgradeStatus.LOCK },
            { DataServerUpgradeStatus.LOCK_SHUTDOWN, UpgradeServerUpgradeStatus.LOCK }
        };

        public UpgradeServerUpgradeStatus Status
        {
            get;
            private set;
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through an
        /// IRmsAssignable&lt;ServerUpgradeState&gt; reference.
        /// </summary>
        void IRmsAssignable<Brarovo.Data.ServerUpgradeState>.ConvertFrom(Brarovo.Data.ServerUpgradeState source, Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Status = Convert(source.Status);
        }

        private static UpgradeServerUpgradeStatus Convert(DataServerUpgradeStatus status)
        {
            UpgradeServerUpgradeStatus result;
            if (StatusMapping.TryGetValue(status, out result))
            {
                return result;
            }

            // The exception carries the raw _Value of the unmapped status, so the log shows the
            // exact value that failed.
            throw new ArgumentOutOfRangeException(nameof(status), status._Value, "The value is not a valid server upgrade status.");
        }
    }
}
