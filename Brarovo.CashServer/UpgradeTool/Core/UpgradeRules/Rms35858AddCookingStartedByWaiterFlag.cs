/*
 * Marks each order item that already has a cookingStartTime with a cookingStartedByWaiter flag set
 * to true. Items with no start time get no flag, and the source type is returned unchanged.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS35858AddCookingStartedByWaiterFlag : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public int Number { get { return 12; } }

        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            var cookingStartedItems = xml.GetEntities("items")
                .Where(item => item.Element("cookingStartTime") != null);

            foreach (var cookingStartedItem in cookingStartedItems)
            {                                
                // The flag is inserted as the sibling directly before cookingStartTime, and its
                // boolean content is written as the text true.
                cookingStartedItem.Element("cookingStartTime")
                    .AddBeforeSelf(new XElement("cookingStartedByWaiter", true));                
            }
            return sourceType;
        }
    }
}
