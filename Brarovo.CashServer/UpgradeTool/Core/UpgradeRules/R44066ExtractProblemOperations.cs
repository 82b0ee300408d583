/*
 * Drops the problem-operations collection from the XML of each listed order type and returns the
 * source type as it was.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R44066ExtractProblemOperations : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.0.58.44211"), 44066));

        public override UpgradeRuleCommits CommitInfos => commits;

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;

        private const string ProblemOperationsCollectionPropertyName = "problemOps";

        public override string Apply(XElement xml, string sourceType)
        {
            var problemOperationsCollection = xml.Element(ProblemOperationsCollectionPropertyName);
            // Only the first direct child with this name is removed. Orders that lack the element
            // pass through untouched, so running the rule on data that no longer has the
            // collection changes nothing.
            problemOperationsCollection?.Remove();

            return sourceType;
        }
    }
}
