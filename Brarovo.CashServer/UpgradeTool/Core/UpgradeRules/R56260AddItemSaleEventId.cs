/*
 * Gives each item of an order an itemSaleEventId, and also each choice binding entry and rate
 * schedule entry of that item. A fresh GUID is written when the id is missing, does not parse, or
 * equals Guid.Empty. Apply walks the items and their nested entries. FillItemSaleEventIdIfRequired
 * checks and writes one element, and it uses IsValidNonEmptyGuid to decide whether an existing
 * value is kept.
 */
using System;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R56260AddItemSaleEventId : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits = new UpgradeRuleCommits(
            new Commit(BraratroVersion.Parse("2.4.223.56273"), 56260));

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
            foreach (var item in xml.GetEntities("items"))
            {
                FillItemSaleEventIdIfRequired(item);

                // Nested entries get their own ids, separate from the item's. The order root is
                // passed to GetEntities along with the item.
                foreach (var choiceBindingEntry in item.GetEntities("choiceBindingEntries", xml))
                {
                    FillItemSaleEventIdIfRequired(choiceBindingEntry);
                }

                foreach (var rateScheduleEntry in item.GetEntities("rateScheduleEntries", xml))
                {
                    FillItemSaleEventIdIfRequired(rateScheduleEntry);
                }
            }

            return sourceType;
        }

        private static void FillItemSaleEventIdIfRequired(XElement parent)
        {
            var itemSaleEventIdElement = parent.Element("itemSaleEventId");
            if (itemSaleEventIdElement == null)
            {
                // Each call draws a new GUID, so elements filled in the same run never share a
                // value.
                parent.Add(new XElement("itemSaleEventId", Guid.NewGuid()));

                return;
            }

            // Existing ids that parse and are not Guid.Empty are left as they are, so a second run
            // changes nothing for them. For example, the text "abc" fails TryParse and is
            // replaced.
            if (!IsValidNonEmptyGuid(itemSaleEventIdElement.Value))
            {
                itemSaleEventIdElement.SetValue(Guid.NewGuid());
            }
        }

        private static bool IsValidNonEmptyGuid(string str)
        {
            Guid guid;
            // TryParse reports failure instead of throwing. The Guid.Empty comparison makes that
            // value count the same as a missing id.
            return Guid.TryParse(str, out guid) && guid != Guid.Empty;
        }
    }
}
