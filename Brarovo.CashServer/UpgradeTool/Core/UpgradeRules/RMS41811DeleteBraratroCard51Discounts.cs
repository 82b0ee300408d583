/*
 * For an order in status NEW, discount items whose class attribute names the card discount type
 * are removed from the order's 'discounts' list. For an order in status BILL, those discounts
 * stay, but each matching fixed applied result gets its 'source' set to "Auto". Any other status
 * leaves the entity unchanged.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Удаляет скидки скидочно-накопительной карты type 5 из заказа.
	/// </summary>
	internal sealed class RMS41811DeleteBraratroCard51Discounts : IEntityUpdateRule
	{
		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 38;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.SourceTypes"/>
		public string[] SourceTypes
		{
			get
			{
				return SourceTypeNames;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Apply"/>
		public string Apply(XElement xml, string sourceType)
		{
			// The 'discounts' element is read once here and serves both status branches below.
			var discountChangesEntriesXml = xml.Element("discounts");

			// Only the text of 'status' is compared, and the comparison is exact, so values other
			// than NEW and BILL fall through untouched.
			var statusName = xml.Element("status").Value;
			if (statusName == "NEW")
			{
				foreach (var orderDiscountXml in discountChangesEntriesXml.GetList("items"))
				{
					var classAttribute = orderDiscountXml.TryGetClassNameAttribute();
					// The match is an exact string comparison against the assembly-qualified name,
					// so any other spelling of the class name is kept.
					if (classAttribute != null && classAttribute.Value == "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.BraratroCardDiscountItem, Brarovo.CashServer")
					{
						orderDiscountXml.Remove();
					}
				}
			}
			else if (statusName == "BILL")
			{
				// For a billed order, each fixed applied entry is narrowed to its inner 'discount'
				// element, and that element's class attribute decides the update.
				var autoDiscountApplyResultsXml = discountChangesEntriesXml.GetList("fixedAppliedDiscounts")
														.Select(e => e.Element("discount"));
				foreach (var autoDiscountApplyResultXml in autoDiscountApplyResultsXml)
				{
					var classAttribute = autoDiscountApplyResultXml.TryGetClassNameAttribute();
					if (classAttribute != null && classAttribute.Value == "Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.BraratroCardDiscountItem, Brarovo.CashServer")
					{
						// поле никогда не бывает пустым, т.к. сам факт применения скидочно-накопительной карты говорит о наличии данных
						autoDiscountApplyResultXml.Element("source").SetValue("Auto");
					}
				}
			}

			// The source type is returned as it came, because only the content changes.
			return sourceType;
		}
	}
}
