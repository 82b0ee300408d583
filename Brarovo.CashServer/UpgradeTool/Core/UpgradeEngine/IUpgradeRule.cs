namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// An upgrade rule. Rules without commit infos run in order of Number, and only those above
    /// the last applied number of the start point.
    /// </summary>
    public interface IUpgradeRule
    {
        /// <summary>Number of the rule.</summary>
        int Number { get; }
    }
}
