/*
 * Replaces the order entry keys in the discountSums dictionaries of each fixed applied discount
 * with plain eid keys. It first indexes the empty, eid-only entries of the order's items and their
 * choice binding entries. Full content found in a key is moved into the matching empty entry, and
 * the key is then rewritten as a k element holding just the eid.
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
	/// ReferenceDiscount: в словарях DiscountSums коллекции FixedAppliedDiscounts
	/// все ссылки на позиции заказа заменены на id.
	/// </summary>
	internal sealed class RMS38012ReferenceDiscountAppliedEntriesById : IEntityUpdateRule {
		public string[] SourceTypes => SourceTypeNames;
		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number => 29;

		public string Apply(XElement xml, string sourceType) {
			// Built before any key is rewritten, so it holds exactly the entries that were empty
			// on input. A repeated eid makes ToDictionary throw.
			var entriesById = xml
				.GetList("items")
				.SelectMany(orderItem => orderItem.GetList("choiceBindingEntries").ContinueWith(orderItem))
				.Where(orderEntry => !orderEntry.HasElements)
				.ToDictionary(orderEntry => orderEntry.Attribute("eid").Value);

			var discountsInfo = xml.Element("discounts");
			if (discountsInfo != null) {
				var appliedDiscounts = discountsInfo.GetList("fixedAppliedDiscounts");
				// Null dictionaries are dropped, so an applied discount without discountSums is
				// skipped.
				var discountSumsDicts = appliedDiscounts.Select(e => e.GetDictionary("discountSums")).Where(d => d != null);
				var discounts = discountSumsDicts.SelectMany(d => d.Keys);
				foreach (var discount in discounts) {
					var appliedEntryId = discount.Attribute("eid").Value;
					// A key with children, say eid 12, moves them into the empty entry 12 and then
					// becomes a k element holding 12. An eid with no empty entry throws
					// KeyNotFoundException.
					if (discount.HasElements) {
						entriesById[appliedEntryId].Add(discount.Elements());
					}
					discount.ReplaceWith(new XElement("k", appliedEntryId));
				}
			}
			return sourceType;
		}
	}
}
