/*
 * Compares the order items held locally with the items the server sent for the same order and
 * builds an OrderDiff that tells how to bring the local items in line with the server. GetDiff
 * converts the server DTOs to wrappers, and SplitRootItems matches local and server items by Id
 * through SplitItems. Compound items whose components no longer match are moved into the add and
 * remove lists. Matched pairs are then checked for amount, comment, waiter, size and Deleted-flag
 * changes, and each matched item or compound component gets a modifier diff from GetModifiersInfo
 * and GetModifiersDiff. In every Pair built here the local item is First and the server item is
 * Second.
 */
namespace IxteMex.Api.Delivery
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Brarovo.Framework.Common;
    using Brarovo.Data;
    using Data.Common;
    using Data.Orders;
    using DtoWrappers;
    using OrderItemStatus = IxteMex.Api.Data.Orders.OrderItemStatus;

    internal static class OrdersDiffBuilder
    {
        /// <summary>
        /// Result of matching two collections by key: CommonItems pairs matched elements as (left,
        /// right), ItemsToRemove holds left elements with no match and ItemsToAdd holds right
        /// elements with no match.
        /// </summary>
        private sealed class Split<T, TU>
        {
            public ReadOnlyCollection<Pair<T, TU>> CommonItems { get; set; }

            public ReadOnlyCollection<T> ItemsToRemove { get; set; }

            public ReadOnlyCollection<TU> ItemsToAdd { get; set; }
        }

        /// <summary>
        /// items is the local state and itemsDto the server state. Only root items are matched
        /// directly; modifiers and compound components are compared per matched pair further down.
        /// </summary>
        public static OrderDiff GetDiff(IReadOnlyCollection<IOrderCookingItem> items, ICollection<DeliveryOrderItemDto> itemsDto)
        {
            var serverItems = ServerDtoToWrappersConverter.ConvertOrderItems(itemsDto.ToList());

            var itemsSplit = SplitRootItems(items, serverItems);

            // Amount, comment, waiter and size are compared only for local items still in Added
            // status, so pairs whose local item has any other status produce none of these four
            // changes. The filtered sequence feeds all four queries below.
            var commonItems = itemsSplit.CommonItems.Where(i => i.First.Status == OrderItemStatus.Added)
                                                    .Memoize();

            var commonItemsWithChangedAmount = commonItems.Where(i => i.First.Amount != i.Second.Amount)
                                                          .ToList();

            // A server comment equal to String.Empty is compared as null, so an empty server
            // comment matches a local item with no comment and does not count as a change.
            var commonItemsWithChangedComment = commonItems.Where(i => (i.First.Comment?.Comment) != (i.Second.Comment != String.Empty ? i.Second.Comment : null))
                                                           .ToList();

            // Only a server waiter that is set and differs by Id counts as a change. A server item
            // with no waiter never lists the local item here, even when the local item has one.
            var commonItemsMappedWithNewWaiter = commonItems.Where(i => i.Second.Waiter != null
                                                                        && (i.First.Waiter == null || i.First.Waiter.Id != i.Second.Waiter.Id));

            // Same rule as for the waiter: a null server size is never reported, and sizes are
            // compared by Id.
            var commonItemsMappedWithNewSize = commonItems.Where(i => i.Second.Size != null
                                                                      && (i.First.Size == null || i.First.Size.Id != i.Second.Size.Id));

            // Unlike the four checks above, the Deleted flag is compared for every matched pair
            // regardless of status. These pairs become PrintedItemsToRemove.
            var presentedItemsWithChangedStatus = itemsSplit.CommonItems.Where(i => !(i.First.Deleted == i.Second.Deleted))
                                                                        .ToList();

            // Pairs whose Deleted flag differs are left out of the modifier comparison. Every
            // remaining pair adds one entry per item or component that GetModifiersInfo yields,
            // even when that diff is empty, so ModifiersDiff is not limited to items whose
            // modifiers changed.
            var itemsWithChangedModifiers = itemsSplit.CommonItems.Except(presentedItemsWithChangedStatus)
                                                                  .SelectMany(pair => GetModifiersInfo(pair.First, pair.Second))
                                                                  .Select(p => Tuples.Pair(p.Item,
                                                                                           GetModifiersDiff(p.CsModifiers, p.ServerModifiers, p.ItemPrinted, p.ItemAmount)))
                                                                  .ToList();

            // ItemsToChangeComment stores an empty server comment as null, the same normalization
            // used in the comparison. NewItemsToChangeAmount carries the server amount as it is.
            var itemsDiff = new OrderDiff
            {
                ItemsToChangeComment = commonItemsWithChangedComment.Select(p => new Pair<IOrderCookingItem, string>(p.First, p.Second.Comment == String.Empty ? null : p.Second.Comment))
                                                                    .ToList()
                                                                    .AsReadOnly(),

                ItemsToChangeWaiter = commonItemsMappedWithNewWaiter.Select(p => new Pair<IOrderCookingItem, UserDto>(p.First, p.Second.Waiter))
                                                                    .ToList()
                                                                    .AsReadOnly(),
                ItemsToChangeSize = commonItemsMappedWithNewSize.Select(p => new Pair<IOrderCookingItem, ProductSizeDto>(p.First, p.Second.Size))
                                                                    .ToList()
                                                                    .AsReadOnly(),
                ItemsDiff = new ItemsDiff<IOrderCookingItem, RootOrderItemWrapper>
                {
                    NewItemsToAdd = itemsSplit.ItemsToAdd,
                    NewItemsToChangeAmount = commonItemsWithChangedAmount.Select(pair => new ChangeItemAmount<IOrderCookingItem>
                                                                            {
                                                                                Item = pair.First,
                                                                                Amount = pair.Second.Amount
                                                                            })
                                                                            .ToList()
                                                                            .AsReadOnly(),
                    NewItemsToRemove = itemsSplit.ItemsToRemove,
                    PrintedItemsToRemove = presentedItemsWithChangedStatus.AsReadOnly()
                },
                ModifiersDiff = itemsWithChangedModifiers.AsReadOnly()
            };

            return itemsDiff;
        }

        /// <summary>
        /// Bundles the modifiers of one local item or compound component with the matching server
        /// modifiers, together with the printed state and amount of the root item they belong to,
        /// as input for GetModifiersDiff.
        /// </summary>
        private sealed class ModifiersAdditionalInfo
        {

            public IEntity Item { get; set; }

            public IReadOnlyList<IOrderModifierItem> CsModifiers { get; set; }

            public IReadOnlyList<OrderItemModifierWrapper> ServerModifiers { get; set; }

            public bool ItemPrinted { get; set; }

            public decimal ItemAmount { get; set; }
        }

        /// <summary>
        /// For a pair that is compound on both sides it yields the common modifiers, the primary
        /// component and, when both sides have one, the secondary component. Otherwise it yields a
        /// single product-item entry. Because this is an iterator, the null checks run only when
        /// enumeration starts, not at the call.
        /// </summary>
        private static IEnumerable<ModifiersAdditionalInfo> GetModifiersInfo(IOrderCookingItem csItem, RootOrderItemWrapper serverItem)
        {
            if (csItem == null)
            {
                throw new ArgumentNullException("csItem");
            }

            if (serverItem == null)
            {
                throw new ArgumentNullException("serverItem");
            }

            var csCompoundItem = csItem as IOrderCompoundItem;

            if (csCompoundItem != null)
            {
                var serverCompoundItem = serverItem as CompoundItemWrapper;

                if (serverCompoundItem != null)
                {
                    IReadOnlyList<IOrderModifierItem> compoundModifiers = csCompoundItem.CommonModifiers;
                    List<OrderItemModifierWrapper> serverCompoundModifiers = serverCompoundItem.CommonModifiers;

                    // The components take the printed state and amount of their compound, so once
                    // the compound leaves Added status, modifier adds, removals and amount changes
                    // are suppressed for all of its parts.
                    bool compoundItemPrinted = csCompoundItem.Status != OrderItemStatus.Added;
                    decimal compoundItemAmount = csCompoundItem.Amount;

                    yield return new ModifiersAdditionalInfo
                    {
                        Item = csCompoundItem,
                        CsModifiers = compoundModifiers,
                        ServerModifiers = serverCompoundModifiers,
                        ItemPrinted = compoundItemPrinted,
                        ItemAmount = compoundItemAmount
                    };

                    IReadOnlyList<IOrderModifierItem> primaryComponentModifiers = csCompoundItem.PrimaryComponent.Modifiers;
                    List<OrderItemModifierWrapper> serverPrimaryComponentModifiers = serverCompoundItem.PrimaryComponent.Modifiers;

                    yield return new ModifiersAdditionalInfo
                    {
                        Item = csCompoundItem.PrimaryComponent,
                        CsModifiers = primaryComponentModifiers,
                        ServerModifiers = serverPrimaryComponentModifiers,
                        ItemPrinted = compoundItemPrinted,
                        ItemAmount = compoundItemAmount
                    };

                    // SplitRootItems has already removed pairs in which only one side has a
                    // secondary component, so at this point either both sides have one or neither
                    // does.
                    if (csCompoundItem.SecondaryComponent != null && serverCompoundItem.SecondaryComponent != null)
                    {
                        IReadOnlyList<IOrderModifierItem> secondaryComponentModifiers = csCompoundItem.SecondaryComponent.Modifiers;
                        List<OrderItemModifierWrapper> serverSecondaryComponentModifiers = serverCompoundItem.SecondaryComponent.Modifiers;

                        yield return new ModifiersAdditionalInfo
                        {
                            Item = csCompoundItem.SecondaryComponent,
                            CsModifiers = secondaryComponentModifiers,
                            ServerModifiers = serverSecondaryComponentModifiers,
                            ItemPrinted = compoundItemPrinted,
                            ItemAmount = compoundItemAmount
                        };
                    }

                    // Ends here so that a compound pair never reaches the product-item casts
                    // below.
                    yield break;
                }
            }

            // A pair that is not compound on both sides reaches these casts. They throw
            // InvalidCastException unless the local item is an IOrderProductItem and the server
            // item is an OrderProductItemWrapper.
            var csProductItem = (IOrderProductItem) csItem;
            var serverProductItem = (OrderProductItemWrapper) serverItem;

            yield return new ModifiersAdditionalInfo
            {
                Item = csProductItem,
                CsModifiers = csProductItem.AssignedModifiers,
                ServerModifiers = serverProductItem.Modifiers,
                ItemPrinted = csProductItem.Status != OrderItemStatus.Added,
                ItemAmount = csProductItem.Amount
            };
        }

        /// <summary>
        /// Matches modifiers by Id. printed decides which kinds of change are reported.
        /// parentAmount is the root item's amount and is used to scale local modifier amounts
        /// before they are compared.
        /// </summary>
        private static ItemsDiff<IOrderModifierItem, OrderItemModifierWrapper> GetModifiersDiff(
            IReadOnlyCollection<IOrderModifierItem> items,
            IReadOnlyCollection<OrderItemModifierWrapper> itemsDto,
            bool printed,
            decimal parentAmount)
        {
            var split = SplitItems(items, itemsDto, i => i.Id, i => i.Id);

            var itemsDiff = new ItemsDiff<IOrderModifierItem, OrderItemModifierWrapper>();

            // For a printed parent only Deleted-flag changes are kept; modifiers added, removed or
            // re-amounted on the server are ignored.
            if (printed)
            {
                itemsDiff.NewItemsToAdd = new List<OrderItemModifierWrapper>().AsReadOnly();
                itemsDiff.NewItemsToChangeAmount = new List<ChangeItemAmount<IOrderModifierItem>>().AsReadOnly();
                itemsDiff.NewItemsToRemove = new List<IOrderModifierItem>().AsReadOnly();
                itemsDiff.PrintedItemsToRemove = split.CommonItems.Where(i => !(i.First.Deleted == i.Second.Deleted)).ToList().AsReadOnly();
            }
            else
            {
                itemsDiff.PrintedItemsToRemove = new List<Pair<IOrderModifierItem, OrderItemModifierWrapper>>().AsReadOnly();
                itemsDiff.NewItemsToAdd = split.ItemsToAdd;
                itemsDiff.NewItemsToRemove = split.ItemsToRemove;
                // The local modifier amount is divided by the parent amount and rounded (decimal
                // Math.Round rounds half to even) before it is compared with the server amount.
                // For example, 6 over a parent amount of 3 gives 2, which matches a server amount
                // of 2. 5 over 2 gives 2.5, which rounds to 2. A parentAmount of zero throws
                // DivideByZeroException as soon as a common modifier is checked.
                itemsDiff.NewItemsToChangeAmount =
                    split.CommonItems.Where(p => Math.Round(p.First.Amount/parentAmount) != p.Second.Amount)
                         .Select(p => new ChangeItemAmount<IOrderModifierItem>
                         {
                             Item = p.First,
                             Amount = p.Second.Amount
                         })
                         .ToList()
                         .AsReadOnly();
            }
            return itemsDiff;
        }

        /// <summary>
        /// Inner-joins the two collections by key. Example: left Ids {1,2} and right Ids {2,3} give
        /// the common pair (2,2), ItemsToAdd [3] and ItemsToRemove [1]. A key repeated on both
        /// sides yields one pair for each matching combination.
        /// </summary>
        private static Split<T, U> SplitItems<T, U, TKey>(
            IReadOnlyCollection<T> itemsLeft,
            IReadOnlyCollection<U> itemsRight,
            Func<T, TKey> getLeftKey,
            Func<U, TKey> getRightKey)
        {
            var commonItems = itemsLeft.Join(itemsRight, getLeftKey, getRightKey, (csi, dtoi) => new Pair<T, U>(csi, dtoi))
                                       .ToList()
                                       .AsReadOnly();

            // Except uses the default equality comparer of T and U and returns each distinct
            // element once.
            var itemsToAdd = itemsRight.Except(commonItems.Select(i => i.Second))
                                       .ToList()
                                       .AsReadOnly();
            var itemsToRemove = itemsLeft.Except(commonItems.Select(i => i.First))
                                         .ToList()
                                         .AsReadOnly();

            return new Split<T, U>
            {
                CommonItems = commonItems,
                ItemsToAdd = itemsToAdd,
                ItemsToRemove = itemsToRemove
            };
        }

        /// <summary>
        /// Same as SplitItems by Id, except that a matched compound pair with different components
        /// is treated as a replacement: the server item goes to ItemsToAdd, the local item goes to
        /// ItemsToRemove, and the pair leaves CommonItems.
        /// </summary>
        private static Split<IOrderCookingItem, RootOrderItemWrapper> SplitRootItems(IReadOnlyCollection<IOrderCookingItem> csItems, IReadOnlyCollection<RootOrderItemWrapper> serverItems)
        {
            var split = SplitItems(csItems, serverItems, i => i.Id, i => i.Id);

            var commonItems = split.CommonItems.ToList();
            var itemsToAdd = split.ItemsToAdd.ToList();
            var itemsToRemove = split.ItemsToRemove.ToList();

            // The loop runs over a copy because it removes entries from commonItems; changing a
            // List while its own ForEach is running throws InvalidOperationException.
            commonItems.ToList().ForEach(pair =>
            {
                if (IsCompoundItemsAndHaveDifferentComponents(pair.First, pair.Second))
                {
                    commonItems.Remove(pair);
                    itemsToAdd.Add(pair.Second);
                    itemsToRemove.Add(pair.First);
                }
            });

            return new Split<IOrderCookingItem, RootOrderItemWrapper>
            {
                CommonItems = commonItems.AsReadOnly(),
                ItemsToAdd = itemsToAdd.AsReadOnly(),
                ItemsToRemove = itemsToRemove.AsReadOnly()
            };
        }

        /// <summary>
        /// Returns true only when both items are compound and their primary component Ids differ,
        /// or only one side has a secondary component, or both have one with different Ids.
        /// Non-compound and mixed pairs return false.
        /// </summary>
        private static bool IsCompoundItemsAndHaveDifferentComponents(IOrderCookingItem csItem, RootOrderItemWrapper serverItem)
        {
            if (csItem == null)
            {
                throw new ArgumentNullException("csItem");
            }
            if (serverItem == null)
            {
                throw new ArgumentNullException("serverItem");
            }

            var csCompoundItem = csItem as IOrderCompoundItem;

            if (csCompoundItem != null)
            {
                var serverCompoundItem = serverItem as CompoundItemWrapper;

                if (serverCompoundItem != null)
                {
                    return csCompoundItem.PrimaryComponent.Id != serverCompoundItem.PrimaryComponent.Id ||
                           (csCompoundItem.SecondaryComponent != null && serverCompoundItem.SecondaryComponent == null) ||
                           (csCompoundItem.SecondaryComponent == null && serverCompoundItem.SecondaryComponent != null) ||
                           (csCompoundItem.SecondaryComponent != null && serverCompoundItem.SecondaryComponent != null &&
                            csCompoundItem.SecondaryComponent.Id != serverCompoundItem.SecondaryComponent.Id);
                }
            }

            return false;
        }
    }
}
