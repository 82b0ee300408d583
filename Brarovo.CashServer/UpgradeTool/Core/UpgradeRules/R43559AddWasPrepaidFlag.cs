/*
 * Adds a flag element to the XML of each table-service or petroleum order. The flag is true when
 * the order's prepayment collection holds any content and false otherwise. The source type is
 * returned unchanged, so the entity keeps its type.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R43559AddWasPrepaidFlag : EntityUpdateRuleWithCommitInfos
    {
        /// <summary>
        /// Two commits with different published versions carry this rule, so the version tree can
        /// place it on more than one release line.
        /// </summary>
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.0.37.43635"), 43559),
                new Commit(BraratroVersion.Parse("1.5.6233.43583"), 43560));

        public override UpgradeRuleCommits CommitInfos => commits;

        private const string PrepaymentItemsCollectionPropertyName = "prePaymentItems";
        private const string WasPrepaidPropertyName = "wasPrepayed";

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.PetroleumOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;

        public override string Apply(XElement xml, string sourceType)
        {
            var prepaymentItemsCollection = xml.Element(PrepaymentItemsCollectionPropertyName);
            // Any descendant node counts as content, including bare text. A missing collection or
            // an empty element yields false.
            var valueString = prepaymentItemsCollection != null && prepaymentItemsCollection.DescendantNodes().Any()
                                  ? "true"
                                  : "false";

            var wasPrepaid = new XElement(WasPrepaidPropertyName, valueString);
            xml.Add(wasPrepaid);

            return sourceType;
        }
    }
}
