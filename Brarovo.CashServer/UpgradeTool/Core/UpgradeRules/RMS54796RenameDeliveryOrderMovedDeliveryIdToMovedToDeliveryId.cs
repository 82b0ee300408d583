/*
 * Renames movedDeliveryId to movedToDeliveryId inside the delivery element of a DeliveryOrder. The
 * ?. skips orders that have no delivery element.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS54796RenameDeliveryOrderMovedDeliveryIdToMovedToDeliveryId : IEntityUpdateRule
    {
        public int Number => 66;

        public string Apply(XElement xml, string sourceType)
        {
            var delivery = xml.Element("delivery");
            delivery?.RenameElement("movedDeliveryId", "movedToDeliveryId");

            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };
    }
}
