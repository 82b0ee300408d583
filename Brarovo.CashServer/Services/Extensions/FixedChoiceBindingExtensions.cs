using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Contexts;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Both overloads apply the same rule and differ only in the parent type given to
	/// DefaultAmountHelper.
	/// </summary>
	public static class FixedChoiceBindingExtensions
	{
		/// <summary>
		/// Возвращает, является ли модификатор нулевым модификатором, который должен быть спрятан.
		/// Метод не учитывает, что для групп модификаторов родителя могут действовать правила аналогичные правилам
		/// взаимоисключения, а также не учитывает выбранное значение количества по умолчанию.
		/// </summary>
		public static bool IsZeroMutexModifier(this IFixedChildChoiceBinding childChoiceBinding,
			IRootOrderItem parent, IFixedGroupChoiceBinding groupChoiceBinding)
		{
			if (childChoiceBinding == null)
			{
				throw new ArgumentNullException(nameof(childChoiceBinding));
			}
			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}
			if (groupChoiceBinding == null)
			{
				throw new ArgumentNullException(nameof(groupChoiceBinding));
			}
			// The child must belong to the given group, because the group's limits decide the
			// result.
			if (!groupChoiceBinding.ChildBindings.Contains(childChoiceBinding))
			{
				throw new ArgumentException("GroupChoiseBinding does not contain ChildChoiseBinding");
			}

			// A modifier is hidden only when the setting is on, the child asks to be hidden at its
			// default amount, its default amount is 1 and the group requires exactly one choice.
			// Any other minimum or maximum, such as 0..1, keeps it visible.
			return ServiceFactory.Instance.Config.HideZeroMutexModifiers
				   && childChoiceBinding.HideIfDefaultAmount
				   && DefaultAmountHelper.GetDefaultAmount(childChoiceBinding, parent, groupChoiceBinding.ProductGroup) == 1
				   && groupChoiceBinding.MinimumAmount == 1
				   && groupChoiceBinding.MaximumAmount == 1;
		}

		/// <summary>
		/// Возвращает, является ли модификатор нулевым модификатором, который должен быть спрятан.
		/// Метод не учитывает, что для групп модификаторов родителя могут действовать правила аналогичные правилам
		/// взаимоисключения, а также не учитывает выбранное значение количества по умолчанию.
		/// </summary>
		public static bool IsZeroMutexModifier(this IFixedChildChoiceBinding childChoiceBinding,
			ICompoundItemComponent parent, IFixedGroupChoiceBinding groupChoiceBinding)
		{
			if (childChoiceBinding == null)
			{
				throw new ArgumentNullException(nameof(childChoiceBinding));
			}
			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}
			if (groupChoiceBinding == null)
			{
				throw new ArgumentNullException(nameof(groupChoiceBinding));
			}
			// The child must belong to the given group, because the group's limits decide the
			// result.
			if (!groupChoiceBinding.ChildBindings.Contains(childChoiceBinding))
			{
				throw new ArgumentException("GroupChoiseBinding does not contain ChildChoiseBinding");
			}

			return ServiceFactory.Instance.Config.HideZeroMutexModifiers
				   && childChoiceBinding.HideIfDefaultAmount
				   && DefaultAmountHelper.GetDefaultAmount(childChoiceBinding, parent, groupChoiceBinding.ProductGroup) == 1
				   && groupChoiceBinding.MinimumAmount == 1
				   && groupChoiceBinding.MaximumAmount == 1;
		}

		private static ICafeSetup CafeSetup => ServiceFactory.Instance.Config.CafeSetup.Instance;
	}
}
