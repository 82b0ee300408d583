/*
 * Moves an order's priceCategory element into a new appliedPriceCategory wrapper that sits just
 * before the discounts element, for the four order types listed. An order with no priceCategory is
 * returned untouched, and the source type is always returned unchanged.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using log4net.Core;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS33543ConvertPriceCategories : IEntityUpdateRule
    {
        public int Number { get { return 9; } }

        private static readonly string[] SourceTypeNames = new string[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };
        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            var priceCategoryElement = xml.Element("priceCategory");
            if (priceCategoryElement == null)
                return sourceType;
            
            priceCategoryElement.Remove();

            var appliedPriceCategoryElement = new XElement("appliedPriceCategory");
            // The wrapper is inserted as the sibling directly before discounts. An order that has
            // priceCategory but no top-level discounts element throws here.
            xml.Element("discounts").AddBeforeSelf(appliedPriceCategoryElement);
            
            // The detached original is deep-copied into the wrapper, so the child keeps the name
            // priceCategory and all of its content.
            appliedPriceCategoryElement.Add(new XElement(priceCategoryElement));
            return sourceType;
        }
    }
}
