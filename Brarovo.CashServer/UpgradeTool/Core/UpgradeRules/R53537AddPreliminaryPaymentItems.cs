/*
 * Adds an empty preliminaryPaymentItems collection element, with a cls attribute of
 * CloneSafeSynchronizedList, to the XML of the four listed order types. The commit entry and the
 * source type list are static data the rule exposes through its overridden properties, and Apply
 * is the only step that changes the XML.
 */
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R53537AddPreliminaryPaymentItems : EntityUpdateRuleWithCommitInfos
    {
        private const string PreliminaryPaymentItemsCollectionPropertyName = "preliminaryPaymentItems";

        /// <summary>
        /// Single commit entry that pairs a parsed version with the number also used in the class
        /// name.
        /// </summary>
        private static readonly UpgradeRuleCommits commits = new UpgradeRuleCommits(
            new Commit(BraratroVersion.Parse("2.3.140.53544"), 53537));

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

        /// <summary>
        /// The new element is appended as the last child of the order element and has no children
        /// of its own. Returning sourceType unchanged keeps the entity's type name as it was.
        /// </summary>
        public override string Apply(XElement xml, string sourceType)
        {
            var newElement = new XElement(PreliminaryPaymentItemsCollectionPropertyName);
            newElement.SetAttributeValue("cls", "CloneSafeSynchronizedList");

            xml.Add(newElement);

            return sourceType;
        }
    }
}
