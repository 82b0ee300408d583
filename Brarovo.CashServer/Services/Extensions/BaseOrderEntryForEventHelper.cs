/*
 * Flattens order items into BaseOrderEntryForEvent records (name, amount, cost) for events. A root
 * item is walked with its included children. Each entry's name gets a size suffix, taken from the
 * entry itself for cooking items and from the root for compound components. An undeleted comment
 * is added last with amount 1. The overloads differ in amount and cost: full amount with costs
 * from IOrderPrices, full amount with zero cost, or an amount change spread over the children. The
 * IDishOrderEntry overloads pass product items to the root versions and turn any other entry into
 * one record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using ICookingOrderItem = Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem;


namespace Brarovo.CashServer.Services.Extensions
{
    // Методы-расширения для преобразования структур данных объектной модели в структуры для событий.
    public static class BaseOrderEntryForEventHelper
    {
        #region Summons

        /// <summary>
        /// Cost for each record comes from orderPrices for that same entry, so every yielded entry
        /// must have a price there.
        /// </summary>
        public static IEnumerable<BaseOrderEntryForEvent> GetLinearEventEntries(this IRootOrderItem item,
            IOrderPrices orderPrices)
        {
            // This is an iterator, so a null item throws only when enumeration starts, not at the
            // call.
            if (item == null) throw new ArgumentNullException("item");
            foreach (var entry in item.WithIncludedChildren())
            {
                if (entry is ICookingOrderItem)
                    yield return
                        (entry).CastForEvent(((ICookingOrderItem) entry).ProductSize, entry.Amount, orderPrices[entry].Cost);
                else if (entry is ICompoundItemComponent)
                    // В случае компонента составного блюда, информация о размере хранится в родителе
                    yield return entry.CastForEvent(((ICookingOrderItem)item).ProductSize, entry.Amount, orderPrices[entry].Cost);
                else
                    yield return entry.CastForEvent(null, entry.Amount, orderPrices[entry].Cost);
            }
            // The comment record always comes after all entry records.
            var comment = item.GetComment();
            if (comment != null && !comment.Deleted)
                yield return BaseOrderEntryForEvent.FromComment(comment.Comment, 1);
        }

        /// <summary>
        /// Обходит все позиции, в том числе и дочерние, для переданной позиции заказа
        /// </summary>
        public static IEnumerable<BaseOrderEntryForEvent> GetLinearEventEntries(this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException("item");

            // Same walk as the priced overload, with cost fixed at 0.
            foreach (var entry in item.WithIncludedChildren())
            {
                if (entry is ICookingOrderItem)
                    yield return (entry).CastForEvent(((ICookingOrderItem)entry).ProductSize, entry.Amount, 0);
                else if (entry is ICompoundItemComponent)
                    // В случае компонента составного блюда, информация о размере хранится в родителе
                    yield return entry.CastForEvent(((ICookingOrderItem)item).ProductSize, entry.Amount, 0);
                else
                    yield return entry.CastForEvent(null, entry.Amount, 0);
            }

            var comment = item.GetComment();
            if (comment != null && !comment.Deleted)
                yield return BaseOrderEntryForEvent.FromComment(comment.Comment, 1);
        }

        /// <summary>
        /// Turns an amount change on the root into amount changes for each entry, for example when
        /// an item's quantity is changed.
        /// </summary>
        public static IEnumerable<BaseOrderEntryForEvent> GetLinearEventEntries(this IRootOrderItem item, decimal amountDiff)
        {
            if (item == null) throw new ArgumentNullException("item");
            var compoundItem = item as ICompoundOrderItem;
            // A compound item with a secondary component holds two halves, so amounts are halved.
            if (compoundItem != null && compoundItem.SecondaryComponent != null)
            {
                foreach (var orderEntryWithParentAmount in item.WithIncludedChildrenAndParentAmount())
                {
                    decimal itemAmountDiff;
                    if (orderEntryWithParentAmount.ParentOrderEntry == null &&
                        orderEntryWithParentAmount.ParentOrderItem == null)
                    {
                        // main entry of CompoundOrderItem
                        itemAmountDiff = amountDiff / 2;
                    }
                    else
                    {
                        // Children under an order entry get half the ratio; children under an
                        // order item get the full ratio.
                        var parentOrderEntryMultiplier =
                            orderEntryWithParentAmount.ParentOrderEntry != null ? 0.5M : 1;
                        // Every child entry here is expected to be an IChoiceBindingEntry; the
                        // cast throws otherwise.
                        var entry = (IChoiceBindingEntry)orderEntryWithParentAmount.OrderEntry;
                        // Children whose amount does not follow the parent amount yield no record
                        // at all.
                        if (entry.IsAmountIndependentOfParentAmount())
                        {
                            continue;
                        }
                        // Amount 2 under parent amount 4, amountDiff 2 and a parent order entry
                        // give 2 / 4 * 2 * 0.5 = 0.5. ParentAmount must not be zero, since decimal
                        // division by zero throws.
                        itemAmountDiff =
                            entry.Amount / orderEntryWithParentAmount.ParentAmount *
                            amountDiff * parentOrderEntryMultiplier;
                    }
                    if (orderEntryWithParentAmount.OrderEntry is ICookingOrderItem)
                    {
                        var productSize = ((ICookingOrderItem) orderEntryWithParentAmount.OrderEntry).ProductSize;
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(productSize,
                            itemAmountDiff, 0);
                    }
                    else if (orderEntryWithParentAmount.OrderEntry is ICompoundItemComponent)
                        // В случае компонента составного блюда, информация о размере хранится в родителе
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(((ICookingOrderItem)item).ProductSize,
                            itemAmountDiff, 0);
                    else
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(null, itemAmountDiff, 0);
                }
            } else
            {
                foreach (var orderEntryWithParentAmount in item.WithIncludedChildrenAndParentAmount())
                {
                    decimal itemAmountDiff;
                    if (orderEntryWithParentAmount.ParentOrderEntry == null &&
                        orderEntryWithParentAmount.ParentOrderItem == null)
                    {
                        // main entry
                        itemAmountDiff = amountDiff;
                    }
                    else
                    {
                        if (((IChoiceBindingEntry)orderEntryWithParentAmount.OrderEntry).IsAmountIndependentOfParentAmount())
                        {
                            continue;
                        }
                        // A child with amount 3 under parent amount 1.5 and amountDiff 1 gives 3 /
                        // 1.5 * 1 = 2.
                        itemAmountDiff =
                            orderEntryWithParentAmount.OrderEntry.Amount /
                            orderEntryWithParentAmount.ParentAmount *
                            amountDiff;
                    }
                    if (orderEntryWithParentAmount.OrderEntry is ICookingOrderItem)
                    {
                        var productSize = ((ICookingOrderItem)orderEntryWithParentAmount.OrderEntry).ProductSize;
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(productSize,
                            itemAmountDiff, 0);
                    }
                    else if (orderEntryWithParentAmount.OrderEntry is ICompoundItemComponent)
                        // В случае компонента составного блюда, информация о размере хранится в родителе
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(((ICookingOrderItem)item).ProductSize,
                            itemAmountDiff, 0);
                    else
                        yield return orderEntryWithParentAmount.OrderEntry.CastForEvent(null, itemAmountDiff, 0);
                }
            }
            // The comment keeps amount 1 whatever amountDiff is.
            var comment = item.GetComment();
            if (comment != null && !comment.Deleted)
                yield return BaseOrderEntryForEvent.FromComment(comment.Comment, 1);
        }

        public static IReadOnlyCollection<BaseOrderEntryForEvent> GetLinearEventEntries(this IDishOrderEntry entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            // A lone compound component is rejected because its size must come from a root item
            // that is not known here.
            if (entry is ICompoundItemComponent)
                throw new ArgumentException("Single compound item component is not supported.", "entry");
            
            var orderItem = entry as IProductOrderItem;
            if (orderItem == null)
            {
                // Entries that are not product items become a single record with their own amount
                // and zero cost, and no children or comment.
                return new[] {
                    entry.CastForEvent(null, entry.Amount, 0)
                    };
            }

            // ToList runs the lazy iterator at once, so its exceptions surface here and the caller
            // gets a fixed collection.
            return ((IRootOrderItem)orderItem).GetLinearEventEntries().ToList();
        }

        public static IReadOnlyCollection<BaseOrderEntryForEvent> GetLinearEventEntries(this IDishOrderEntry entry, decimal amountDiff)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            if (entry is ICompoundItemComponent)
                throw new ArgumentException("Single compound item component is not supported.", "entry");

            var orderItem = entry as IProductOrderItem;
            if (orderItem == null)
            {
                // A non-product entry takes amountDiff as its amount directly, without any
                // proportional spreading.
                return new[] { entry.CastForEvent(null, amountDiff, 0) };
            }

            return ((IRootOrderItem)orderItem).GetLinearEventEntries(amountDiff).ToList();
        }

        /// <summary>
        /// orderPrices is not checked for null; it is indexed for each entry.
        /// </summary>
        public static ICollection<BaseOrderEntryForEvent> GetLinearEventEntries(this IDishOrderEntry entry, IOrderPrices orderPrices)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            if (entry is ICompoundItemComponent)
                throw new ArgumentException("Single compound item component is not supported.", "entry");

            var orderItem = entry as IProductOrderItem;
            if (orderItem == null)
            {
                return new[] {
                    entry.CastForEvent(null, entry.Amount, orderPrices[entry].Cost)
                    };
            }

            return ((IRootOrderItem)orderItem).GetLinearEventEntries(orderPrices).ToList();
        }

        public static IEnumerable<BaseOrderEntryForEvent> CastForEvents(
            this IEnumerable<Pair<IDishOrderEntry, IProductSize>> entries, IOrderPrices orderPrices)
        {
            if (entries == null) throw new ArgumentNullException("entries");
            // Select is lazy, so the price lookups run only when the result is enumerated.
            return entries.Select(entry => CastForEvent(entry.First, entry.Second, entry.First.Amount,
                orderPrices[entry.First].Cost));
        }

        public static BaseOrderEntryForEvent CastForEvent(this IDishOrderEntry entry, IProductSize size, decimal amount, decimal cost)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            // With a size, the name becomes "entry name" + space + "size name"; otherwise the
            // plain entry name.
            return size == null ?
                new BaseOrderEntryForEvent(entry.GetEntryName(), amount, cost) :
                new BaseOrderEntryForEvent(String.Format("{0} {1}", entry.GetEntryName(), size.Name), amount, cost);
        }

        public static BaseOrderEntryForEvent CastForEvent(this IProduct product, decimal amount)
        {
            if (product == null) throw new ArgumentNullException("product");
            // Cost is the sale price times the amount, rounded by the currency rule; for example,
            // price 12.5 and amount 3 give 37.5 before rounding.
            return new BaseOrderEntryForEvent(product.Name, amount, (product.SalePrice*amount).CurrencySpecificMoneyRound());
        }

        #endregion
    }
}
