/*
 * For every child of an order's items element, renames deliverTime to serveTime and
 * deliveredOrUndeliveredByUser to servedOrUnservedByUser. Orders without items are returned
 * untouched.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS56672RenameDeliverTimeToServeTime : IEntityUpdateRule
    {
        public int Number => 76;

        public string Apply(XElement xml, string sourceType)
        {
            var itemsElement = xml.Element("items");
            if (itemsElement == null) return sourceType;

            // Elements() visits every direct child whatever its name, so each order item gets both
            // renames.
            foreach (var childItem in itemsElement.Elements())
            {
                childItem.RenameElement("deliverTime", "serveTime");
                childItem.RenameElement("deliveredOrUndeliveredByUser", "servedOrUnservedByUser");
            }
            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Orders.CommonOrder",
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };
    }
}
