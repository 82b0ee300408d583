using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// A rule that decides whether an entity is deleted.
    /// </summary>
    public interface IEntityDeleteRule : IEntityUpgradeRule
    {
        /// <summary>True when the entity is to be deleted.</summary>
        bool ShouldDelete(XElement xml, string sourceType);
    }
}
