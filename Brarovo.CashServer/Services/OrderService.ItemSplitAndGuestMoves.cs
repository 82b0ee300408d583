/*
 * Splits cooking order items by amount, checks whether one item or a whole order can be split by
 * sum, moves items and whole combos between guests, rescales modifier amounts, and vetoes order
 * deletion. SplitCookingItem copies an item, shrinks the original to the remainder and gives the
 * copy the split amount. It then calls CopySelectivelyAppliedDiscounts with the pre-split amount,
 * so each per-entry discount sum is divided between original and copy in proportion to their new
 * amounts. CanSplitAllOrderItems calls CanSplitOrderItem for every non-deleted item. The guest
 * moves take a rank from GetNextOrderItemOrderRank before reassigning GuestId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Carts;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.DataConverters;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.WebMenu;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Rescales only modifiers whose amount follows the parent, so the call to
        /// GetModifierAmount never hits its throwing branch. Example: a modifier of 4 on a parent
        /// of 2, with the parent changed to 3, becomes 4 / 2 * 3 = 6.
        /// </summary>
        private void UpdateModifiersAmountOnCookingItemAmountChange(IEnumerable<IChoiceBindingEntryBuilder> modifiers, decimal previousParentAmount, decimal newParentAmount)
        {
            foreach (var modifier in modifiers.Where(x => !x.IsAmountIndependentOfParentAmount()))
            {
                modifier.Amount = GetModifierAmount(modifier.Amount, previousParentAmount, newParentAmount, modifier.IsAmountIndependentOfParentAmount());
            }
        }

        /// <summary>
        /// Requires 0.001 &lt;= amount &lt; current item amount. The original keeps the remainder
        /// and the returned copy carries the requested amount. Example: item of 5 split by 2 leaves
        /// 3 on the original and 2 on the copy.
        /// </summary>
        public T SplitCookingItem<T>(IBaseOrderBuilder order, T item, decimal amount) where T : ICookingOrderItemBuilder
        {
            if (order == null) throw new ArgumentNullException("order");
            if (item == null) throw new ArgumentNullException("item");
            if (!order.Items.Contains(item)) throw new ArgumentException("Order must contain cooking item", "item");
            if (amount < 0.001m) throw new ArgumentOutOfRangeException("amount", string.Format("Amount ({0}) must be greater or equal to minimum item amount({1})", amount, 0.001m));
            if (amount >= item.GetAmount()) throw new ArgumentOutOfRangeException("amount", string.Format("Amount ({0}) must be less than item`s amount ({1})", amount, item.GetAmount()));

            // The copy is made before the original is reduced. Later,
            // CopySelectivelyAppliedDiscounts matches the copy's entries back to the original's
            // through GetCopiedFromId.
            var newItem = (T)GetCopyOfOrderItem(item);
            // Captured before the change because the discount split below needs the pre-split
            // total to derive the original's share as initialAmount minus the copy's amount.
            var initialAmount = item.GetAmount();
            ChangeCookingItemAmount(item, initialAmount - amount);
            ChangeCookingItemAmount(newItem, amount);

            // The rank is taken for the original's guest while the copy is not yet in order.Items.
            newItem.OrderRank = GetNextOrderItemOrderRank(order, item.GuestId);
            newItem.GuestId = item.GuestId;
            order.Items.Add(newItem);

            // Example: item of 5 split by 2 with a discount of 10 on it gives shares in ratio 3:2,
            // so 6 stays on the original entry and 4 goes to the copy.
            CopySelectivelyAppliedDiscounts(order, newItem, initialAmount);

            return newItem;
        }

        /// <summary>
        /// Returns false for non-cooking items and for combo members when split-by-price splitting
        /// is disabled. It also returns false for items of 0.001 or less, for amounts outside
        /// 0.001..999.999, for amounts leaving less than 0.001, and for items already at
        /// CookingCompleted or later.
        /// </summary>
        public bool CanSplitOrderItem(IBaseOrder order, IRootOrderItem orderItem, decimal amount, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
        {
            var dishItem = orderItem as ICookingOrderItem;
            if (dishItem == null) return false;
            if (!ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment && dishItem.TryGetCombo(order) != null)
                return false;
            if (orderItem.GetAmount() <= 0.001m) return false;
            // Throws rather than returning false, because more than three decimals means the
            // caller's distribution is wrong. For example, 1.2345 differs from its three-digit
            // rounding.
            if (amount - Math.Round(amount, 3) != 0) throw new InvalidOperationException("Method DistributeUniformly must return no more than three decimal places.");
            if (amount < 0.001m || amount > 999.999m) return false;
            // Example: for an item of 2, an amount of 1.999 passes and leaves 0.001, while 2 is
            // rejected.
            if (amount + 0.001m > dishItem.GetAmount()) return false;
            if (dishItem.CalculateItemState(order.Status) >= OrderProductState.CookingCompleted) return false;

            var productItem = dishItem as IProductOrderItem;
            if (productItem != null)
            {
                // Products that can carry a mark per unit are never split.
                if (productItem.Dish.CanSetMarkPerUnit()) return false;
                // A fractional amount such as 2.5 leaves a remainder of 0.5. DENIED then rejects
                // it, and WEIGHT_ONLY accepts it only for dishes sold by balance.
                if (amount % 1 != 0)
                {
                    var fractionalMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;

                    if (fractionalMode == FractionalProductAmountMode.DENIED) return false;

                    if (fractionalMode == FractionalProductAmountMode.WEIGHT_ONLY &&
                        !productItem.Dish.UseBalanceForSell) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// nonSplitableItems stays null on success. When the split sum equals the order total, no
        /// item is checked at all.
        /// </summary>
        public bool CanSplitAllOrderItems(IBaseOrder order, decimal splitSum, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, out IReadOnlyCollection<IRootOrderItem> nonSplitableItems)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");
            if (paymentDiscounts == null) throw new ArgumentNullException("paymentDiscounts");

            nonSplitableItems = null;

            var totalSum = Services.Orders.GetResultSum(order, orderPrices, paymentDiscounts, orderTaxes);

            var residualSum = totalSum - splitSum;
            if (residualSum == 0) return true;

            // The two shares in which every item amount is divided: the part being paid and what
            // remains.
            var proportions = new[] { splitSum, residualSum };

            // Each item amount is divided in the splitSum:residualSum ratio and only the first
            // share is tested. Example: total 100 and split 30 give a ratio of 30:70, so an item
            // of 2 is tested with a share of about 0.6.
            var itemsToSplitAccount = order.Items.WhereNotDeleted()
                .Where(i => !CanSplitOrderItem(order, i, MoneyUtils.DistributeUniformly(proportions, i.GetAmount(), OrderPriceConstants.MinimalDigits)[0], orderPrices, paymentDiscounts))
                .ToArray();

            if (itemsToSplitAccount.Any())
            {
                nonSplitableItems = itemsToSplitAccount;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the item already belongs to the target guest. Otherwise it gets the
        /// target guest's next rank before its GuestId changes.
        /// </summary>
        public void MoveOrderItemToAnotherGuest(IBaseOrderBuilder order, IRootOrderItemBuilder item, IBaseOrderGuest guest)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (item == null) throw new ArgumentNullException("item");
            if (guest == null) throw new ArgumentNullException("guest");

            if (!order.Items.Contains(item)) throw new ArgumentException("Order must contain cooking item", "item");
            if (!order.Guests.Contains(guest)) throw new ArgumentException("Order must contain guest", "guest");

            if (item.GuestId == guest.Id)
            {
                return;
            }

            item.OrderRank = GetNextOrderItemOrderRank(order, guest.Id);
            item.GuestId = guest.Id;
        }

        public void MoveProductsToAnotherGuest(IBaseOrderBuilder order, IReadOnlyCollection<IRootOrderItemBuilder> itemsToMove, IBaseOrderGuest destinationGuest)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (itemsToMove == null) throw new ArgumentNullException("itemsToMove");
            if (destinationGuest == null) throw new ArgumentNullException("destinationGuest");

            if (!order.Guests.Contains(destinationGuest)) throw new ArgumentException("Order must contain guest", "destinationGuest");

            // Combo membership is checked against this set of item ids.
            var movingIds = new HashSet<Guid>(itemsToMove.Select(i => i.Id));

            // Each combo paired with the set of root item ids it groups.
            var comboParts = order.Combos.Select(
                combo => new
                {
                    Combo = combo,
                    ItemIds = new HashSet<Guid>(combo.OrderRootItemsByGroups.Values)
                }).ToList();

            foreach (var comboPart in comboParts)
            {
                // A combo must move entirely or not at all. Any partial overlap with the moving
                // set aborts before anything has been changed.
                var hasIdsInCombo = comboPart.ItemIds.Any(id => movingIds.Contains(id));
                var hasAllIds = comboPart.ItemIds.All(id => movingIds.Contains(id));
                if (hasIdsInCombo && !hasAllIds)
                    throw new InvalidOperationException(
                        $"Cannot break combo \"{comboPart.Combo.Name}\" ({comboPart.Combo.Id}) by moving only part of its items to another guest.");
            }

            // Combos whose items are all moving follow them to the destination guest with a new
            // rank of their own.
            foreach (var comboPart in comboParts.Where(e => e.ItemIds.IsSubsetOf(movingIds)))
            {
                comboPart.Combo.OrderRank = GetNextOrderItemOrderRank(order, destinationGuest.Id);
                comboPart.Combo.GuestId = destinationGuest.Id;
            }

            // Items are processed in their current rank order, so new ranks for the destination
            // guest are handed out in that same sequence.
            foreach (var item in itemsToMove.OrderBy(i => i.OrderRank))
            {
                item.OrderRank = GetNextOrderItemOrderRank(order, destinationGuest.Id);
                item.GuestId = destinationGuest.Id;
            }
        }

        /// <summary>
        /// Independent modifiers use the conventional amount as is; dependent ones scale it by the
        /// parent. Example: parent 3 with conventional 2 gives 6, or 2 if independent.
        /// </summary>
        public decimal GetAbsoluteModifierAmount(IChoiceBindingEntry modifier, decimal parentAmount, int conventionalAmount)
        {
            if (modifier == null) throw new ArgumentNullException("modifier");

            return modifier.IsAmountIndependentOfParentAmount()
                ? conventionalAmount
                : parentAmount * conventionalAmount;
        }

        /// <summary>
        /// Valid only for parent-dependent modifiers, which keep their per-unit ratio; it throws
        /// otherwise. Example: 6 for a parent of 3 becomes 6 / 3 * 1 = 2 when the parent becomes 1.
        /// </summary>
        public decimal GetModifierAmount(decimal modifierAmount, decimal previousProductAmount, decimal newProductAmount, bool amountIndependentOfParentAmount)
        {
            if (amountIndependentOfParentAmount)
            {
                throw new InvalidOperationException();
            }

            return modifierAmount/previousProductAmount*newProductAmount;
        }

        /// <summary>
        /// For each simple discount with per-entry sums, it finds the entries of the destination
        /// item and its included children that were copied from an entry the discount covers. It
        /// splits that entry's sum between the source entry and the copy, using the ratio (amount -
        /// copy amount) : copy amount, to three digits.
        /// </summary>
        public void CopySelectivelyAppliedDiscounts(IBaseOrderBuilder orderBuilder,
            ICookingOrderItemBuilder destinationItem,
            decimal amount)
        {
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
            if (destinationItem == null) throw new ArgumentNullException("destinationItem");

            foreach (var discountItem in orderBuilder.Discounts.Items.OfType<ISimpleDiscountItem>()
                .Where(discountItem => discountItem.ApplicableEntryIds != null).ToList()) //ToList нужен из-за возможной мутации коллекции ниже
            {
                var newApplicableEntries = destinationItem.WithIncludedChildren()
                    .Select(x => new
                    {
                        OldEntryId = x.GetCopiedFromId(),
                        Entry = x,
                        OldDiscountSum = discountItem.ApplicableEntryIds.GetOrDefault(x.GetCopiedFromId())
                    })
                    .Where(x => x.OldDiscountSum != null)
                    .SelectMany(x =>
                    {
                        // A recorded sum of zero or less falls back to the discount's whole sum.
                        // Entries with no recorded sum were already filtered out.
                        var allDiscountSum = x.OldDiscountSum > 0m
                            ? (decimal) x.OldDiscountSum
                            : discountItem.GetDiscountSum();
                        var distributedSum = MoneyUtils.DistributeUniformly(
                            new[] { amount - destinationItem.GetAmount(), destinationItem.GetAmount() },
                            allDiscountSum,
                            3);

                        // The source entry keeps the first share and the new copy gets the second.
                        return new[]
                        {
                            new KeyValuePair<Guid,decimal>(x.OldEntryId, distributedSum[0]),
                            new KeyValuePair<Guid, decimal>(x.Entry.Id, distributedSum[1])
                        };
                    })
                    .ToDictionary(x => x.Key, x => x.Value, GuidComparer.Default);

                // Discounts not covering any copied entry are left as they were. Otherwise
                // untouched entries are kept and the redistributed pairs replace or add theirs.
                if (newApplicableEntries.Count != 0)
                {
                    Services.Discounts.UpdateApplicableEntries(orderBuilder, discountItem,
                        discountItem.ApplicableEntryIds.Where(x => !newApplicableEntries.ContainsKey(x.Key))
                            .Concat(newApplicableEntries));
                }
            }

        }


        /// <summary>
        /// Any message returned by the pre-delete notifications blocks deletion. The messages are
        /// joined line by line, logged and thrown as DeleteOperationException, while an empty
        /// result lets the call return normally.
        /// </summary>
        public void ActionOnBeforeDelete(IBaseOrderBuilder orderBuilder, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
            if (cashier == null) throw new ArgumentNullException("cashier");

            var deleteCloseAllowanceMessages = Services.ApiExtensions.Notifications.OnBeforeDeleteOrder(orderBuilder.ToBaseOrder(), cashier, changeProgressBarMessage);
            if (deleteCloseAllowanceMessages.Count > 0)
            {
                var errorMessage = string.Join(Environment.NewLine, deleteCloseAllowanceMessages);
                Log.Warn($"Block delete operation for order #{orderBuilder.Number} ({orderBuilder.Id}): “{errorMessage}”.");
                throw new Exceptions.DeleteOperationException(errorMessage);
            }
        }
    }
}
