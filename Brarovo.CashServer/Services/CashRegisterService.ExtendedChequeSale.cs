/*
 * Builds the cheque lines for one order entry and its child entries, and merges two such groups
 * into one. The full constructor first resolves the section, guest, cooking place, size and
 * comment, then calls FillChequeSales. That method asks IncludeItemToCheque whether the entry and
 * each child earns a line, and appends what GetChequeSale builds to DishAndModifiersChequeSale in
 * that order. CanGroup checks that two instances yield matching line lists, and only then may
 * GroupPositionInCheque fold the other instance's sums, amounts and item ids into this one, index
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services
{
    partial class CashRegisterService
    {
        private sealed partial class ExtendedChequeSale
        {
            /// <summary>
            /// Fields are assigned before FillChequeSales runs because it reads Section, Guest,
            /// ProductSize, Comment and CookingPlaceType; moving that call earlier would build
            /// lines from default values.
            /// </summary>
            public ExtendedChequeSale(DishOrderEntryWithParentAmount entry, IRootOrderItem rootOrderItem, ICashRegister cashRegister, List<IAppliedDiscountItem> discountData, List<IAppliedDiscountItem> categorizedDiscounts, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, ChequeSale.ChequeTransferType defaultChequeSaleTransferType, bool needSplitMultiCodes, CashRegisterService cashRegisterService)
            {
                this.cashRegisterService = cashRegisterService;
                markIndex = entry.MarkIndex;
                this.needSplitMultiCodes = needSplitMultiCodes;
                Item = entry.OrderEntry;
                Section = this.cashRegisterService.productService.GetFiscalSectionNumber(Item, rootOrderItem);
                // ToDictionary throws if two guests share an id, and the indexer throws if the
                // root item's guest is absent from the order.
                Guest = order.Guests.ToDictionary(guest => guest.Id)[rootOrderItem.GuestId];
                var choiceBindingItem = Item as IChoiceBindingEntry;
                // A choice-binding entry cooked separately from the main dish uses its own cooking
                // place. Every other entry takes the root item's cooking place.
                CookingPlaceType = choiceBindingItem != null && !choiceBindingItem.GetCookWithMainDish()
                    ? choiceBindingItem.GetCookingPlaceType()
                    : rootOrderItem.CookingPlaceType;
                // Entries of other types, and compound components that are not primary, leave
                // Comment null and ProductSize at its default.
                switch (Item)
                {
                    case IProductOrderItem productOrderItem:
                        ProductSize = productOrderItem.ProductSize;
                        var commentProd = productOrderItem.Comment;
                        Comment = commentProd != null && !commentProd.Deleted && order.RestaurantSection.OrderItemCommentInCheque ? commentProd.Comment : string.Empty;
                        break;
                    case ICompoundItemComponent compoundItemComponent:
                        var compoundOrderItem = ((ICompoundOrderItem) rootOrderItem);
                        ProductSize = compoundOrderItem.ProductSize;
                        // Only the primary component carries the root item's comment, so a
                        // compound dish prints its comment on a single line.
                        if (compoundItemComponent.Equals(compoundOrderItem.PrimaryComponent))
                        {
                            var comment = rootOrderItem.GetComment();
                            Comment = comment != null && !comment.Deleted && order.RestaurantSection.OrderItemCommentInCheque ? comment.Comment : string.Empty;
                        }
                        break;
                }

                FillChequeSales(entry, rootOrderItem, cashRegister, discountData, categorizedDiscounts, order, orderPrices, orderTaxes, defaultChequeSaleTransferType);
            }

            /// <summary>
            /// This lightweight instance sets only Item: its line list stays empty and markIndex
            /// stays null.
            /// </summary>
            public ExtendedChequeSale(DishOrderEntryWithParentAmount entry)
            {
                Item = entry.OrderEntry;
            }

            private void FillChequeSales
            (
                DishOrderEntryWithParentAmount entry,
                IRootOrderItem parent,
                ICashRegister cashRegister,
                List<IAppliedDiscountItem> discountData,
                List<IAppliedDiscountItem> categorizedDiscounts,
                IBaseOrder order,
                IOrderPrices orderPrices,
                IOrderTaxes orderTaxes,
                ChequeSale.ChequeTransferType defaultChequeSaleTransferType
            )
            {
                if (IncludeItemToCheque(entry, discountData, orderPrices))
                {
                    var chequeSale = GetChequeSale(Item, ProductSize, cashRegister, discountData, categorizedDiscounts, Section, order, Guest, orderPrices, orderTaxes, CookingPlaceType, defaultChequeSaleTransferType, cashRegisterService.licensingService, cashRegisterService.orderService, cashRegisterService.configService, cashRegisterService.messageService, this.markIndex);
                    // The comment resolved in the constructor replaces whatever GetChequeSale put
                    // there, but only while the section prints item comments.
                    if (order.RestaurantSection.OrderItemCommentInCheque)
                    {
                        chequeSale.Comment = Comment;
                    }

                    // HasComment is computed after the possible override, so it matches the final
                    // text; whitespace-only text counts as no comment.
                    chequeSale.HasComment = !string.IsNullOrWhiteSpace(chequeSale.Comment);

                    if (entry.OrderEntry is ITimePayServiceOrderItem timePayItem)
                    {
                        // This second filter matters because a time-pay item also passes
                        // IncludeItemToCheque when only its rate entries cost money. For example,
                        // with its own cost 0 and no discount it gets no line, while its priced
                        // rate entries still get lines in the loop below.
                        if (orderPrices[timePayItem].Cost != 0m || discountData.GetDiscountSumFor(entry.OrderEntry) != 0m)
                        {
                            DishAndModifiersChequeSale.Add(chequeSale);
                        }
                    }
                    else
                    {
                        DishAndModifiersChequeSale.Add(chequeSale);
                    }
                }

                // Children are visited even when the entry itself was excluded. They inherit
                // Section and Guest from the root entry but keep their own size and mark index.
                foreach (var entryWithParentAmount in parent.GetChildOrderEntriesWithParentAmount(entry, needSplitMultiCodes))
                {
                    if (IncludeItemToCheque(entryWithParentAmount, discountData, orderPrices))
                    {
                        ICookingPlaceType cookingPlaceType;

                        var choiceBindingItem = entryWithParentAmount.OrderEntry as IChoiceBindingEntry;
                        if (choiceBindingItem != null)
                        {
                            // This is the same rule as the constructor's, written inverted:
                            // cooking with the main dish means taking the parent's cooking place.
                            cookingPlaceType = choiceBindingItem.GetCookWithMainDish()
                                ? parent.CookingPlaceType
                                : choiceBindingItem.GetCookingPlaceType();
                        }
                        else
                        {
                            cookingPlaceType = parent.CookingPlaceType;
                        }
                        var chequeSale = GetChequeSale(entryWithParentAmount.OrderEntry, entryWithParentAmount.ProductSize, cashRegister, discountData, categorizedDiscounts, Section, order, Guest, orderPrices, orderTaxes, cookingPlaceType, defaultChequeSaleTransferType, cashRegisterService.licensingService, cashRegisterService.orderService, cashRegisterService.configService, cashRegisterService.messageService, entryWithParentAmount.MarkIndex);
                        DishAndModifiersChequeSale.Add(chequeSale);
                    }
                }
            }

            /// <summary>
            /// The checks run in order. A time-pay item is included by a nonzero discount or any
            /// priced rate entry, and excluded when its own cost is 0, even if its dish is marked
            /// printable. A hidden free modifier is excluded outright. Everything else falls
            /// through to the general rule: a nonzero discount, a nonzero cost or a printable dish.
            /// </summary>
            private static bool IncludeItemToCheque(DishOrderEntryWithParentAmount entryWithAmount,
                IReadOnlyCollection<IAppliedDiscountItem> discountData, IOrderPrices orderPrices)
            {
                var orderEntry = entryWithAmount.OrderEntry;
                switch (orderEntry)
                {
                    case ITimePayServiceOrderItem timePayItem:
                        if (discountData.GetDiscountSumFor(timePayItem) != 0m)
                        {
                            return true;
                        }

                        if (timePayItem.RateScheduleEntries.Any(rateEntry =>
                            orderPrices[rateEntry].Cost != 0m))
                        {
                            return true;
                        }

                        if (timePayItem.Cost == 0m)
                        {
                            return false;
                        }

                        break;
                    case IChoiceBindingEntry choiceBindingEntry:
                        // The default amount is measured against the parent entry when there is
                        // one, and otherwise against the parent order item.
                        var parentAmount = entryWithAmount.ParentOrderEntry != null
                            ? choiceBindingEntry.GetDefaultAmount(entryWithAmount.ParentOrderEntry)
                            : choiceBindingEntry.GetDefaultAmount(entryWithAmount.ParentOrderItem);

                        if (choiceBindingEntry.IsPayFreeModifierThatMustBeHidden(entryWithAmount.ParentAmount, orderPrices[orderEntry].Cost, parentAmount))
                        {
                            return false;
                        }

                        break;
                }

                return
                    discountData.GetDiscountSumFor(orderEntry) != 0 ||
                    orderPrices[orderEntry].Cost != 0 ||
                    orderEntry.Dish.ChequePrintable;
            }

            /// <summary>
            /// Holds the entry's own line first, if included, followed by its children's lines in
            /// child order; grouping pairs lines by this index.
            /// </summary>
            internal IList<ChequeSale> DishAndModifiersChequeSale { get; } = new List<ChequeSale>();

            public bool CanGroup(ExtendedChequeSale other)
            {
                // Only the other instance's item is tested here, so callers may get a different
                // answer if they swap the two instances.
                if (other.Item is IRateScheduleEntry)
                {
                    return false;
                }
                // Any marked entry always keeps a line of its own.
                if (markIndex != null || other.markIndex != null)
                {
                    return false;
                }
                // SequenceEqual demands equal counts and pairwise matches under the grouping
                // comparer, which keeps the index loop in GroupPositionInCheque aligned.
                if (!DishAndModifiersChequeSale.SequenceEqual(other.DishAndModifiersChequeSale, Comparers.ChequeSaleGroupingComparer.Instance))
                {
                    return false;
                }
                // A null Item yields false, because the null-conditional result is compared with
                // true.
                return Item?.CanGroupOnCheque(other.Item) == true;
            }

            /// <summary>
            /// Call this only after CanGroup returned true. The loop indexes this list by the other
            /// list's count and has no bounds check of its own.
            /// </summary>
            public void GroupPositionInCheque(ExtendedChequeSale other)
            {
                for (var index = 0; index < other.DishAndModifiersChequeSale.Count; index++)
                {
                    ChequeSale sale = DishAndModifiersChequeSale[index];
                    ChequeSale otherSale = other.DishAndModifiersChequeSale[index];
                    // Null sums count as zero, so after a merge these fields are never null; for
                    // example, null plus 5 gives 5.
                    sale.DiscountSum = sale.DiscountSum.GetValueOrDefault() + otherSale.DiscountSum.GetValueOrDefault();
                    sale.IncreaseSum = sale.IncreaseSum.GetValueOrDefault() + otherSale.IncreaseSum.GetValueOrDefault();
                    sale.Sum = sale.Sum.GetValueOrDefault() + otherSale.Sum.GetValueOrDefault();

                    // For lines that carry a measured amount, the amount lives in NameInfo and the
                    // name is rebuilt from it, while Amount is left unchanged. For example, 0.3
                    // merged with 0.2 prints 0.5 in the name, and the two prices are summed.
                    if (sale.NameInfo != null && otherSale.NameInfo != null)
                    {
                        var realAmount = sale.NameInfo.RealAmount + otherSale.NameInfo.RealAmount;
                        sale.NameInfo = new ChequeSaleNameInfo(sale.NameInfo.ProductName, realAmount, sale.NameInfo.MeasuringUnitName);
                        sale.Name = string.Format(ChequeLocalResources.CalculatedChequeSaleFormat, sale.NameInfo.ProductName, IxteMex.PrintTemplates.PrintUtils.FormatAmount(realAmount), sale.NameInfo.MeasuringUnitName);
                        sale.Price += otherSale.Price;
                    }
                    else
                    {
                        // For plain lines, counts add up instead; for example, 2 plus 1 gives 3.
                        sale.Amount = sale.Amount.GetValueOrDefault() + otherSale.Amount.GetValueOrDefault();
                    }
                    // Item ids from both lines are combined and deduplicated, and a list is
                    // created when this line had none.
                    if (otherSale.OrderItemIds?.Any() == true)
                    {
                        sale.OrderItemIds ??= new List<Guid>();
                        sale.OrderItemIds.AddRange(otherSale.OrderItemIds);
                        sale.OrderItemIds = sale.OrderItemIds.Distinct().ToList();
                    }
                }
            }
        }
    }
}
