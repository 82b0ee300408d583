/*
 * Renames an order's billCancelled child element to billCancelledAfterFiscalization and keeps the
 * entity type by returning sourceType unchanged.
 */
using System.Xml.Linq;

using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Правило обновления интерфейса для переименования свойства BillCancelled в BillCancelledAfterFiscalization заказа
    /// </summary>
    internal sealed class RMS58069RenameOrderBillCancelledToBillCancelledAfterFiscalization : IEntityUpdateRule
    {
        private const string BillCancelledElementName = @"billCancelled";
        private const string BillCancelledAfterFiscalizationElementName = @"billCancelledAfterFiscalization";

        #region Реализация IUpgradeRule

        /// <inheritdoc/>
        public int Number => 74;

        /// <inheritdoc/>
        public string[] SourceTypes { get; } = new[]
        {
            @"Brarovo.CashServer.Data.Orders.CommonOrder",
            @"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };

        /// <inheritdoc/>
        public string Apply(XElement xml, string sourceType)
        {
            var billCancelledElement = xml.Element(BillCancelledElementName);
            // Only a direct child of the order element is looked up. When it is absent, for
            // example in XML that holds only billCancelledAfterFiscalization, the XML is left as
            // it is.
            if (billCancelledElement != null)
            {
                xml.RenameElement(BillCancelledElementName, BillCancelledAfterFiscalizationElementName);
            }

            return sourceType;
        }

        #endregion
    }
}
