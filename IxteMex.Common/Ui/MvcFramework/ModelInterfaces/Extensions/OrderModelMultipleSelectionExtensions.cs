using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
	/// <summary>
	/// Расширения для множественного выбора.
	/// </summary>
	public static class OrderModelMultipleSelectionExtensions
	{
		/// <summary>
		/// Убрать выделение со всех продуктов заказа.
		/// </summary>
		/// <param name="order"></param>
		public static void ClearMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Includes combos, so their children are cleared through GetLinearChildren as well.
			foreach (var product in order.ProductsWithCompoundsAndCombos)
			{
				product.ClearMultipleSelection();
			}
		}

		/// <summary>
		/// Убрать выделение с продукта и его детей, если есть.
		/// </summary>
		/// <param name="product"></param>
		public static void ClearMultipleSelection(this IOrderItemModel product)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// Cleared regardless of Deleted, unlike selection, so deleted items never stay
			// selected.
			product.InMultipleSelection = false;

			foreach (var linearChild in product.GetLinearChildren())
			{
				linearChild.InMultipleSelection = false;
			}
		}

		/// <summary>
		/// Выделить продукт и всех его детей, если есть.
		/// </summary>
		/// <param name="product"></param>
		public static void SelectWithChildren(this IOrderItemModel product)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// удалённые не выделяем
			if (product.Deleted)
				return;

			// Children are selected only if not deleted; the product's own children set is decided
			// by GetLinearChildren.
			product.InMultipleSelection = true;

			// детей тоже
			foreach (var child in product.GetLinearChildren().Where(m => !m.Deleted))
			{
				child.InMultipleSelection = true;
			}
		}

		/// <summary>
		/// Возвращает продукт и неудалённых детей
		/// </summary>
		/// <param name="product"></param>
		public static IEnumerable<IOrderItemModel> GetProductWithChildren(this IOrderItemModel product)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			yield return product;

			foreach (var child in product.GetLinearChildren().Where(c => !c.Deleted))
			{
				yield return child;
			}
		}

		/// <summary>
		/// Возвращает все DirectChildren + TreeChildren для MIX, а также модификаторы.
		/// </summary>
		private static IEnumerable<IOrderItemModel> GetLinearChildren(this IOrderItemModel product)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			switch (product)
			{
				case IOrderItemComboModel combo:
					// Each combo child is yielded before its own linear children, recursively.
					foreach (var m in combo.Children.SelectMany(prod => prod.GetLinearChildren().StartWith(prod)))
						yield return m;
					break;

				default:
					// Комменты
					if (product is IOrderItemProductModel { Comment: { } } dishProduct)
					{
						yield return dishProduct.Comment;
					}

					// Дочерние блюда и их комменты
					if (product is IOrderItemWithChildrenModelBase { } withChildrenModel)
					{
						foreach (var child in withChildrenModel.LinearChildrenWithDish)
						{
							yield return child;
						}
					}

					// У составных нужно еще взять компоненты, модификаторы как самого блюда, так и подкомпонентов
					if (product is IOrderItemCompoundModel compound)
					{
						// Комменты
						if (compound.Comment != null)
							yield return compound.Comment;

						foreach (var m in compound.Modifiers)
						{
							yield return m;
						}

						// Each component is followed directly by its own modifiers.
						foreach (var component in compound.Components)
						{
							yield return component;
							foreach (var modifier in component.Modifiers)
							{
								yield return modifier;
							}
						}
					}

					// Микс
					if (product is IOrderItemProductModel { Mix: not null } itemProductModel)
						yield return itemProductModel.Mix;

					break;
			}
		}

		/// <summary>
		/// Все или не одного блюда, с комбо (!)
		/// </summary>
		public static bool AllOrNoneOfProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// True when nothing is selected or everything is; a partial selection gives false. An
			// order with no products gives true.
			return !order.HasProductsInMultipleSelection() || order.AllProductsInMultipleSelection();
		}

		/// <summary>
		/// Есть ли блюда с комбо в множественном выборе
		/// </summary>
		public static bool HasProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			return order.ProductsWithCompounds.Any(p => p.InMultipleSelection);
		}

		public static bool AllProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// All on an empty collection is true, and deleted products are counted here, unlike
			// the next method.
			return order.ProductsWithCompounds.All(p => p.InMultipleSelection);
		}

		public static bool AllNotDeletedProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			return order.ProductsWithCompounds.Where(p => !p.Deleted).All(p => p.InMultipleSelection);
		}

		public static IEnumerable<IOrderItemLeafModifierModel> ModifiersInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Из IOrderItemChildWithDishModelBase получаем модификаторы
			return
				order.Products.OfType<IOrderItemProductModel>().SelectMany(
					p => p.LinearChildrenWithDish.Where(m => m.InMultipleSelection)).Cast<IOrderItemLeafModifierModel>();
		}

		/// <summary>
		/// Продукты в множественном выборе
		/// </summary>
		public static IOrderItemWithChildrenModelBase[] ProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Products.Where(p => p.InMultipleSelection).ToArray();
		}

		public static IOrderItemModel[] ProductsWithCompoundsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			return order.ProductsWithCompounds.Where(p => p.InMultipleSelection).ToArray();
		}

		/// <summary>
		/// Вычисляет IList элементов заказа, собирая элементы, выделенные в заказе напрямую и целые ветви дерева, содержащихся в составе заказа.
		/// </summary>
		/// <param name="order">Заказ, из которого нужно составить IList</param>
		/// <returns>IList элементов заказа</returns>
		public static IList<BaseOrderEntryForEvent> GetSelectedItemsForEvent(this IOrderModel order)
		{
			// Only directly selected products are expanded; their whole linear subtree is turned
			// into event entries using the order's prices.
			return order.ProductsInMultipleSelection()
				.SelectMany(p => p.BaseOrderItem.GetLinearEventEntries(order.OrderPrices))
				.ToList();
		}
	}
}
