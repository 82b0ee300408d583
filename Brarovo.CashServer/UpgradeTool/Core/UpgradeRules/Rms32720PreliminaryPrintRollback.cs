/*
 * Undoes a preliminary print on table-service orders that have a reservation. An order qualifies
 * only when reserveId parses to a non-empty GUID and at least one item is printed, in course at
 * most 1, and not yet started cooking. Every printed item that has not started cooking is then
 * handled, in any course: live items are reverted to unprinted, and deleted ones are given a
 * cookingStartTime instead.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS32720PreliminaryPrintRollback : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder"
        };

        public int Number { get { return 6; } }
        public string[] SourceTypes { get { return SourceTypeNames; } }

        public string Apply(XElement xml, string sourceType)
        {
            if (!OrderWasPreliminaryPrinted(xml))
                return sourceType;
            var preliminaryPrintedItems = xml.GetEntities("items")
                .Where(item => ItemWasPrinted(item) && !ItemCookingWasStarted(item));
            foreach (var item in preliminaryPrintedItems)
            {
                var itemCourse = GetItemCourse(item);
                
                var deletedElement = item.Element("deleted");
                if (deletedElement != null && deletedElement.Value == "true")
                {
                    // Deleted items stay printed. For course at most 1, a cookingStartTime equal
                    // to printTime is inserted right after printTime, which must exist. For course
                    // 2 and above nothing changes.
                    if (itemCourse <= 1)
                    {
                        var printTimeElement = item.Element("printTime");
                        printTimeElement.AddAfterSelf(new XElement("cookingStartTime", printTimeElement.Value));
                    }
                }
                else
                {
                    // A live item goes back to unprinted: printed becomes false, printTime is
                    // removed, and serveGroupNumber, if present, is reset to 0. Example: an item
                    // with printed true and course 2 that is not deleted ends up unprinted with no
                    // printTime.
                    item.Element("printed").Value = "false";
                    item.Element("printTime").Remove();
                    var serveGroupElement = item.Element("serveGroupNumber");
                    if (serveGroupElement != null)
                        serveGroupElement.Value = "0";
                }
            }                                    
            return sourceType;
        }

        private static bool OrderWasPreliminaryPrinted(XElement order)
        {
            var reserveIdElement = order.Element("reserveId");
            if (reserveIdElement == null)
                return false;
            Guid reserveId;
            if (!Guid.TryParse(reserveIdElement.Value, out reserveId) || reserveId == Guid.Empty)
                return false;
            return order.GetEntities("items").Any(ItemWasPreliminaryPrinted);
        }

        private static bool ItemWasPreliminaryPrinted(XElement item)
        {
            return ItemWasPrinted(item) && GetItemCourse(item) <= 1 && !ItemCookingWasStarted(item);
        }

        /// <summary>
        /// These item helpers expect printed and course children on every item. A missing child
        /// throws, and course must parse as an integer.
        /// </summary>
        private static bool ItemWasPrinted(XElement item)
        {
            return item.Element("printed").Value == "true";
        }

        private static bool ItemCookingWasStarted(XElement item)
        {
            return item.Element("cookingStartTime") != null;
        }

        private static int GetItemCourse(XElement item)
        {
            return int.Parse(item.Element("course").Value);
        }
    }
}
