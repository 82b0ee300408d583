/*
 * Removes the kitchen processing status and the cooking completion time from each order item and
 * from each choice binding entry under that item. It does this for the three listed order types
 * and returns the source type unchanged.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R51504ExtractKitchenStatusFromBaseOrder : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.2.191.51510"), 51504));

        public override UpgradeRuleCommits CommitInfos => commits;

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;
        private const string ProcessingStatusPropertyName = "processingStatus";
        private const string KitchenCookingCompletedTimePropertyName = "kitchenCookingCompletedTime";

        private const string OrderItemsCollectionPropertyName = "items";
        private const string ChoiceBindingEntriesCollectionPropertyName = "choiceBindingEntries";

        public override string Apply(XElement xml, string sourceType)
        {
            // Order items are visited one at a time, and the nested entries of each item are
            // cleaned right after the item itself.
            var orderEntries = xml.GetEntities(OrderItemsCollectionPropertyName, null);
            foreach (var orderEntry in orderEntries)
            {
                UpdateOrderEntry(orderEntry);

                // Nested choice binding entries carry the same two fields, so they are cleaned the
                // same way. The order element is passed along as the second argument.
                var complexModifierEntries = orderEntry.GetEntities(ChoiceBindingEntriesCollectionPropertyName, xml);
                foreach (var complexModifierEntry in complexModifierEntries)
                {
                    UpdateOrderEntry(complexModifierEntry);
                }
            }

            return sourceType;
        }

        /// <summary>
        /// Removes only the first direct child of each name. An entry that lacks either field is
        /// left as it is, so the rule can run again without error.
        /// </summary>
        private static void UpdateOrderEntry(XElement orderEntry)
        {
            var processingStatus = orderEntry.Element(ProcessingStatusPropertyName);
            processingStatus?.Remove();

            var kitchenCookingCompletedTime = orderEntry.Element(KitchenCookingCompletedTimePropertyName);
            kitchenCookingCompletedTime?.Remove();
        }
    }
}
