using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Upgrade
{
    /// <summary>
    /// The server's upgrade settings as the cash server keeps them: one entity (a singleton).
    /// </summary>
    public interface IServerUpgradeSettings : IServerEntity
    {
        /// <summary>
        /// How long the server's own upgrade is expected to take; null when the server gives none.
        /// </summary>
        TimeSpan? ExpectedRmsUpgradeDuration { get; }
    }
}
