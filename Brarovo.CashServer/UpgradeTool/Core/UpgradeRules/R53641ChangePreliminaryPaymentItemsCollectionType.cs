/*
 * Removes all attributes from the preliminaryPaymentItems element of the same four order types, so
 * the cls marker written by R53537AddPreliminaryPaymentItems no longer appears. Orders without the
 * element pass through unchanged, and the source type is returned as given.
 */
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R53641ChangePreliminaryPaymentItemsCollectionType : EntityUpdateRuleWithCommitInfos
    {
        private const string PreliminaryPaymentItemsCollectionPropertyName = "preliminaryPaymentItems";

        private static readonly UpgradeRuleCommits commits = new UpgradeRuleCommits(
            new Commit(BraratroVersion.Parse("2.3.160.53659"), 53641));

        public override UpgradeRuleCommits CommitInfos
        {
            get { return commits; }
        }

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public override string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public override string Apply(XElement xml, string sourceType)
        {
            // Element returns only the first direct child with this name, so nested elements or
            // later duplicates are not touched.
            var collectionElement = xml.Element(PreliminaryPaymentItemsCollectionPropertyName);
            if (collectionElement != null)
            {
                // RemoveAttributes drops every attribute on the element, not only cls, and keeps
                // its child elements.
                collectionElement.RemoveAttributes();
            }

            return sourceType;
        }
    }
}
