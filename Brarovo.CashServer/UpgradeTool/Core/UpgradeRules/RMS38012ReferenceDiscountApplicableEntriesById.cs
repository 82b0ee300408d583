/*
 * Turns the applicableEntries list of each discount in an order into applicableEntryIds, a list of
 * bare eid values. An entry written in full inside a discount has a matching empty, eid-only
 * element among the order's entries. Its content is moved into that element before the reference
 * is cut down to its id, so no entry data is lost.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Framework.Common;
using EnumerableExtensions = Brarovo.Framework.Common.EnumerableExtensions;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// ReferenceDiscount: коллекция ApplicableEntries переименована в ApplicableEntryIds
	/// и все ссылки на позиции заказа заменены на id.
	/// </summary>
	internal sealed class RMS38012ReferenceDiscountApplicableEntriesById : IEntityUpdateRule {
		public string[] SourceTypes => SourceTypeNames;
		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number => 28;

		public string Apply(XElement xml, string sourceType) {
			// Indexes by eid the entries with no child elements, taken from each item and its
			// choiceBindingEntries. The index is built before any content is moved, and
			// ToDictionary throws on a repeated eid.
			var orderEntriesById = xml
				.GetList("items")
				.SelectMany(orderItem => orderItem.GetList("choiceBindingEntries").ContinueWith(orderItem))
				.Where(orderEntry => !orderEntry.HasElements)
				.ToDictionary(orderEntry => orderEntry.Attribute("eid").Value);
			var discountsInfo = xml.Element("discounts");
			if (discountsInfo != null) {
				var discounts = discountsInfo.GetList("items").Select(e => e.Element("applicableEntries")).Where(e =>e != null);
				foreach (var applicableEntries in discounts) {
					applicableEntries.Name = "applicableEntryIds";
					// ToList fixes the children before ReplaceWith changes the list being walked.
					// A full entry with eid 7 hands its children to the empty entry 7 and is
					// replaced by an i element holding 7. An eid missing from the index throws
					// KeyNotFoundException.
					foreach (var orderEntry in applicableEntries.GetList().ToList()) {
						var orderEntryId = orderEntry.Attribute("eid").Value;
						if (orderEntry.HasElements) {
							orderEntriesById[orderEntryId].Add(orderEntry.Elements());
						}
						orderEntry.ReplaceWith(new XElement("i", orderEntryId));
					}
				}
			}
			return sourceType;
		}
	}
}
