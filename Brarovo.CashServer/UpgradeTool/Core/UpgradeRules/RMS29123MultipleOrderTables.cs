/*
 * Replaces the single table element of an order or document with a tables element that holds one i
 * child carrying the old table's text. The source types use the namespaced entity names and
 * include Document, and the rule reports a Number of 20.
 */
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS29123MultipleOrderTables : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
                                                               {
                                                                   "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder",
                                                                   "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder",
                                                                   "Brarovo.CashServer.Data.Entities.CashServerEntities.Petroleum.PetroleumOrder",
                                                                   "Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder",
                                                                   "Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document"
                                                               };

        public int Number
        {
            get { return 20; }
        }

        public string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public string Apply(XElement xml, string sourceType)
        {
            // A table child is expected on each entity of the five listed types.
            var tableElement = xml.Element("table");
            // ReplaceWith puts the new element in the old one's position. Only the text value
            // moves, so attributes or child elements of table are not copied. For example,
            // <table>5</table> becomes <tables><i>5</i></tables>.
            tableElement.ReplaceWith(new XElement("tables", new XElement("i", tableElement.Value)));

            return sourceType;
        }
    }
}
