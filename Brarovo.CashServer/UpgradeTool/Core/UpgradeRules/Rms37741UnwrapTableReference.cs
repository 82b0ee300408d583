/*
 * Replaces an entity's tables collection with a single table element that holds the text of its
 * one entry. It applies to the four order types and Document, and returns the source type
 * unchanged.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS37741UnwrapTableReference : IEntityUpdateRule
    {
        private const string TablesFieldName = "tables";
        private const string TableFieldName = "table";

        public int Number
        {
            get { return 14; }
        }

        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder",
            "Brarovo.CashServer.Data.Document"
        };

        public string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public string Apply(XElement xml, string sourceType)
        {
            var tables = xml.Element(TablesFieldName);

            // Single requires exactly one entry, so an empty list or one with two entries throws
            // InvalidOperationException. An entity with no tables element throws before this
            // point.
            var tableGuid = tables.GetList().Single().Value;

            // ReplaceWith keeps the position of tables among its siblings. Example: a tables list
            // holding one entry with GUID text G becomes a table element containing G.
            tables.ReplaceWith(new XElement(TableFieldName, tableGuid));
            return sourceType;
        }
    }
}
