using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IProductOrderItem"/>.
	/// </summary>
	public static class ProductOrderItemExtentions
	{
		/// <summary>
		/// Checks if each modifier group in <paramref name="orderItem"/> has the amount limit set and violated.
		/// Returns error message.
		/// Returns <c>null</c> otherwise.
		/// Does not check any other limit.
		/// </summary>
		/// <param name="orderItem">Order item.</param>
		/// <exception cref="ArgumentNullException"><paramref name="orderItem"/> is <c>null</c>.</exception>
		/// <exception cref="ObjectDisposedException">Order does not exist.</exception>
		public static string CheckModifiersGroupAmountLimit(this IProductOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));

			// Entries without a parent group are dropped first, so only group modifiers count
			// toward a group's total. The right outer join keeps every fixed group, even one with
			// no chosen entries, so an empty group still gets checked against its minimum with an
			// amount of 0.
			var groupAmount = orderItem.ChoiceBindingEntries.Where(x => x.ParentGroupModifer != null).GroupBy(m => m.ParentGroupModifer).RightOuterJoin(orderItem.FixedGroupModifiers, g => g.Key, x => x.ProductGroup,
				p => new
				{
					Limit = p.Second,
					Amount = p.First.IsEmpty ? 0 : p.First.Value.Sum(m => m.IsAmountIndependentOfParentAmount() ? m.Amount : m.Amount / orderItem.Amount)
				}).FirstOrDefault(x => x.Amount < x.Limit.MinimumAmount || x.Amount > x.Limit.MaximumAmount);
			// Only the first violating group is reported, in the order the fixed groups are
			// joined.
			return groupAmount == null
				? null 
				: string.Format(OrderScreenLocalResources.ModifiersGroupAmountLimitViolatedErrorMessage, groupAmount.Limit.ProductGroup.Name, groupAmount.Amount, groupAmount.Limit.MinimumAmount, groupAmount.Limit.MaximumAmount);
		}

		/// <summary>
		/// Checks if each modifier in <paramref name="orderItem"/> has the amount limit set and violated.
		/// Returns error message.
		/// Returns <c>null</c> otherwise.
		/// Does not check any other limit.
		/// </summary>
		/// <param name="orderItem">Order item.</param>
		/// <exception cref="ArgumentNullException"><paramref name="orderItem"/> is <c>null</c>.</exception>
		/// <exception cref="ObjectDisposedException">Order does not exist.</exception>
		public static string CheckModifiersAmountLimit(this IProductOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));

			// Each limit is keyed by (group, product). Simple modifiers use a null group, so a
			// product allowed both standalone and inside a group is limited separately in each
			// place.
			var modifierAmount = orderItem.FixedSimpleModifiers
				.Select(x => new
				{
					MinimumAmount = x.MinimumAmount,
					MaximumAmount = x.MaximumAmount,
					ParentAmount = orderItem.Amount,
					Key = Tuples.Pair<IProductGroup, IProduct>(null, x.Product)
				})
				.Concat(orderItem.FixedGroupModifiers.SelectMany(g =>
					g.ChildBindings.Select(x => new
					{
						MinimumAmount = x.MinimumAmount,
						MaximumAmount = x.MaximumAmount,
						ParentAmount = orderItem.Amount,
						Key = Tuples.Pair<IProductGroup, IProduct>(g.ProductGroup, x.Product)
					})))
				.LeftOuterJoin(orderItem.ChoiceBindingEntries, x => x.Key, m => Tuples.Pair<IProductGroup, IProduct>(m.ParentGroupModifer, m.Dish),
					p => new
					{
						Limit = p.First,
						Amount = p.Second.IsEmpty ? 0 : (p.Second.Value.IsAmountIndependentOfParentAmount() ? p.Second.Value.Amount :
							p.Second.Value.Amount / p.First.ParentAmount)
					})
				.FirstOrDefault(x => x.Amount < x.Limit.MinimumAmount || x.Amount > x.Limit.MaximumAmount);
			return modifierAmount == null
				? null
				: string.Format(OrderScreenLocalResources.ModifierAmountLimitViolatedErrorMessage, modifierAmount.Limit.Key.Second.Name, modifierAmount.Amount,
					modifierAmount.Limit.MinimumAmount, modifierAmount.Limit.MaximumAmount);
		}

		/// <summary>
		/// Checks if a product order item violates any modifier amount limit.
		/// Returns error message.
		/// Returns <c>null</c> otherwise.
		/// </summary>
		/// <param name="orderItem">Order item.</param>
		/// <exception cref="ArgumentNullException"><paramref name="orderItem"/> is <c>null</c>.</exception>
		/// <exception cref="ObjectDisposedException">Order does not exist.</exception>
		public static string CheckProductOrderItem(this IProductOrderItem orderItem)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));

			// Group limits are checked before single-modifier limits, so at most one message is
			// returned, and a group violation hides any single-modifier violation.
			return orderItem.CheckModifiersGroupAmountLimit() ?? orderItem.CheckModifiersAmountLimit();
		}

		/// <summary>
		/// Возвращает признак того, что позиция состава помечается и ей ещё не присвоена пометка.
		/// </summary>
		/// <param name="product">Позиция состава.</param>
		public static bool CanSetMarkButIsNotMarked(this IProductOrderItem product)
		{
			// Items that cannot be marked, or whose mark scanning was skipped, never need a mark.
			if(!product.Dish.CanSetMark() || product.IsCommodityMarkScanningSkipped)
				return false;
			// Without the multi-quantity marks licence, or for dishes with containers, one mark
			// covers the whole item.
			if(!ServiceFactory.Instance.License.IsMultiQtyMarksActive || product.Dish.Containers.Any())
				return product.CommodityMark == null;

			// In multi-quantity mode each unit needs its own code. For example, an amount of 3
			// with 2 codes still needs marking. A null Codes list counts as zero codes.
			return (product.Codes?.Count ?? 0) < product.Amount;
		}

		/// <summary>
		/// Возвращает неудаленные выбираемые модификаторы позиции состава, помечаемые и не имеющие пометки.
		/// </summary>
		/// <param name="product">Позиция состава.</param>
		public static IEnumerable<IChoiceBindingEntryBuilder> GetNotDeletedProductModifiersWithoutCommodityMark(
			this IProductOrderItemBuilder product)
		{
			// Deleted modifiers are excluded, so they never block marking.
			return product.ChoiceBindingEntries.Where(
				modifier => !modifier.IsDeleted() && modifier.CanSetMarkButIsNotMarked());
		}
		
		/// <summary>
		/// True only if product need marking multiQty and need mark scanning (or not marked yet)
		/// </summary>
		/// <param name="product">order item</param>
		public static bool NeedsMarkingMultiQty(this IProductOrderItem product)
		{
			// Unlike CanSetMarkButIsNotMarked, this ignores the skipped-scanning flag, the licence
			// and containers, and only compares the number of codes with the amount.
			if (!product.Dish.CanSetMark()) return false;
			return (product.Codes?.Count ?? 0) < product.Amount;
		}
	}
}
