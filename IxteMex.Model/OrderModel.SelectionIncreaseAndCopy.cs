/*
 * Decides whether the order's current multi-selection may have its amount increased, and whether
 * its lines may be copied. Both checks read IsEditable and ItemsInMultipleSelection and return
 * false early for a non-editable order, for time-pay lines, for dependent lines selected without a
 * line of their parent kind, and for combo members whose combo is not selected. Only then do they
 * ask each product and compound line's CanAddOne or CanCopyOne.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;

namespace IxteMex.Model
{
	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel
	{
        private bool CalculateCanIncreaseSelectionAmount()
		{
			if (!IsEditable)
			{
				return false;
			}
			if (ItemsInMultipleSelection.Count == 0)
			{
				return false;
			}

			if (ItemsInMultipleSelection.Any(item => (item is IOrderItemTimePayServiceModel) ||
													(item is IOrderItemTimePayServiceEntryModel) ||
													(item is IOrderItemProductCommentModel) ||
													(item is IOrderItemCompoundCommentModel) ||
													(item is IOrderItemMixModel)))
			{
				return false;
			}

			// Compound modifiers and components pass only next to at least one compound, so a
			// selection holding just a component returns false.
			if (!ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().Any())
			{
				if (ItemsInMultipleSelection.Any(item => (item is IOrderItemCompoundModifierModel) ||
														(item is IOrderItemComponentModel) ||
														(item is IOrderItemComponentModifierModel)))
				{
					return false;
				}
			}
			if (!ItemsInMultipleSelection.OfType<IOrderItemProductModel>().Any())
			{
				if (ItemsInMultipleSelection.Any(item => (item is IOrderItemModifierModel)))
				{
					return false;
				}
			}

			var productItem = ItemsInMultipleSelection.OfType<IOrderItemProductModel>().ToArray();
			var compoundItems = ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().ToArray();

			var combosToChangeQuantity = ItemsInMultipleSelection.OfType<IOrderItemComboModel>().ToList();
			if (combosToChangeQuantity.Count > 0)
			{
				// A combo qualifies only when every child's state equals the combo's own state,
				// and one differing child blocks the whole increase.
				if (combosToChangeQuantity.Any(c => c.Children.Any(p => p.GetState() != c.State)))
				{
					return false;
				}
			}

			// Each selected line inside a combo needs that combo selected too. Lines outside any
			// combo give null and are skipped.
			if (ItemsInMultipleSelection.Select(i => i.GetCombo()).Distinct().Any(c => (c != null) && !combosToChangeQuantity.Contains(c)))
			{
				return false;
			}

			// A printed product or compound blocks the increase, whether or not it sits in a
			// combo.
			var isPrintedProduct = productItem.Any(i => i.IsPrinted);
			var isPrintedCompound = compoundItems.Any(i => i.IsPrinted);
			if (isPrintedProduct || isPrintedCompound)
			{
				return false;
			}

			// All is true on an empty array, so a selection of only combos passes here.
			return productItem.All(oi => oi.CanAddOne) && compoundItems.All(oi => oi.CanAddOne);
		}

		private bool CalculateCanCopySelectedItems()
		{
			if (!IsEditable)
			{
				return false;
			}

			if (ItemsInMultipleSelection.Any(item => (item is IOrderItemTimePayServiceModel) || (item is IOrderItemTimePayServiceEntryModel)))
			{
				return false;
			}

			if (!ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().Any())
			{
				if (ItemsInMultipleSelection.Any(item => (item is IOrderItemCompoundModifierModel) || (item is IOrderItemComponentModel) || (item is IOrderItemComponentModifierModel)))
				{
					return false;
				}
			}
			if (!ItemsInMultipleSelection.OfType<IOrderItemProductModel>().Any())
			{
				if (ItemsInMultipleSelection.Any(item => (item is IOrderItemModifierModel) || (item is IOrderItemProductCommentModel) || (item is IOrderItemMixModel)))
				{
					return false;
				}
			}

			var productItem = ItemsInMultipleSelection.OfType<IOrderItemProductModel>().ToArray();
			var compoundItems = ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().ToArray();

			var combosToChangeQuantity = ItemsInMultipleSelection.OfType<IOrderItemComboModel>().ToList();
			// At most one combo may be copied, while an increase accepts several.
			if (combosToChangeQuantity.Count > 1)
			{
				return false;
			}

			if (ItemsInMultipleSelection.Select(i => i.GetCombo()).Distinct().Any(c => (c != null) && !combosToChangeQuantity.Contains(c)))
			{
				return false;
			}

			// Only printed lines outside a combo count here.
			var isPrintedProduct = productItem.Any(i => i.IsPrinted && i.GetCombo() == null);
			var isPrintedCompound = compoundItems.Any(i => i.IsPrinted && i.GetCombo() == null);
			if (isPrintedProduct || isPrintedCompound)
			{
				// A printed line may be copied only as the sole product or sole compound. For
				// example, one printed product plus one unprinted product gives Length 2 and
				// returns false.
				if ((isPrintedProduct && isPrintedCompound) || productItem.Length > 1 || compoundItems.Length > 1)
				{
					return false;
				}
			}
			if (!isPrintedProduct && !isPrintedCompound)
			{
				// With nothing printed, the current selection and every selected product and
				// compound line are asked.
				return SelectedItem != null && SelectedItem.CanCopyOne &&
					productItem.All(oi => oi.CanCopyOne) && compoundItems.All(oi => oi.CanCopyOne);
			}

			// Once a printed line is present, SelectedItem is not consulted.
			return productItem.All(oi => oi.CanCopyOne) && compoundItems.All(oi => oi.CanCopyOne);

		}
	}
}
