/*
 * Splits a compound order item into several parts, changes the guest count and the linked reserve,
 * moves a banquet reserve to another order, and reprices the order's items. The mutating methods
 * take a lock token, run inside InBatchUpdate and persist through Save(token). Reserve changes are
 * also pushed to Services.Reserves. Repricing reads OrderPrices, updates every product and
 * compound, then derives RMS combo prices from item costs, and finally updates discounts and the
 * total sum. Most repricing entry points return at once while IsUpdating is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Model {

    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel, IOrderInfoModel {
        /// <summary>
        /// The first amount stays on the original compound and each further amount becomes a copy.
        /// For example, amounts {2, 1, 1} change the original to 2 and create two copies of 1 each.
        /// </summary>
        public void SplitItem(IOrderItemCompoundModel compound, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token) {
            if (compound == null) {
                throw new ArgumentNullException("compound");
            }
            if (!productsWithCompounds.Contains(compound)) {
                throw new ArgumentException("Compound not in ProductsWithCompounds collection", "compound");
            }
            if (amounts == null) {
                throw new ArgumentNullException("amounts");
            }
            if (amounts.Length <= 1) {
                throw new ArgumentException("Invalid amounts length", "amounts");
            }
            // Keeping the amount count within the guest count leaves at least amounts.Length - 1
            // other guests for the copies, as long as the compound's own guest is in the
            // collection.
            if (splitAmongGuests && amounts.Length > guests.Count) {
                throw new ArgumentException("Amounts length greater than guests count", "amounts");
            }

            using (InBatchUpdate(token)) {
                // Skip(1) is used because the first amount is applied to the original through
                // ChangeAmount below, not to a copy.
                List<IOrderItemCompoundModel> list =
                    amounts.Skip(1).Select(amount => CreateItemCopy(compound, amount, token)).ToList();
                compound.ChangeAmount(amounts[0]);

                if (splitAmongGuests) {
                    // Copies go to the other guests in collection order, one guest per copy, and
                    // the compound's own guest is excluded.
                    List<IOrderItemGuestModel> copyGuests = guests.Where(g => g != compound.Guest).Take(list.Count).ToList();
                    for (int i = 0; i < list.Count; i++) {
                        // The order rank is asked for using the target guest's id, so the copy is
                        // ranked within that guest's items.
                        list[i].CompoundOrderItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(Builder, copyGuests[i].Id);
                        list[i].Guest = copyGuests[i];
                    }
                } else {
                    foreach (IOrderItemCompoundModel separatedItem in list) {
                        // When the parts are not split among guests, every copy stays with the
                        // original's guest and gets a rank from that guest's sequence.
                        separatedItem.CompoundOrderItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(Builder, compound.Guest.Id);
                        separatedItem.Guest = compound.Guest;
                    }
                }

                // A bill cancelled without confirmation has confirmed result sums, and these are
                // recomputed here because the amounts have changed.
                if (Builder.BillCancelledWithoutConfirmation) {
                    Services.Orders.RecalculateConfirmedResultSums(Builder);
                }
                Save(token);
                // The split event carries the original's linear entries first (StartWith),
                // followed by the entries of each copy in creation order.
                Services.FrontEvents.FireSplitOrderItem(Builder, list.SelectMany(p => p.CompoundOrderItem.GetLinearEventEntries(p.Order.OrderPrices)).StartWith(compound.CompoundOrderItem.GetLinearEventEntries(compound.Order.OrderPrices).ToArray()).ToList());
                Log.InfoFormat("Order item '{0}' splited{1} in parts: {2}", compound.Name, splitAmongGuests ? " among guests" : string.Empty, amounts.Select(a => a.ToString()).Join("; "));
            }
        }

        /// <summary>
        /// Nothing happens when the mode is unchanged. Switching to SingleSelection clears the
        /// multiple selection before the new mode is stored.
        /// </summary>
        public void SetMode(OrderEditMode mode) {
            if (mode == Mode) {
                return;
            }

            if (mode == OrderEditMode.SingleSelection) {
                this.ClearMultipleSelection();
            }

            Mode = mode;
        }

        /// <summary>
        /// The guest count can only grow, and it is capped at 1000. Values below the current number
        /// of guests are rejected, while an equal value is accepted.
        /// </summary>
        public void SetGuestCount(int guestCount, ILockedObjectsToken token) {
            if (guestCount < guests.Count) {
                throw new ArgumentOutOfRangeException("guestCount", guestCount, "Guest count less or equal than current guest count");
            }

            if (guestCount > 1000) {
                throw new ArgumentOutOfRangeException("guestCount", guestCount, "Guest count cannot be greater than " + 1000);
            }

            using (InBatchUpdate(token)) {
                SetInitialGuestCount(guestCount, token);

                // When guests are not displayed, only the initial count is recorded and no guest
                // models are created.
                if (!DisplayGuests) {
                    return;
                }
                // The number of real guests to create is min(MaxInitialRealGuestCount, guestCount)
                // minus the existing guests, floored at 0. For example, a maximum of 4, guestCount
                // 10 and 2 existing guests create 2 more.
                int guestsToCreate = Services.Config.MaxInitialRealGuestCount;
                guestsToCreate = Math.Min(guestsToCreate, guestCount);
                guestsToCreate = Math.Max(0, guestsToCreate - guests.Count);
                for (int i = 0; i < guestsToCreate; i++) {
                    CreateGuest(token);
                }
            }
        }

        /// <summary>
        /// The count is always stored on the model. The builder is written and saved only when its
        /// value differs, and the reserve is updated only if it exists and the model is not
        /// updating.
        /// </summary>
        public void SetInitialGuestCount(int count, ILockedObjectsToken token) {
            InitialGuestCount = count;

            if (Builder.InitialGuestsAmount != count) {
                Builder.InitialGuestsAmount = count;
                Save(token);
            }

            IReserveEntity reserve = Services.FrontEntities.TryGet<IReserveEntity>(ReserveId);
            if (reserve != null && !IsUpdating) {
                Services.Reserves.SetGuestCount(reserve, count, token);
            }
        }

        public override string ToString() {
            // Null-conditionals keep ToString usable when Builder or the collections are null,
            // printing "unknown" instead.
            return "id: " + Id + " number: " + (Builder?.Number.ToString() ?? "unknown") + " guests: " + (guests?.Count.ToString() ?? "unknown") + " items: " + (products?.Count.ToString() ?? "unknown");
        }

        public IEnumerable<ILockable> GetDependents() {
            // Dependents come from BaseOrder, and the cast throws if BaseOrder does not implement
            // ILockableWithDependents.
            return ((ILockableWithDependents)BaseOrder).GetDependents();
        }

        /// <summary>
        /// Returns null when there is no reserve id or the entity is not found. Otherwise a new
        /// reserve model is created on each call.
        /// </summary>
        public IReserveModel GetReserve() {
            if (ReserveId == Guid.Empty) {
                return null;
            }

            IReserveEntity reserveEntity = Services.FrontEntities.TryGet<IReserveEntity>(ReserveId);
            return reserveEntity != null ? ModelFactory.CreateReserve(reserveEntity) : null;
        }

        /// <summary>
        /// Does nothing if this order has no reserve entity. The target must have no reserve and
        /// must not be a delivery order, and it must be an OrderModel for the cast to succeed.
        /// </summary>
        public void MoveBanquetTo(IOrderModel selectedOrder, ILockedObjectsToken token) {
            IReserveEntity reserve = Services.FrontEntities.TryGet<IReserveEntity>(ReserveId);
            if (reserve == null) {
                return;
            }

            if (selectedOrder.ReserveId != Guid.Empty) {
                throw new InvalidOperationException("selectedOrder already has reserve");
            }

            if (selectedOrder.IsDeliveryOrder) {
                throw new NotSupportedException("Moving banquet to deliveryOrder is not supported");
            }

            OrderModel otherOrder = (OrderModel)selectedOrder;
            // The reserve id is set on both the model and its builder so that both stay consistent
            // before saving.
            otherOrder.ReserveId = otherOrder.Builder.ReserveId = reserve.Id;

            ReserveId = Builder.ReserveId = Guid.Empty;

            Save(token);
            otherOrder.Save(token);

            Log.Trace(string.Format("Reserve {0} moved from order {1} to order {2}", reserve.Id, Id, otherOrder.Id));
            // The reserve is relinked only after both orders are saved with their new reserve ids.
            Services.Reserves.SetLinkedOrder(reserve, selectedOrder.Builder, token);
        }

        public void UpdateOrderProductPrices() {
            if (IsUpdating) {
                return;
            }
            // The tax-included flag is refreshed before prices are applied.
            AreTaxesIncluded = BaseOrder.IsTaxIncluded(OrderTaxTypeIncluded.Any);

            var prices = OrderPrices;
            foreach (IOrderItemWithChildrenModelBase orderItem in products) {
                orderItem.UpdateSalePrice(prices);
            }

            foreach (var compound in productsWithCompounds.OfType<IOrderItemCompoundModel>()) {
                compound.UpdateSalePrice(prices);
            }

            // Combos are priced after the item prices are updated, because a combo's price is
            // summed from its items' costs.
            RecalculateRmsComboPrices(Builder, combos, prices);

            UpdateDiscountsAndTotalSum(prices);
        }

        private static void RecalculateRmsComboPrices([NotNull] IBaseOrderBuilder builder, [NotNull] IEnumerable<IOrderItemComboModel> comboModels, [NotNull] IOrderPrices prices) {
            if (builder == null) {
                throw new ArgumentNullException("builder");
            }
            if (comboModels == null) {
                throw new ArgumentNullException("comboModels");
            }
            if (prices == null) {
                throw new ArgumentNullException("prices");
            }

            // An RMS combo's price is the summed cost of its root items divided by the combo
            // amount. For example, items costing 300 and 200 with amount 2 give a price of 250.
            // Single throws if an item id is missing from builder.Items or appears more than once.
            foreach (var combo in builder.Combos.Where(c => c.IsRmsCombo)) {
                combo.Price = combo.OrderRootItemsByGroups.Values
                    .Select(itemId => builder.Items.Single(i => i.Id == itemId))
                    .Select(item => GetComboItemCost(item, prices))
                    .Sum() / combo.Amount;
                // A combo with no matching model, or a model that is not an OrderItemComboModel,
                // is skipped after its builder price is set.
                var model = comboModels.FirstOrDefault(c => c.Id == combo.Id);
                ((OrderItemComboModel)model)?.Update(combo);
            }
        }

        [MustUseReturnValue]
        private static decimal GetComboItemCost([NotNull] IRootOrderItemBuilder item, [NotNull] IOrderPrices prices) {
            // A product's cost is its own price entry. A compound's cost is its primary component,
            // plus the secondary component if present, plus all common modifiers. For example, 150
            // + 100 + 20 + 10 gives 280. Any other item type throws.
            var productItem = item as IProductOrderItemBuilder;
            if (productItem != null) {
                return prices[productItem].Cost;
            }

            var compoundItem = item as ICompoundOrderItemBuilder;
            if (compoundItem != null) {
                var cost = prices[compoundItem.PrimaryComponent].Cost;
                if (compoundItem.SecondaryComponent != null) {
                    cost += prices[compoundItem.SecondaryComponent].Cost;
                }
                cost += compoundItem.CommonModifiers.Sum(m => prices[m].Cost);
                return cost;
            }
            throw new NotSupportedException("Unsupported combo item type: " + item.GetType().Name);
        }

        /// <summary>
        /// Gives each product and compound a chance to refresh its predefined price, and skips this
        /// while updating.
        /// </summary>
        public void UpdateOrderProductPredefinedPricesIfNeed() {
            if (IsUpdating) {
                return;
            }
            foreach (IOrderItemWithChildrenModelBase orderItem in products) {
                orderItem.UpdatePredefinedPriceIfNeed();
            }

            foreach (var compound in productsWithCompounds.OfType<IOrderItemCompoundModel>()) {
                compound.UpdatePredefinedPriceIfNeed();
            }
        }

        /// <summary>
        /// A price category change triggers the full repricing path, including RMS combos and the
        /// tax flag.
        /// </summary>
        private void PriceCategoryChanged() {
            UpdateOrderProductPrices();
        }

        /// <summary>
        /// Writes the new default category to the builder (null when cleared), then reprices items
        /// and totals with null prices. This path does not refresh RMS combos or the tax flag.
        /// </summary>
        private void DefaultPriceCategoryChanged(DpChangedEventArgs<IPriceCategoryModel> args) {
            if (IsUpdating) {
                return;
            }

            Builder.DefaultPriceCategory = args.NewValue?.ClientPriceCategory;

            foreach (IOrderItemWithChildrenModelBase item in products) {
                item.UpdateSalePrice(null);
            }

            foreach (var compound in productsWithCompounds.OfType<IOrderItemCompoundModel>()) {
                compound.UpdateSalePrice(null);
            }

            UpdateDiscountsAndTotalSum(null);
        }

        /// <summary>
        /// Returns the current local time as the delay start only when the item must be printed on
        /// add and the configured auto service print delay is positive. Otherwise it returns null.
        /// </summary>
        private static DateTime? GetAutoServicePrintDelayStart(IOrderItemCookingModel cookingItem) {
            if (cookingItem.CookingItem.NeedsToBePrintedOnAdd() && Services.Config.CafeSetup.Instance.AutoServicePrintDelay > TimeSpan.Zero) {
                return DateTime.Now;
            }
            return null;
        }
    }
}
