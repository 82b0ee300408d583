/*
 * Groups a guest's order items into movable dish entries and turns them into list models.
 * CreateDishItems walks the guest's undeleted items in OrderRank order and gathers items that
 * belong to a combo into one ComboEntry per combo id. Every other item is built with
 * CreateDishEntry and merged into the first earlier entry that accepts it through CanLink. A
 * second pass then merges combo entries that can link, and each remaining entry creates its
 * top-level model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// Вспомогательный класс для работы с блюдами
    /// </summary>
    internal static class DishHelper
    {
        /// <summary>
        /// Создает одно из блюд
        /// </summary>
        public static DishEntryBase CreateDishEntry(IRootOrderItem orderItem, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
        {
            if (orderItem == null)
                throw new ArgumentNullException(nameof(orderItem));
            if (prices == null)
                throw new ArgumentNullException(nameof(prices));
            if (discounts == null)
                throw new ArgumentNullException(nameof(discounts));

            // Types are tried in a fixed order: product, then time-paid service, then compound;
            // anything else raises ArgumentException.
            var productOrderItem = orderItem as IProductOrderItem;
            if (productOrderItem != null)
                return new ProductDishEntry(productOrderItem, prices, discounts);

            var timePayOrderItem = orderItem as ITimePayServiceOrderItem;
            if (timePayOrderItem != null)
                return new TimePayEntry(timePayOrderItem, prices, discounts, now);

            var compoundOrderItem = orderItem as ICompoundOrderItem;
            if (compoundOrderItem != null)
                return new CompoundDishEntry(compoundOrderItem, prices, discounts);

            throw new ArgumentException(nameof(orderItem));
        }

        /// <summary>
        /// Создает блюда для гостя.
        /// </summary>
        /// <param name="guestId">Идентификатор гостя</param>
        /// <param name="order">Заказ</param>
        /// <param name="prices">Стоимости блюд в заказе</param>
        /// <param name="discounts">Скидки на блюда в заказе</param>
        /// <param name="now">Текущее время</param>
        public static IEnumerable<IDishItem> CreateDishItems(Guid guestId, IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (prices == null)
                throw new ArgumentNullException(nameof(prices));
            if (discounts == null)
                throw new ArgumentNullException(nameof(discounts));

            var dishEntrys = new List<DishEntryBase>();

            var rootOrderItem = order.Items.WhereNotDeleted()
                                    .Where(p => p.GuestId == guestId)
                                    .OrderBy(p => p.OrderRank);

            foreach (var item in rootOrderItem)
            {
                var combo = item.TryGetCombo(order);
                if (combo != null)
                {
                    // Items of the same combo share one ComboEntry even when other items lie
                    // between them in rank order.
                    var newCombo = dishEntrys.OfType<ComboEntry>().FirstOrDefault(p => p.Id == combo.Id);
                    if (newCombo == null)
                    {
                        newCombo = new ComboEntry(combo);
                        dishEntrys.Add(newCombo);
                    }
                    newCombo.AddItem(item, prices, discounts, now);
                }
                else
                {
                    // The entry is built before matching so that CanLink can test it. When an
                    // earlier entry matches, the item is linked into that earlier entry and the
                    // new entry is dropped.
                    var dishEntry = CreateDishEntry(item, prices, discounts, now);
                    var match = dishEntrys.FirstOrDefault(p => p.CanLink(dishEntry));
                    if (match != null)
                        match.Link(item);
                    else
                        dishEntrys.Add(dishEntry);
                }
            }

            for (var i = 0; i < dishEntrys.Count; i++)
            {
                var combo1 = dishEntrys[i] as ComboEntry;
                if (combo1 == null)
                    continue;
                for (var j = i + 1; j < dishEntrys.Count; j++)
                {
                    var combo2 = dishEntrys[j] as ComboEntry;
                    if (combo2 == null || !combo1.CanLink(combo2))
                        continue;
                    combo1.LinkCombo(combo2);
                    // After index j is removed, j is stepped back so the entry that moved into
                    // slot j is checked too. For example, with combos A, B and C where A links
                    // with both B and C, B is removed, C shifts to slot 1 and is still compared
                    // with A.
                    dishEntrys.RemoveAt(j);
                    j--;
                }
            }

            // Select is deferred, so each enumeration of the result calls CreateModel again and
            // yields new models with new Ids.
            return dishEntrys.Select(p => p.CreateModel(parent: null, splitedfrom: null));
        }
    }
}
