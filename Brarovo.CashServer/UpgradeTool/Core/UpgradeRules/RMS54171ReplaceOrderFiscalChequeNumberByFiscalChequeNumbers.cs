/*
 * Replaces the single fiscalChequeNumber element of CommonOrder and DeliveryOrder entities with a
 * fiscalChequeNumbers list that holds the old value as its only entry. Orders without the element
 * are returned untouched.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS54171ReplaceOrderFiscalChequeNumberByFiscalChequeNumbers : IEntityUpdateRule
    {
        private const string FiscalChequeNumberElementName = "fiscalChequeNumber";
        private const string FiscalChequeNumbersElementName = "fiscalChequeNumbers";

        public int Number => 63;

        public string Apply(XElement xml, string sourceType)
        {
            var fiscalChequeNumberElement = xml.Element(FiscalChequeNumberElementName);
            if (fiscalChequeNumberElement == null) return sourceType;

            var element = new XElement(FiscalChequeNumbersElementName);
            element.AddListElement(fiscalChequeNumberElement.Value);
            // ReplaceWith puts the list at the old element's position among the order's children.
            fiscalChequeNumberElement.ReplaceWith(element);

            return sourceType;
        }

        public string[] SourceTypes { get; } = {
            "Brarovo.CashServer.Data.Orders.CommonOrder",
            "Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
        };
    }
}
