/*
 * Splits each order item's combined fixed-modifiers collection into two new collections, one for
 * simple choice bindings and one for group choice bindings, chosen by each modifier's class. The
 * old collection is removed and the two new ones are appended to the item. The order keeps its
 * source type.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R53104SeparateSimpleAndGroupModifiers : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.3.99.53167"), 53104),
                new Commit(BraratroVersion.Parse("2.2.20021.53118"), 53105));

        public override UpgradeRuleCommits CommitInfos => commits;

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;

        private const string OrderItemsCollectionPropertyName = "items";

        private const string FixedAllModifiersCollectionPropertyName = "fixedModifiers";

        private const string FixedSimpleModifiersCollectionPropertyName = "fixedSimpleModifiers";
        private const string FixedGroupModifiersCollectionPropertyName = "fixedGroupModifiers";

        private const string SimpleModifierClassName = "Brarovo.CashServer.Data.ChoiceBinding";
        private const string GroupModifierClassName = "Brarovo.CashServer.Data.GroupChoiceBinding";

        public override string Apply(XElement xml, string sourceType)
        {
            var orderItems = xml.GetEntities(OrderItemsCollectionPropertyName, null);
            foreach (var itemElement in orderItems)
            {
                SplitModifiers(itemElement);
            }

            return sourceType;
        }

        private static void SplitModifiers(XElement itemElement)
        {
            var modifiersElement = itemElement.Element(FixedAllModifiersCollectionPropertyName);
            // Items without the combined collection are left alone, including items that were
            // already split.
            if (modifiersElement == null)
            {
                return;
            }

            // Only children named i count as modifiers. ToArray fixes the list before the two
            // filters run over it.
            var modifierElements = modifiersElement
                .Elements("i")
                .ToArray();

            // These elements still have a parent, so LINQ to XML copies them into the new
            // collection rather than moving them. A modifier whose class matches neither name goes
            // into neither collection.
            var simpleModifiers = new XElement(FixedSimpleModifiersCollectionPropertyName,
                modifierElements
                    .Where(modifier => modifier.IsClass(SimpleModifierClassName)));

            var groupModifiers = new XElement(FixedGroupModifiersCollectionPropertyName,
                modifierElements
                    .Where(modifier => modifier.IsClass(GroupModifierClassName)));

            // The copies are already built, so removing the original collection does not affect
            // them. An item with no modifiers still gets two empty collections.
            modifiersElement.Remove();
            itemElement.Add(simpleModifiers, groupModifiers);
        }
    }
}
