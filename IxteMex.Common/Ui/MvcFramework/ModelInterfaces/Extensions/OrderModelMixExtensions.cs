#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
	/// <summary>
	/// Расширения связанные с МИКСами
	/// </summary>
	public static class OrderModelMixExtensions
	{
		/// <summary>
		/// Получить продукты кухоннного заказа (составные позиции) для курса
		/// </summary>
		/// <param name="order"></param>
		/// <param name="course"></param>
		public static IEnumerable<ICookingOrderItemBuilder> GetProductsForCourse(this IOrderModel order, int course)
		{
			// Only waiting, not-deleted products of exactly this course start a mix group.
			var products = order.NotDeletedProducts.OfType<IOrderItemProductModel>()
				.Where(p => p.State == OrderProductState.Added)
				.Where(p => p.Course == course);

			// A mix group spanning several courses is emitted only for its lowest course, so it is
			// sent once; e.g. a group with courses 2 and 3 appears when course is 2 and is skipped
			// for 3.
			var productModels = from product in products
								let mixGroup = GetMixGroup(product)
								where mixGroup.Min(p => p.Course) == course
								from singleProduct in mixGroup
								select singleProduct.ProductOrderItem;

			var compounds = from product in order.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>()
							where product.State == OrderProductState.Added
							where product.Course == course
							select product.CompoundOrderItem;

			// Distinct removes builders reached twice, such as two products of the same mix group
			// each pulling in the whole group.
			return productModels.Concat<ICookingOrderItemBuilder>(compounds).Distinct();
		}

		/// <summary>
		/// Получить список всех продуктов связанных с данных по МИКСу
		/// </summary>
		/// <param name="product"></param>
		public static IList<IOrderItemProductModel> GetMixGroup(this IOrderItemProductModel product)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// Mix groups are contiguous runs within one guest, compared by reference, in the order
			// of the order's linear list.
			var items = product.Order.Linear.OfType<IOrderItemProductModel>()
				.Where(p => ReferenceEquals(p.Guest, product.Guest)).ToList();

			var startIndex = items.IndexOf(product);
			// A product not found in its own guest's list is treated as a group of one.
			if (startIndex < 0)
				return new List<IOrderItemProductModel> { product };

			// Search left from current product
			var firstIndex = startIndex;
			// Walks left while the neighbour still has a live Mix link; the first item without one
			// ends the run and is excluded.
			for (var i = startIndex - 1; i >= 0; i--)
			{
				if (items[i].Mix == null || items[i].Mix.Deleted)
					break;
				firstIndex = i;
			}

			// Search right from current product
			var count = startIndex - firstIndex + 1;
			// Walks right from the product itself: each item with a live Mix extends the run by
			// one more item, so the last item of a group needs no Mix of its own.
			for (var i = startIndex; i < items.Count - 1; i++)
			{
				if (items[i].Mix == null || items[i].Mix.Deleted)
					break;
				count++;
			}

			// Only not deleted products
			return items.GetRange(firstIndex, count).Where(p => !p.Deleted).ToList();
		}
	}
}
