/*
 * Writes an orderRank child into each guest and each item of the order XML, counting from zero in
 * the order the entities are listed. Guests are numbered across the whole order. Items are grouped
 * by the eid of their guest reference and numbered within each group, so each guest's items start
 * again at 0. SetOrderRank is the shared step that adds the element or overwrites it, so XML that
 * already carries ranks is renumbered rather than given duplicates.
 */
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R55443AddOrderRankField : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits = new UpgradeRuleCommits(
            new Commit(BraratroVersion.Parse("2.4.97.55482"), 55443));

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
            SetGuestsOrderRank(xml);
            SetItemsOrderRank(xml);

            return sourceType;
        }

        private static void SetGuestsOrderRank(XElement xml)
        {
            // ToList fixes the sequence so the loop index becomes the rank. For example, three
            // guests get ranks 0, 1 and 2 in the order GetEntities yields them.
            var guestsElements = xml.GetEntities("guests").ToList();
            for (var i = 0; i < guestsElements.Count; ++i)
            {
                SetOrderRank(guestsElements[i], i);
            }
        }

        private static void SetItemsOrderRank(XElement xml)
        {
            // Every item needs a guest child with an eid attribute to build the key. GroupBy keeps
            // groups in order of first appearance and keeps item order inside each group. For
            // example, items for guests A, B, A get ranks 0, 0, 1.
            var itemsGroupedByGuest = xml.GetEntities("items").GroupBy(item => item.Element("guest").Attribute("eid").Value)
                                                              .Select(itemsByGuest => itemsByGuest.ToList());
            foreach (var itemsByGuest in itemsGroupedByGuest)
            {
                for (var i = 0; i < itemsByGuest.Count; ++i)
                {
                    SetOrderRank(itemsByGuest[i], i);
                }
            }
        }

        private static void SetOrderRank(XElement element, int orderRank)
        {
            // Only the first orderRank child is checked. If one exists, its value is replaced
            // instead of a second element being added.
            var orderRankElement = element.Element("orderRank");
            if (orderRankElement == null)
            {
                element.Add(new XElement("orderRank", orderRank));
            }
            else
            {
                orderRankElement.SetValue(orderRank);
            }
        }
    }
}
