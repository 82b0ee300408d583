/*
 * Renames customer references in orders. The 'customers' collection element becomes 'customerIds'.
 * A 'customer' child becomes 'customerId' in three places: discount change entries, fixed applied
 * discount results and the applied price category. Apply finds these containers and hands each one
 * to ReplaceElement, which swaps the single field. A part that is missing from the entity is
 * skipped.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;
	using System.Xml.Linq;

	using UpgradeEngine;

	/// <summary>
	/// Переименовывает поле 'customer' в 'customers' в заказе.
	/// </summary>
	/// <remarks>
	/// Подробнее ставится задача RMS-42675.
	/// </remarks>
	internal sealed class RMS42675RenameOrderFieldCustomersToCustomerIds : IEntityUpdateRule
	{
		private const string OldFieldCollectionName = "customers";
		private const string NewFieldCollectionName = "customerIds";

		private const string OldFieldName = "customer";
		private const string NewFieldName = "customerId";

		private const string AppliedPriceCategoryTagName = "appliedPriceCategory";

		private const string DiscountsTagName = "discounts";
		private const string FixedAppliedDiscountsTagName = "fixedAppliedDiscounts";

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
				return 34;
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
			var customerElementsXml = xml.Element(OldFieldCollectionName);
			if (customerElementsXml != null)
			{
				// Setting the name keeps the element's children and its place; only the tag
				// changes.
				customerElementsXml.Name = NewFieldCollectionName;
			}

			var discountChangesEntriesXml = xml.Element(DiscountsTagName);
			if (discountChangesEntriesXml != null)
			{
				// Walks two levels down from 'discounts'. For discounts/items/x, each x is passed
				// on. The children of 'fixedAppliedDiscounts' are reached here as well.
				var orderDiscountChangesXml = discountChangesEntriesXml.Elements().SelectMany(item => item.Elements());
				foreach (var orderDiscountChangesXmlEntity in orderDiscountChangesXml)
				{
					ReplaceElement(orderDiscountChangesXmlEntity);
				}

				var autoDiscountApplyResultXml = discountChangesEntriesXml.Element(FixedAppliedDiscountsTagName);
				if (autoDiscountApplyResultXml != null)
				{
					// Goes one level deeper than the loop above, to the children of each fixed
					// applied entry, such as a nested discount element.
					var autoDiscountApplyResultXmlEntities = autoDiscountApplyResultXml.Elements().SelectMany(item => item.Elements());
					foreach (var autoDiscountApplyResultXmlEntity in autoDiscountApplyResultXmlEntities)
					{
						ReplaceElement(autoDiscountApplyResultXmlEntity);
					}
				}
			}

			var appliedPriceCategoryEntityXml = xml.Element(AppliedPriceCategoryTagName);
			if (appliedPriceCategoryEntityXml != null)
			{
				ReplaceElement(appliedPriceCategoryEntityXml);
			}

			return sourceType;
		}

		/// <summary>
		/// Replaces the 'customer' child with a 'customerId' child that carries the same text. A
		/// container without that child is left as it is.
		/// </summary>
		private static void ReplaceElement(XContainer xmlElement)
		{
			var oldFieldXml = xmlElement.Element(OldFieldName);
			if (oldFieldXml == null)
			{
				return;
			}

			var value = oldFieldXml.Value;
			oldFieldXml.Remove();
			// The new element is added last, so it may sit in a different place among its siblings
			// than the removed one.
			xmlElement.Add(new XElement(NewFieldName, value));
		}
	}
}
