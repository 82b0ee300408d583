/*
 * Marks every guest of an order with the base order guest class. Guests nested inside order items
 * and guests in the order's own guest list both get their class attribute overwritten.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R51329ChangeOrderGuestType : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.2.169.51343"), 51329));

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

        private const string GuestsCollectionPropertyName = "guests";

        public override string Apply(XElement xml, string sourceType)
        {
            // Items without a guest child are skipped. ToArray collects all guests first, so the
            // loop works on a fixed set. A guest reached through both paths is simply set twice to
            // the same value.
            var guests = xml.GetList(OrderItemsCollectionPropertyName)
                .Select(itemElement => itemElement.Element("guest"))
                .Where(guestElement => guestElement != null)
                .Concat(xml.GetList(GuestsCollectionPropertyName))
                .ToArray();
            foreach (var guest in guests)
            {
                // SetAttributeValue adds the cls attribute when it is missing and replaces any
                // existing value.
                guest.SetAttributeValue("cls", @"Brarovo.CashServer.Data.BaseOrderGuest, Brarovo.CashServer");
            }

            return sourceType;
        }
    }
}
