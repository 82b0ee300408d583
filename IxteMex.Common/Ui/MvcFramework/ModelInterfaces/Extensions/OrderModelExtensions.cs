/*
 * Extension methods on the order model that split not-deleted plain and compound products by
 * whether their state is Added, and that turn the order's multiple selection into entry ids or
 * root order items. GetAddedProducts and GetUndeletableProducts share one private filter and pass
 * it complementary state predicates. The two selection methods are lazy iterators over
 * ItemsInMultipleSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
	/// <summary>
	/// Расширения <see cref="IOrderModel"/>.
	/// </summary>
	public static class OrderModelExtensions
	{
		/// <summary>
		/// Получить добавленные в заказ продукты: блюда/комбо, составные позиции и т.д.
		/// </summary>
		public static IEnumerable<IOrderItemModel> GetAddedProducts(this IOrderModel orderModel)
		{
			// Keeps only items whose state equals Added. GetUndeletableProducts takes the
			// complement.
			return orderModel.GetNotDeletedProductsWithCompounds(state => state == OrderProductState.Added);
		}

		/// <summary>
		/// Получить продукты заказа, которые нельзя удалить: блюда/комбо, составные позиции и т.д.
		/// </summary>
		public static IEnumerable<IOrderItemModel> GetUndeletableProducts(this IOrderModel orderModel)
		{
			// Any state other than Added lands here, so a newly added OrderProductState value
			// falls into this group by default.
			return orderModel.GetNotDeletedProductsWithCompounds(state => state != OrderProductState.Added);
		}

		private static IEnumerable<IOrderItemModel> GetNotDeletedProductsWithCompounds(
			this IOrderModel orderModel,
			Func<OrderProductState, bool> stateFilter)
		{
			if (orderModel == null)
				throw new ArgumentNullException(nameof(orderModel));

			// Plain products come only from NotDeletedProducts. From
			// NotDeletedProductsWithCompounds only IOrderItemCompoundModel entries are taken, and
			// the same state filter is applied to both parts.
			return
				orderModel.NotDeletedProducts.Where(p => stateFilter(p.State)).Cast<IOrderItemModel>()
					.Concat(
						orderModel.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>().Where(p => stateFilter(p.State)));
		}

		/// <summary>
		/// Возвращает id выбранных элементов. Возвращенный IEnumerable содержит id всех элементов заказа, включая элементы, добавленные
		/// путём включения составного заказа в текущий.
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="excludeModifiersWithSelectedParent">Не учитывается</param>
		public static IEnumerable<Guid> GetSelectedOrderItems(this IOrderModel order, bool excludeModifiersWithSelectedParent = false)
		{
			// Because the method uses yield, this check runs on the first MoveNext, not when the
			// method is called.
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			foreach (var selectedItem in order.ItemsInMultipleSelection)
			{
				// The four type tests are independent ifs, not else-if. A selected item matching
				// several of them yields one id per match.
				if ((selectedItem as IOrderItemWithDishModelBase) is { } productModel)
					yield return productModel.BaseOrderEntry.Id;

				if ((selectedItem as IOrderItemCompoundModel) is { } compoundProductModel)
				{
					// For a compound, its own order item comes first, followed by its included
					// children. This is how items of an included compound order reach the result.
					foreach (var item in compoundProductModel.CompoundOrderItem.WithIncludedChildren())
						yield return item.Id;
				}

				if ((selectedItem as IOrderItemComponentModel) is { } componentProductModel)
					yield return componentProductModel.Id;

				// The excludeModifiersWithSelectedParent parameter is never read, so selected
				// modifiers are always listed.
				if ((selectedItem as IOrderItemCompoundModifierModelBase) is { } modifierComponentModel)
					yield return modifierComponentModel.Id;
			}
		}

		/// <summary>
		/// Только корневые элементы
		/// </summary>
		public static IEnumerable<IRootOrderItem> GetSelectedOrderRootItems(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			foreach (var selectedItem in order.ItemsInMultipleSelection)
			{
				// Unlike GetSelectedOrderItems, components and modifiers yield nothing here. Only
				// products with children and compounds produce root items.
				if ((selectedItem as IOrderItemWithChildrenModelBase) is { } product)
					yield return product.BaseOrderItem;

				if ((selectedItem as IOrderItemCompoundModel) is { } compoundProductModel)
					yield return compoundProductModel.CompoundOrderItem;
			}
		}
	}
}
