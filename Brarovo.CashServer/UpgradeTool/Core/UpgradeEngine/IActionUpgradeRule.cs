using log4net;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// A rule that works on files rather than on entities; run after the entities are upgraded.
    /// </summary>
    public interface IActionUpgradeRule : IUpgradeRule
    {
        /// <summary>Runs the action on the home and plug-ins folders.</summary>
        void Execute(string homePath, string pluginsPath, ILog log);
    }
}
