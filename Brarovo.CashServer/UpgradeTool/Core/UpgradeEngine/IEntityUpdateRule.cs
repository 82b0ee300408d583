using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// A rule that changes the XML of an entity in place.
    /// </summary>
    public interface IEntityUpdateRule : IEntityUpgradeRule
    {
        /// <summary>Changes <paramref name="xml"/> and returns the entity type after the change.</summary>
        string Apply(XElement xml, string sourceType);
    }
}
