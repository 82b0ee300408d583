/*
 * Migrates order XML from an older discount layout into a single discounts element. Apply first
 * clears lastCategorisedDiscount from items and their nested entries, and turns each item's
 * discount into a flyerDiscount. It then moves discountData and deletedDiscounts under a new
 * discounts element placed before items, naming them by order status. The remaining discount
 * entries are filtered to manually set ones, and each is converted by its cls through
 * ConvertFlyerDiscountItem or ConvertDiscountItem, both built on ConvertDiscountItemCommon. An
 * order that already has a discounts element is returned untouched, so converted XML is not
 * processed twice.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS28432DiscountsRefactoring : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
                                                               {
                                                                   "Brarovo.CashServer.Data.TableServiceOrder",
                                                                   "Brarovo.CashServer.Data.FastFoodOrder",
                                                                   "Brarovo.CashServer.Data.PetroleumOrder",
                                                                   "Brarovo.CashServer.Data.DeliveryOrder"
                                                               };

        public int Number
        {
            get { return 1; }
        }

        public string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public string Apply(XElement xml, string sourceType)
        {
            //returning because the entity has delivery data version used to migrate old discount format to discount - it is updated
            if (xml.Element("discounts") != null)
                return sourceType;

            // This first pass only removes obsolete children. The item discount is converted in a
            // separate pass below.
            foreach (var item in xml.GetEntities("items"))
            {
                //lastCategorisedDiscount is not used anymore
                item.Elements("lastCategorisedDiscount").Remove();

                foreach (var choiceBindingEntry in item.GetEntities("choiceBindingEntries", xml))
                {
                    choiceBindingEntry.Elements("lastCategorisedDiscount").Remove();
                }

                foreach (var rateScheduleEntry in item.GetEntities("rateScheduleEntries", xml))
                {
                    rateScheduleEntry.Elements("lastCategorisedDiscount").Remove();
                }
            }

            //convert discounts in items
            foreach (var item in xml.GetEntities("items"))
            {
                var discount = item.Element("discount");
                if (discount != null)
                {
                    discount.Name = "flyerDiscount"; //it was the only item discount type
                    // The item's discount goes through the same conversion as flyer entries in
                    // discountData, so both end up with the same cls and child names. It is
                    // converted whatever its isManuallySet value.
                    ConvertFlyerDiscountItem(discount);
                }
            }

            var discountDataElement = xml.Element("discountData");
            var deletedDiscountsElement = xml.Element("deletedDiscounts");
            // Both discountData and deletedDiscounts are expected as direct children here. They
            // are detached first and re-added under the new parent.
            discountDataElement.Remove();
            deletedDiscountsElement.Remove();
            var discountsElement = new XElement("discounts");
            // The new element is inserted right before the items element, so items must also be a
            // direct child of the order.
            xml.Element("items").AddBeforeSelf(discountsElement);
            discountsElement.Add(discountDataElement);
            discountsElement.Add(deletedDiscountsElement);
            // Renaming after the Add works because this is the same element object now inside
            // discounts. Deleted entries become disabledDiscounts with a CloneSafeSynchronizedList
            // cls.
            deletedDiscountsElement.Name = "disabledDiscounts";
            deletedDiscountsElement.Add(new XAttribute("cls", "CloneSafeSynchronizedList"));
            var status = xml.Element("status");
            // A missing status, or one equal to NEW in any letter case, files the discount entries
            // under items. Any other status files them under oldItems. For example, "new" gives
            // items.
            if (status == null || status.Value.ToUpperInvariant() == "NEW")
            {
                discountDataElement.Name = "items";
            }
            else
            {
                discountDataElement.Name = "oldItems";
            }

            //remove all suggested discounts - users really unlikely have used discounts create for other reasons...
            discountDataElement.GetList().Where(elem => elem.Element("isManuallySet").Value == "false").Remove();

            // After the filter above, only entries whose isManuallySet is not "false" remain. Each
            // loop re-reads the list and picks entries by their old cls, so FlyerDiscountItem
            // entries get the flyer conversion here.
            foreach (var item in discountDataElement.GetList().Where(elem => elem.Attribute("cls").Value == "Brarovo.CashServer.Data.FlyerDiscountItem"))
            {
                ConvertFlyerDiscountItem(item);
            }

            //seems simple correction items are never used (since they are just weird item sales)
            foreach (var item in discountDataElement.GetList().Where(elem => elem.Attribute("cls").Value == "Brarovo.CashServer.Data.SimpleCorrectionItem"))
            {
                // Simple correction entries become SimpleDiscountItem. Each loop matches a
                // different old cls and writes a new one, so an entry is converted at most once.
                ConvertDiscountItem(item, "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.SimpleDiscountItem, Brarovo.CashServer");
            }

            foreach (var item in discountDataElement.GetList().Where(elem => elem.Attribute("cls").Value == "Brarovo.CashServer.Data.DiscountCardItem"))
            {
                // Card entries go through the same generic conversion, using the CardDiscountItem
                // type name.
                ConvertDiscountItem(item, "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.CardDiscountItem, Brarovo.CashServer");
            }

            return sourceType;
        }

        private static void ConvertFlyerDiscountItem(XElement flyerDiscountItem)
        {
            ConvertDiscountItemCommon(flyerDiscountItem, "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.FlyerDiscountItem, Brarovo.CashServer");

            // Flyer entries keep their other fields but lose discountFixed, and flyerCount is
            // renamed to flyersCount.
            flyerDiscountItem.Elements("discountFixed").Remove();
            flyerDiscountItem.RenameElement("flyerCount", "flyersCount");
        }

        private static void ConvertDiscountItem(XElement simpleDiscountItem, string className)
        {
            // The common renames run first. The three value fields removed afterwards do not carry
            // over into the new types.
            ConvertDiscountItemCommon(simpleDiscountItem, className);

            simpleDiscountItem.Elements("percent").Remove(); //nullable, not required, always null
            simpleDiscountItem.Elements("lastDiscountValue").Remove();
            simpleDiscountItem.Elements("lastDiscountPercent").Remove();
        }

        private static void ConvertDiscountItemCommon(XElement discountItem, string className)
        {
            // The cls value is replaced with the full type name string passed in, which includes
            // the trailing ", Brarovo.CashServer" part.
            discountItem.Attribute("cls").Value = className;

            discountItem.Elements("status").Remove();
            discountItem.RenameElement("discountType", "type");
            discountItem.RenameElement("auth", "authData");

            // Every converted entry has its isManuallySet element renamed to source with the value
            // User. The element must exist, and the earlier filter reads it too.
            var isManuallyElement = discountItem.Element("isManuallySet");
            isManuallyElement.Name = "source";
            isManuallyElement.Value = "User";
        }
    }
}
