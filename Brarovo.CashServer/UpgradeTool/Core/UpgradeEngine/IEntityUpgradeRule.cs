namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// A rule applied to stored entities whose type is one of SourceTypes.
    /// </summary>
    public interface IEntityUpgradeRule : IUpgradeRule
    {
        /// <summary>Full type names of the entities the rule applies to.</summary>
        string[] SourceTypes { get; }
    }
}
