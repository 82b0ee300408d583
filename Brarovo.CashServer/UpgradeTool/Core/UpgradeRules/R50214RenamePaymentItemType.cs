/*
 * Renames the type field of every payment item from the old name to the new one. This covers the
 * items in the order's plain payment list and those in every list held under the prepayment
 * dictionary.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R50214RenamePaymentItemType : EntityUpdateRuleWithCommitInfos
    {
        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.2.10001.52244"), 50214));

        public override UpgradeRuleCommits CommitInfos => commits;

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;

        private const string PaymentItemsCollectionName = "paymentItems";

        private const string PrepaymentItemsCollectionName = "prePaymentItems";

        private const string PaymentTypeFieldOldName = "type";

        private const string PaymentTypeFieldNewName = "baseType";

        public override string Apply(XElement xml, string sourceType)
        {
            var paymentItems = xml.GetList(PaymentItemsCollectionName);
            // Each dictionary value is itself a list, so SelectMany flattens all prepayment lists
            // into one sequence of items.
            var prepaymentItems = xml.GetDictionary(PrepaymentItemsCollectionName)
                .SelectMany(pair => pair.Value.GetList());
            // ToList gathers every item from both lazy queries before any rename changes the tree,
            // and it also makes List.ForEach available.
            prepaymentItems.Concat(paymentItems)
                .ToList()
                .ForEach(item => item.RenameElement(PaymentTypeFieldOldName, PaymentTypeFieldNewName));

            return sourceType;
        }
    }
}
