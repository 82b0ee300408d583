/*
 * Builds a server-side snapshot of upgrade settings from the data-layer record of the same name.
 * It copies the target version and download list, converts the download interval into a
 * LocalTimeInterval, turns the expected duration in seconds into an optional TimeSpan, and keeps
 * the record's cache revision. All properties are set only inside the class.
 */
using System;
using System.Collections.Generic;

using Brarovo.Data;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Upgrade
{
    public sealed class ServerUpgradeSettings
    {
        public string TargetVersion
        {
            get;
            private set;
        }

        public LocalTimeInterval DownloadSchedule
        {
            get;
            private set;
        }

        public IReadOnlyList<FileDownloadItem> Downloads
        {
            get;
            private set;
        }

        /// <summary>
        /// Null means no expected duration was given. The constructor leaves it null when the
        /// seconds value is zero or negative.
        /// </summary>
        public TimeSpan? ExpectedRmsUpgradeDuration
        {
            get;
            private set;
        }

        public int Revision
        {
            get;
            private set;
        }

        private ServerUpgradeSettings()
        {
        }

        public ServerUpgradeSettings(Brarovo.Data.ServerUpgradeSettings source)
        {
            TargetVersion = source.TargetVersion;
            DownloadSchedule = LocalTimeInterval.ConvertFrom(source.DownloadInterval);
            Downloads = source.Downloads.Files;
            // Only a positive count becomes a duration. For example, 90 seconds gives 00:01:30,
            // while 0 or -5 gives null.
            ExpectedRmsUpgradeDuration = source.ExpectedServerUpgradeDurationSeconds > 0
                ? (TimeSpan?)TimeSpan.FromSeconds(source.ExpectedServerUpgradeDurationSeconds)
                : null;
            // The revision lives on the CachedEntity base, so the source is cast to it. If the
            // source is not a CachedEntity, the cast throws InvalidCastException.
            Revision = ((Brarovo.Framework.Data.CachedEntity)source).Revision;
        }
    }
}
