/*
 * Bundles the product lines, modifiers and compound item components chosen for a selective
 * discount. Each input sequence is copied into a list at construction, so later changes to the
 * source sequences do not reach this object.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
	{
		public SelectiveDiscountItemSettings(
			IEnumerable<IOrderProductItem> products,
			IEnumerable<IOrderModifierItem> modifiers,
			IEnumerable<IOrderCompoundItemComponent> compoundItemComponents)
		{
			// Every argument is checked before any copying, so a null in any position throws
			// ArgumentNullException and no list is built; elements are copied as given, nulls
			// included.
			if (products == null)
			{
                throw new ArgumentNullException(nameof(products));
			}
			if (modifiers == null)
			{
                throw new ArgumentNullException(nameof(modifiers));
			}
			if (compoundItemComponents == null)
			{
                throw new ArgumentNullException(nameof(compoundItemComponents));
			}

			Products = products.ToList();
			Modifiers = modifiers.ToList();
			CompoundItemComponents = compoundItemComponents.ToList();
		}

		public IReadOnlyCollection<IOrderProductItem> Products { get; }

		public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }

		public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
	}
}
