using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.ProductStocks {
	/// <summary>
	/// Вспомогательный класс для выбора продуктов, для которых необходимо:
	/// а) добавить свободные остатки в случае отмены заказа;
	/// б) списать запас в случае успешного завершения заказа.
	/// </summary>
	internal static class ConsumedProductsSelectionHelper {
		/// <summary>
		/// Метод выбирает информацию о товарах для освобождения запасов.
		/// ВАЖНО: сопоставляет каждому товару сгенерированный идентификатор складского запаса и присваивает его элементам заказа.
		/// ВАЖНО: может изменить сущность ЗаказаБилдер, заполнив идентификаторы складских запасов в свойства ReleasedProductId.
		/// ВАЖНО: отменёнными позициями товаров нельзя списать запас.
		/// ВАЖНО: позициями товаров, не отмеченными печатающимися в чек нельзя списать запас.
		/// </summary>
		/// <param name="orderItems">Элементы заказа (порции).</param>
		/// <param name="filter">Фильтр, позволяющий отфильтровать позиции заказа (порции) по типу.</param>
		/// <returns>Информация о списываемых позициях товаров.</returns>
		public static IReadOnlyCollection<ReleasedProductInfo> SelectProductsToRelease(IEnumerable<IProductOrderItemBuilder> orderItems,
			Func<IProduct, bool> filter) {
			if (orderItems == null) {
				throw new ArgumentNullException("orderItems");
			}
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			// An empty input, or one where the filter keeps nothing, gives an empty list.
			var result = new List<ReleasedProductInfo>();

			foreach (var orderItem in orderItems) {
				// Any deleted or unprinted item makes the whole call fail rather than being
				// skipped.
				if (orderItem.IsDeleted()) {
					throw new ArgumentException("Deleted order item cannot be taken away from the stock.");
				}

				if (orderItem.PrintTime == null) {
					throw new ArgumentException("Order item must be marked as printed before taking away from the stock.");
				}

				// Active modifiers come first and the item itself is appended after them by
				// ContinueWith; the product filter then applies to each entry alone, so a modifier
				// can be selected while its item is not.
				var consumedOrderEntries = orderItem
					.ChoiceBindingEntries
					.Where(modifier => !modifier.IsDeleted())
					.ContinueWith<IDishOrderEntryBuilder>(orderItem)
					.Where(orderEntry => filter(orderEntry.Dish));

				// The sequence is lazy, so the filter and ContinueWith run here. Each selected
				// entry gets its id before the next item is checked, and a later deleted or
				// unprinted item throws after earlier entries were already given ids.
				foreach (var orderEntry in consumedOrderEntries) {
					var releasedProductId = Guid.NewGuid();

					// The id is written back to the order entry so that a later return or deletion
					// can find the same stock record.
					orderEntry.ReleasedProductId = releasedProductId;
					result.Add(new ReleasedProductInfo(releasedProductId, orderEntry.Dish, orderEntry.Amount));
				}
			}

			return result;
		}

		/// <summary>
		/// Метод выбирает информацию о товарах для возвращения запасов.
		/// ВАЖНО: неосвобождёнными позициями товаров нельзя добавить запас.
		/// </summary>
		/// <param name="orderEntriesWithPrintTime">Элементы заказа (блюда) со временем печати в чеках.</param>
		/// <param name="filter">Фильтр, позволяющий отфильтровать позиции заказа (порции) по типу.</param>
		/// <returns>Информация о возвращаемых позициях товаров.</returns>
		public static IReadOnlyCollection<ReturnedProductInfo> SelectProductsToReturn(
			IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime,
			Func<IProduct, bool> filter) {
			if (orderEntriesWithPrintTime == null) {
				throw new ArgumentNullException("orderEntriesWithPrintTime");
			}
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			// Entries with an empty ReleasedProductId were never released, so nothing is returned
			// for them; the print time from the pair is passed on with each returned product.
			return orderEntriesWithPrintTime
				   .Where(pair => pair.First.ReleasedProductId != Guid.Empty && filter(pair.First.Dish))
				   .Select(pair => new ReturnedProductInfo(pair.First.ReleasedProductId, pair.First.Dish, pair.First.Amount, pair.Second))
				   .ToList();
		}

		/// <summary>
		/// Метод выбирает информацию о товарах для удаления запасов.
		/// </summary>
		/// <param name="deletedEntries">Удалённые элементы заказа (блюда).</param>
		/// <param name="filter">Фильтр, позволяющий отфильтровать позиции заказа (порции) по типу.</param>
		/// <returns>Идентификаторы удаляемых складских запасов.</returns>
		public static IReadOnlyCollection<Guid> SelectProductsToDelete(IEnumerable<IDishOrderEntry> deletedEntries,
			Func<IProduct, bool> filter) {
			if (deletedEntries == null) {
				throw new ArgumentNullException("deletedEntries");
			}
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			// As with returns, entries with an empty ReleasedProductId were never released, so
			// nothing is deleted for them.
			return deletedEntries.Where(orderEntry => orderEntry.ReleasedProductId != Guid.Empty && filter(orderEntry.Dish))
				.Select(orderEntry => orderEntry.ReleasedProductId)
				.ToList();
		}
	}
}
