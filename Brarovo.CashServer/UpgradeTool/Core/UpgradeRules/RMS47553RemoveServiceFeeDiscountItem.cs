/*
 * Strips the class-name attribute from service fee discount entries in an order's discounts
 * element, for the three order types in SourceTypeNames. fixedAppliedDiscounts entries whose class
 * is one of replacedDiscountTypes lose that attribute on themselves and on their discount child.
 * items entries of those types lose it on themselves only. The elements themselves stay; an entry
 * without a class attribute is compared as an empty string and matches neither type.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-47553
	/// <summary>
	/// Удаляет объекты AppliedServiceFeeDiscountItem и ServiceFeeDiscountItem, которых быть не должно. Сами объекты будут созданы кодом при загрузке.
	/// </summary>
	internal sealed class RMS47553RemoveServiceFeeDiscountItem : IEntityUpdateRule
	{
		public string[] SourceTypes
		{
			get { return SourceTypeNames; }
		}

		public int Number
		{
			get { return 45; }
		}
		
		// Список удаляемых типов в одном месте здесь, чтобы не тянуть зависимость на всю сборку TranslationElements
		private readonly string[] replacedDiscountTypes = 
		{
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.AppliedServiceFeeDiscountItem, Brarovo.CashServer",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.ServiceFeeDiscountItem, Brarovo.CashServer"
		};

		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public string Apply(XElement xml, string sourceType)
		{
			// An order without discounts is returned unchanged.
			var discountsElement = xml.Element("discounts");
			if (discountsElement != null)
			{
				foreach (var appliedItemElement in from element in discountsElement.GetList("fixedAppliedDiscounts")
				                                   let className = element.TryGetClassNameAttribute()
				                                   where replacedDiscountTypes.Contains(className != null ? className.Value : string.Empty)
				                                   select element)
				{
					// A matched entry is expected to hold a discount child with its own class
					// attribute; that child's type is not checked against the list.
					appliedItemElement.TryGetClassNameAttribute().Remove();
					appliedItemElement.Element("discount").TryGetClassNameAttribute().Remove();
				}

				foreach (var discountElement in from discountItemElement in discountsElement.GetList("items")
				                                let className = discountItemElement.TryGetClassNameAttribute()
				                                where replacedDiscountTypes.Contains(className != null ? className.Value : string.Empty)
				                                select discountItemElement)
				{
					// Matching is by exact string, so the assembly-qualified suffix must match as
					// well.
					discountElement.TryGetClassNameAttribute().Remove();
				}
			}
			return sourceType;
		}
	}
}
