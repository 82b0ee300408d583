/*
 * Works out the default quantity of a modifier on an order item. For a compound item the amount
 * comes from the components' modifier binding additions matched by modifier product and product
 * group, and the primary and secondary components must agree or the result is 0. Other root items
 * fall back to the default stored on the fixed choice binding itself. A separate helper finds the
 * group binding that owns a child binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DefaultAmountHelper
	{
		#region IChoiceBindingEntry

		public static int GetDefaultAmount(this IChoiceBindingEntry choiceBindingEntry, IRootOrderItem parent)
		{
			var compound = parent as ICompoundOrderItem;
			// A compound parent is answered from its components; otherwise the entry's simple
			// binding is used when it has no parent group modifier, and its child binding when it
			// has one.
			if (compound != null)
				return compound.GetDefaultAmount(choiceBindingEntry.Dish, choiceBindingEntry.ParentGroupModifer);
			return choiceBindingEntry.ParentGroupModifer == null
				? GetDefaultAmount(choiceBindingEntry.SimpleChoiceBinding, parent)
				: GetDefaultAmount(choiceBindingEntry.ChildChoiceBinding, parent, choiceBindingEntry.ParentGroupModifer);
		}

		public static int GetDefaultAmount(this IChoiceBindingEntry choiceBindingEntry, ICompoundItemComponent parent)
		{
			return choiceBindingEntry.ParentGroupModifer == null
				? GetDefaultAmount(choiceBindingEntry.SimpleChoiceBinding, parent)
				: GetDefaultAmount(choiceBindingEntry.ChildChoiceBinding, parent, choiceBindingEntry.ParentGroupModifer);
		}

		private static int GetDefaultAmount(this ICompoundItemComponent component, IProduct modifierProduct,
			IProductGroup modifierProductGroup)
		{
			// SingleOrDefault throws when two additions match the same product and group; no match
			// yields 0.
			var addition = component.ModifierBindingAdditions
				.SingleOrDefault(a => a.Product == modifierProduct && a.ProductGroup == modifierProductGroup);
			return addition?.DefaultAmount ?? 0;
		}

		private static int GetDefaultAmount(this ICompoundOrderItem compound, IProduct modifierProduct, IProductGroup modifierProductGroup)
		{
			var primaryAmount = compound.PrimaryComponent.GetDefaultAmount(modifierProduct, modifierProductGroup);
			if (compound.SecondaryComponent == null)
				return primaryAmount;
			var secondaryAmount = compound.SecondaryComponent.GetDefaultAmount(modifierProduct, modifierProductGroup);
			// Example: primary 2 and secondary 2 give 2; primary 2 and secondary 1 give 0.
			return primaryAmount != secondaryAmount ? 0 : primaryAmount;
		}

		#endregion;

		public static int GetDefaultAmount(this IFixedChildChoiceBinding fixedChildChoiceBinding, ICompoundItemComponent parent, IProductGroup modifierProductGroup)
		{
			return parent.GetDefaultAmount(fixedChildChoiceBinding.Product, modifierProductGroup);
		}

		public static int GetDefaultAmount(this IFixedSimpleChoiceBinding fixedSimpleChoiceBinding, ICompoundItemComponent parent)
		{
			// A simple binding has no group, so only additions whose ProductGroup is null can
			// match.
			return parent.GetDefaultAmount(fixedSimpleChoiceBinding.Product, null);
		}

		public static int GetDefaultAmount(this IFixedChildChoiceBinding fixedChildChoiceBinding, IRootOrderItem parent, IProductGroup modifierProductGroup)
		{
			var compound = parent as ICompoundOrderItem;
			// A non-compound parent yields the binding's own DefaultAmount.
			return compound?.GetDefaultAmount(fixedChildChoiceBinding.Product, modifierProductGroup) ?? fixedChildChoiceBinding.DefaultAmount;
		}

		public static int GetDefaultAmount(this IFixedSimpleChoiceBinding fixedSimpleChoiceBinding, IRootOrderItem parent)
		{
			var compound = parent as ICompoundOrderItem;
			return compound?.GetDefaultAmount(fixedSimpleChoiceBinding.Product, null) ?? fixedSimpleChoiceBinding.DefaultAmount;
		}

		public static IProductGroup GetProductGroup(this IFixedChildChoiceBinding fixedChildChoiceBinding, IEnumerable<IFixedGroupChoiceBinding> fixedGroupChoiceBindings)
		{
			if (fixedChildChoiceBinding == null)
				throw new ArgumentNullException(nameof(fixedChildChoiceBinding));
			if (fixedGroupChoiceBindings == null)
				throw new ArgumentNullException(nameof(fixedGroupChoiceBindings));
			// Exactly one group must list this child binding; none or several make Single throw.
			return fixedGroupChoiceBindings.Where(g => g.ChildBindings.Contains(fixedChildChoiceBinding)).Select(g => g.ProductGroup).Single();
		}
	}
}
