/*
 * Renames the deliveredByWaiter element to deliveredOrUndeliveredByUser on each order item through
 * the RenameElement extension. The source type is kept as it was.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS36941DeliveredByWaiterRename : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        private const string DeliveredByWaiterFieldOldName = "deliveredByWaiter";
        private const string DeliveredByWaiterFieldNewName = "deliveredOrUndeliveredByUser";

        public int Number { get { return 13; } }

        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            var orderItems = xml.GetEntities("items");

            foreach (var orderItem in orderItems)
            {
                // Every entity that GetEntities returns for items is passed in. RenameElement
                // decides how an item without the old element is treated.
                orderItem.RenameElement(DeliveredByWaiterFieldOldName, DeliveredByWaiterFieldNewName);
            }
            return sourceType;
        }
    }
}
