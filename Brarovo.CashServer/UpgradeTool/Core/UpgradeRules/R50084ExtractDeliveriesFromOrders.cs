/*
 * Decides for each order whether it becomes a delivery. An order that carries a non-empty delivery
 * id is retyped by returning the delivery type name. Any other order keeps its own type.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class R50084ExtractDeliveriesFromOrders : EntityUpdateRuleWithCommitInfos
    {
        private const string DeliveryTypeName = @"Brarovo.CashServer.Data.DeliveryOrder";

        private static readonly XName DeliveryIdElementName = XName.Get("deliveryId");

        private static readonly UpgradeRuleCommits commits =
            new UpgradeRuleCommits(
                new Commit(BraratroVersion.Parse("2.2.49.50087"), 50084));

        public override UpgradeRuleCommits CommitInfos => commits;

        private static readonly string[] SourceTypeNames =
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder"
        };

        public override string[] SourceTypes => SourceTypeNames;

        public override string Apply(XElement xml, string sourceType)
        {
            var deliveryIdElement = xml.Element(DeliveryIdElementName);
            if (deliveryIdElement == null)
            {
                return sourceType;
            }
            // The Guid constructor parses the element text and throws a FormatException when the
            // text is not a valid GUID.
            var deliveryId = new Guid(deliveryIdElement.Value);
            // The empty GUID counts as no delivery, so the element is dropped and the order keeps
            // its type.
            if (deliveryId == Guid.Empty)
            {
                deliveryIdElement.Remove();
                return sourceType;
            }
            // The delivery id element stays in place when the order is retyped, so the new
            // delivery keeps its id.
            return DeliveryTypeName;
        }
    }
}
