/*
 * Copies the order-level waiter element into every order item that lacks its own waiter, for the
 * four order types. Orders without a top-level waiter are left as they are. Items that already
 * name a waiter keep it.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS32878SetOrderItemWaiter : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public int Number { get { return 7; } }

        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            var orderWaiter = xml.Element("waiter");
            if (orderWaiter == null)
                return sourceType;

            var orderItemsWithoutWaiter = xml.GetEntities("items").Where(orderItem => orderItem.Element("waiter") == null);
            foreach (var item in orderItemsWithoutWaiter)
                item.Add(new XElement(orderWaiter));
            return sourceType;
        }
    }
}
