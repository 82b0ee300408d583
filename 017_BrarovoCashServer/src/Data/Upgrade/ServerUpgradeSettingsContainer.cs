/*
 * Root entity that wraps the converted ServerUpgradeSettings and exposes the expected upgrade
 * duration through IServerUpgradeSettings. ConvertFrom must run before any property is read,
 * because Settings stays null until then.
 */
using System;

using Brarovo.CashServer.Services.Upgrade;

namespace Brarovo.CashServer.Data.Upgrade
{
    [ServerRootEntity]
    public sealed class ServerUpgradeSettingsContainer : ServerEntity, IRmsAssignable<Brarovo.Data.ServerUpgradeSettings>, IServerUpgradeSettings
    {
        public ServerUpgradeSettings Settings
        {
            get;
            private set;
        }

        public void ConvertFrom(Brarovo.Data.ServerUpgradeSettings source, Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache)
        {
            // The persisted entity fields are read first. Settings is then rebuilt as a new
            // snapshot, replacing any earlier one.
            ReadPersistedEntityFields(source);
            Settings = new ServerUpgradeSettings(source);
        }

        /// <summary>
        /// Reading this before ConvertFrom throws NullReferenceException, because Settings is still
        /// null.
        /// </summary>
        public TimeSpan? ExpectedRmsUpgradeDuration => Settings.ExpectedRmsUpgradeDuration;
    }
}
