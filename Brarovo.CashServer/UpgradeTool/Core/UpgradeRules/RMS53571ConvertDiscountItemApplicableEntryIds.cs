/*
 * Turns each discount's applicableEntryIds from a plain list of ids into key/value pairs, pairing
 * every id with the discount's userSum. Discounts are gathered from the discounts/items list and
 * from the discount child of each fixedAppliedDiscounts entry. Discounts without
 * applicableEntryIds are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal sealed class RMS53571ConvertDiscountItemApplicableEntryIds : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public int Number
		{
			get
			{
				return 59;
			}
		}

		public string[] SourceTypes
		{
			get
			{
				return RMS53571ConvertDiscountItemApplicableEntryIds.SourceTypeNames;
			}
		}

		public string Apply(XElement xml, string sourceType)
		{
			XElement discountsElement = xml.Element("discounts");
			if (discountsElement != null)
			{
				// Each anonymous pair keeps a discount together with its applicableEntryIds
				// element, so the rewrite can happen in place. The query is lazy and is evaluated
				// by the foreach below.
				var discountEntries = discountsElement.GetList("items").Concat(from x in discountsElement.GetList("fixedAppliedDiscounts")
				select x.Element("discount")).Select(x => new
				{
					Discount = x,
					ApplicableEntryIds = x.Element("applicableEntryIds")
				})
				.Where(x => x.ApplicableEntryIds != null);
				foreach (var discountEntry in discountEntries)
				{
					XElement discount = discountEntry.Discount;
					XElement applicableEntryIds = discountEntry.ApplicableEntryIds;
					// A missing userSum becomes "0", so every id of such a discount is paired with
					// 0.
					string userSum = (discount.Element("userSum")?.Value) ?? "0";
					List<XElement> convertedApplicableEntryIds = new List<XElement>();
					// ToList reads all id values before ReplaceAll rewrites the same
					// applicableEntryIds element.
					foreach (string key in (from x in discount.GetList("applicableEntryIds")
					select x.Value).ToList<string>())
					{
						convertedApplicableEntryIds.Add(new XElement("k", key));
						convertedApplicableEntryIds.Add(new XElement("v", userSum));
					}
					// For example, ids a and b with userSum 5 become the alternating children k=a,
					// v=5, k=b, v=5.
					applicableEntryIds.ReplaceAll(convertedApplicableEntryIds);
				}
			}
			return sourceType;
		}

		private static readonly string[] SourceTypeNames = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};
	}
}
