using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;


namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
	public static class OrderModelMultipleSelectionExtensions
	{
		#region ClearMultipleSelection

		/// <summary>
		/// Очищает признаки мультивыделения для всех видимых (неудалённых) блюд заказа.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null). </param>
		public static void ClearMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			foreach (var product in order.ProductsWithCompoundsAndCombos)
			{
				product.ClearMultipleSelection();
			}
		}

		/// <summary>
		/// Очищает признак мультивыделения для всех видов данного продукта (связанных структурой продукта друг с другом).
		/// </summary>
		/// <param name="product"> Исходный продукт (не может быть null). 
		/// Может иметь состав или быть вложенным в состав (для этого, как правило, вызывается данный метод). </param>
		public static void ClearMultipleSelection(this IOrderItemModel product)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			// Deleted items are cleared too, unlike SelectWithChildren, so no flag is left behind
			// on a deleted item.
			product.InMultipleSelection = false;
			foreach (var productOrComment in product.GetLinearChildren())
			{
				productOrComment.InMultipleSelection = false;
			}
		}

		#endregion

		#region SelectWithChildren

		/// <summary>
		/// Мультивыделяет данный продукт под структуре продукта. Для состава — мультивыделяет весь состав и все дочерние элементы.
		/// </summary>
		/// <param name="product"> Исходный продукт. Не может быть null. Не должен быть удалён. </param>
		/// <exception cref="ArgumentNullException"><paramref name="product"/> равен null.</exception>
		public static void SelectWithChildren(this IOrderItemModel product)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			// A deleted product is left untouched, and so are its children.
			if (product.Deleted)
			{
				return;
			}

			product.InMultipleSelection = true;
			// Deleted children stay unselected even when their parent is selected.
			foreach (var child in product.GetLinearChildren().Where(m => !m.Deleted))
			{
				child.InMultipleSelection = true;
			}
		}

		#endregion

		#region GetChildren

		/// <summary>
		/// Пробегается по вложенным блюдам и их комментариям.
		/// </summary>
		/// <param name="product"> Исходный продукт (не может быть null). 
		/// Может иметь состав или быть вложенным в состав (для этого, как правило, вызывается данный метод). </param>
		/// <returns> Перечисление дочерних позиций. </returns>
		private static IEnumerable<IOrderItemModel> GetLinearChildren(this IOrderItemModel product)
		{
			// This is an iterator method, so a null product throws only when enumeration starts,
			// not at the call.
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			// Each combo child is yielded before its own descendants, and the recursion reaches
			// children nested at any depth. The combo's own comment and mix are never yielded,
			// because the branch below is skipped for combos.
			if (product is IOrderItemComboModel combo)
			{
				foreach (var subproduct in combo.Children.SelectMany(prod => prod.GetLinearChildren().StartWith(prod)))
				{
					yield return subproduct;
				}
			}
			else
			{
				// The checks below are not exclusive. An item that is both a product and a
				// compound yields both comments, in this order: dish comment, nested dishes,
				// compound comment, compound modifiers, each component followed by its modifiers,
				// then the mix.
				var dishProduct = product as IOrderItemProductModel;
				if (dishProduct != null && dishProduct.Comment != null)
				{
					yield return dishProduct.Comment;
				}
				if (product is IOrderItemWithChildrenModelBase itemWithChildren)
				{
					// Вложенные блюда.
					foreach (var child in itemWithChildren.LinearChildrenWithDish)
					{
						yield return child;
					}
				}
				if (product is IOrderItemCompoundModel compound)
				{
					// Комментарий составного блюда.
					if (compound.Comment != null)
					{
						yield return compound.Comment;
					}
					// Модификаторы составного блюда.
					foreach (var modifier in compound.Modifiers)
					{
						yield return modifier;
					}
					// Компоненты составного блюда
					foreach (var component in compound.Components)
					{
						yield return component;
						foreach (var modifier in component.Modifiers)
						{
							yield return modifier;
						}
					}
				}
				if (dishProduct != null && dishProduct.Mix != null)
				{
					yield return dishProduct.Mix;
				}
			}
		}

		#endregion

		#region Functions for checking multiple selection

		/// <summary>
		/// Возвращает true, если в заказе нет продуктов в мультивыделении или все продукты заказа в мультивыделении.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null). </param>
		/// <returns> <c>true</c> - если в заказе нет продуктов в мультивыделении или все продукты заказа в мультивыделении. </returns>
		/// <exception cref="ArgumentNullException"><paramref name="order"/> равен null.</exception>
		public static bool AllOrNoneOfProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			// An empty order returns true.
			return !order.HasProductsInMultipleSelection() || order.AllProductsInMultipleSelection();
		}

		/// <summary>
		/// Возвращает true, если в заказе есть продукты в мультивыделении.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null). </param>
		/// <returns> <c>true</c> - если хотя бы один продукт заказа (в том числе составное блюдо, комбо, не удалённые) в мультивыделении. </returns>
		/// <exception cref="ArgumentNullException"><paramref name="order"/> равен null.</exception>
		public static bool HasProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			return order.ProductsWithCompounds.Any(p => p.InMultipleSelection);
		}

		/// <summary>
		/// Возвращает true, если в заказе выделены все продукты.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null). </param>
		/// <returns> <c>true</c> - если все продукты заказа (в том числе составное блюдо, комбо, не удалённые) в мультивыделении. </returns>
		/// <exception cref="ArgumentNullException"><paramref name="order"/> равен null.</exception>
		public static bool AllProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Deleted entries are not filtered out here, and an empty collection returns true.
			return order.ProductsWithCompounds.All(p => p.InMultipleSelection);
		}

		public static bool AllNotDeletedProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// This returns true when every product is deleted, and also when the order is empty.
			return order.ProductsWithCompounds.Where(p => !p.Deleted).All(p => p.InMultipleSelection);
		}

		#endregion

		#region Other Functions

		/// <summary>
		/// Возвращает список модификаторов, находящихся в мультивыделении.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null).</param>
		/// <returns> Список модификаторов, находящихся в мультивыделении.</returns>
		public static IEnumerable<IOrderItemLeafModifierModel> ModifiersInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			// The result is deferred, so it reflects the selection at the moment it is enumerated.
			// Every selected entry must be an IOrderItemLeafModifierModel, otherwise Cast throws
			// InvalidCastException during enumeration.
			return (from product in order.Products.OfType<IOrderItemProductModel>()
				from component in product.LinearChildrenWithDish.Where(m => m.InMultipleSelection)
				select component).Cast<IOrderItemLeafModifierModel>();
		}

		public static IOrderItemWithChildrenModelBase[] ProductsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			// Only top-level products are checked here, not compounds, and the array is a snapshot
			// taken at call time.
			return order.Products.Where(p => p.InMultipleSelection).ToArray();
		}

		public static IOrderItemModel[] ProductsWithCompoundsInMultipleSelection(this IOrderModel order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			var result = order.ProductsWithCompounds.Where(p => p.InMultipleSelection).ToArray();
			return result;
		}

		/// <summary>
		/// Возвращает список строк заказа, выделенных в мультивыделении.
		/// </summary>
		/// <param name="order"> Заказ (не может быть null).</param>
		/// <returns> Список строк заказа, выделенных в мультивыделении.</returns>
		public static IList<BaseOrderEntryForEvent> GetSelectedItemsForEvent(this IOrderModel order)
		{
			// A null order throws ArgumentNullException from ProductsInMultipleSelection. ToList
			// builds the entries immediately, using the order's current prices.
			return order.ProductsInMultipleSelection()
				.SelectMany(p => p.BaseOrderItem.GetLinearEventEntries(order.OrderPrices))
				.ToList();
		}
		#endregion
	}
}
