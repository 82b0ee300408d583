/*
 * Turns discount keys in bonus payment events into references to order entries by eid. Apply first
 * indexes by eid the childless entries among the items and their choiceBindingEntries. It then
 * walks bonusItems through bonusEvent and orderPaymentEvent to each key of every discountSums
 * dictionary.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-44611
	internal sealed class RMS44611ReferenceDiscountAppliedEntriesByIdForBonuses : IEntityUpdateRule
	{
		public string[] SourceTypes
		{
			get { return SourceTypeNames; }
		}

		public int Number
		{
			get { return 41; }
		}
		
		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public string Apply(XElement xml, string sourceType)
		{
			// ToDictionary throws if two indexed entries share an eid.
			var orderEntries = 
				xml.GetList("items")
					.SelectMany(orderItem => orderItem.GetList("choiceBindingEntries").ContinueWith(orderItem))
					.Where(orderEntry => !orderEntry.HasElements)
					.ToDictionary(orderEntry => orderEntry.Attribute("eid").Value);

			var success = true;
			foreach (var bonusItem in xml.GetList("bonusItems"))
			{
				if (!success) break;
				var bonusEvent = bonusItem.Element("bonusEvent");
				if (bonusEvent == null) continue;

				var paymentEvent = bonusEvent.Element("orderPaymentEvent");
				if (paymentEvent == null) continue;

				foreach(var discountKey in from discountSums in paymentEvent.GetList("discountData").Select(e => e.GetDictionary("discountSums"))
										where discountSums != null
				                        from discountKey in discountSums.Keys
				                        select discountKey)
				{
					var eid = discountKey.Attribute("eid");
					if (eid == null)
					{
						// A key without eid ends this event's loop, and the check at the top of
						// the outer loop then skips all later bonus items; keys converted before
						// that stay converted.
						success = false;
						break;
					}
					var key = eid.Value;
					// Example: a key with eid "7" and children has those children copied into
					// indexed entry 7 and is then replaced by <k>7</k>; an eid with no indexed
					// entry makes the indexer throw.
					if (discountKey.HasElements) orderEntries[key].Add(discountKey.Elements());
					discountKey.ReplaceWith(new XElement("k", key));
				}
			}
			return sourceType;
		}
	}
}
