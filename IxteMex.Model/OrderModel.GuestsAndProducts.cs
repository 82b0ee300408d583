/*
 * Manages the order's guests and products: it adds compounds, deletes compounds, modifiers and
 * guests, moves the order to other tables and moves items between guests, and recomputes discounts
 * and totals. Most public mutating methods first check the caller's lock token against this order,
 * then change the underlying Builder through Services.Orders and end with Save. The model-side
 * collections (productsWithCompounds, products, guests) are kept in step with the builder by the
 * same methods. Discount and total fields are derived values, refreshed by
 * UpdateDiscountsAndTotalSum after discount resets.
 */
namespace IxteMex.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services.ApiExceptions;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Common;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IxteMex.Common.Ui.Core.Collections;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;

    internal sealed partial class OrderModel
    {
        #region Adding guest and product methods

        /// <summary>
        /// Registers a compound in the order's collections. When the order goes from having no
        /// non-deleted compounds to having one, outside a batch update and for non-delivery orders,
        /// table-service and fast-food orders get a fresh open time, a new place in the
        /// opened-orders list and, if needed, the current user as waiter.
        /// </summary>
        private void AddCompound([NotNull] IOrderItemCompoundModel compound, ILockedObjectsToken token)
        {
            // Counted before the add so the later check can detect the first live item; for
            // example 0 before and 1 after triggers the reset.
            int initialUnSetCount = this.NotDeletedProductsWithCompounds.Count;

            compound.Order = this;

            this.productsWithCompounds.Add(compound);
            this.productsForCourseView.Add(compound);

            // Compounds that belong to a combo are kept out of this combined list.
            if (compound.Combo == null)
            {
                this.productsWithCompoundsAndCombos.Add(compound);
            }

            // The price is updated only after the compound is linked to this order and added to
            // its collections.
            compound.UpdateSalePrice();

            if (initialUnSetCount == 0 && this.NotDeletedProductsWithCompounds.Count > 0 && !this.IsUpdating && !this.IsDeliveryOrder)
            {
                if (Routine == CashServerRoutine.TableService || this.IsFastFoodOrder)
                {
                    this.ClearOpenDate();
                    ModelFactory.AllOrders.UpdatePositionAtOpenedOrders(this);

                    if (this.Waiter.Id != CurrentUser.Id)
                    {
                        var newWaiter = ModelFactory.AllWaiters.Waiters.GetById(CurrentUser.Id);
                        this.ChangeWaiter(newWaiter, token, false);
                    }
                }
            }
        }

        #endregion

        #region Deleting methods

        /// <summary>
        /// Удалить блюдо (версия с сохранением)
        /// </summary>
        /// <param name="compound">Блюдо</param>
        public void DeleteCompound(IOrderItemCompoundModel compound, ILockedObjectsToken token)
        {
            // The argument checks run before the lock check, so bad arguments throw even without a
            // valid token.
            if (compound == null)
            {
                throw new ArgumentNullException("compound");
            }

            if (!this.productsWithCompounds.Contains(compound))
            {
                throw new ArgumentException("Compound item not in ProductsWithCompounds collection", "compound");
            }

            token.VerifyLock(this);

            // The printed flag is read before the compound is removed or marked deleted, and that
            // earlier value is passed to Save.
            bool prevPrinted = compound.IsPrinted;

            using (this.InBatchUpdate(token))
            {
                // Items still in Added state are removed outright and disposed. Items in other
                // states stay in the collections and are only marked deleted. Items already
                // Deleted throw.
                if (compound.State == OrderProductState.Added)
                {
                    this.RemoveCompound(compound, true);
                    compound.Dispose();
                }
                else
                {
                    if (compound.State == OrderProductState.Deleted)
                    {
                        throw new ArgumentException(string.Format("Deleting item with state {0} is not supported.", compound.State), "compound");
                    }

                    compound.SetDeleted();
                }

                // Requests clearing of discounts once the order is empty, except for delivery and
                // banquet orders. The removal and the save both run inside the batch update.
                this.NeedToClearDiscountsIfOrderIsEmpty = !this.IsDeliveryOrder && !this.BaseOrder.IsBanquetOrder();
                this.Save(token, prevPrinted, true);
            }
        }

        /// <summary>
        /// Does nothing while at least one non-deleted compound remains.
        /// </summary>
        private void ClearDiscountsIfOrderIsEmpty()
        {
            bool orderIsEmpty = !NotDeletedProductsWithCompounds.Any();
            if (!orderIsEmpty)
            {
                return;
            }

            this.ClearDiscountsAndCustomers();
        }

        /// <summary>
        /// Resets order discounts and flyers on the builder, then recomputes the derived discount
        /// and sum fields so the model matches the builder.
        /// </summary>
        public void ClearDiscountsAndCustomers()
        {
            Services.Discounts.ResetOrder(this.Builder, false);
            Services.Discounts.ResetFlyers(this.Builder);
            this.UpdateDiscountsAndTotalSum();
        }

        private void ClearOpenDate()
        {
            // The builder gets the timestamp first and the model copies it back, so both hold the
            // same value.
            this.Builder.OpenTime = DateTime.Now;
            this.OpenTime = this.Builder.OpenTime;
        }

        /// <summary>
        /// Удалить модификатор
        /// </summary>
        /// <param name="modifierModel">модификатор</param>
        public void DeleteModifier(IOrderItemChildWithDishModelBase modifierModel, ILockedObjectsToken token)
        {
            if (modifierModel == null)
            {
                throw new ArgumentNullException("modifierModel");
            }

            //нет необходимости сравнивать дефолтность модификаторов, т.к. удалить можно в любом случае
            IOrderItemWithChildrenModelBase productWithChildren = modifierModel.Parent;

            // The modifier's parent, not the modifier itself, must belong to this order's
            // products.
            if (!this.products.Contains(productWithChildren))
            {
                throw new ArgumentException("Modifier product not in Products collection", "modifierModel");
            }

            token.VerifyLock(this);

            // For a parent still in Added state, the modifier is reported to the order service,
            // set to amount zero and detached. A simple modifier is removed from its parent
            // product directly. Anything else is cast to a child modifier, which throws if the
            // cast fails. Its group drops zero-amount entries and is removed from the product once
            // empty.
            if (productWithChildren.State == OrderProductState.Added)
            {
                Services.Orders.NewEntryDeleted(
                    orderBuilder: this.Builder,
                    orderEntry: modifierModel.BaseOrderEntry,
                    orderPrices: this.OrderPrices);
                modifierModel.ChangeAmount(decimal.Zero);

                var simpleModifierModel = modifierModel as IOrderItemSimpleModifierModel;
                if (simpleModifierModel != null)
                {
                    simpleModifierModel.ParentProduct.RemoveModifierOnAmountChange(simpleModifierModel);
                }
                else
                {
                    var modifierEntry = (IOrderItemChildModifierModel)modifierModel;
                    var groupModifier = modifierEntry.GroupModifier;
                    groupModifier.RemoveRealModifiersWithZeroAmount(modifierEntry);
                    if (groupModifier.IsEmpty)
                    {
                        groupModifier.ParentProduct.RemoveModifierOnAmountChange(groupModifier);
                    }
                }
            }
            else
            {
                // A parent that is already Deleted throws. For any other state the modifier is
                // only marked deleted.
                if (productWithChildren.State == OrderProductState.Deleted)
                {
                    throw new ArgumentException(string.Format("Deleting modifier of product with state {0} is not supported", productWithChildren.State), "modifierModel");
                }

                modifierModel.SetDeleted();
            }

            // Saves using the parent product's printed flag.
            this.Save(token, productWithChildren.IsPrinted, true);
        }

        /// <summary>
        /// Удалить гостя (версия с сохранением)
        /// </summary>
        /// <param name="guestModel">гость</param>
        public void DeleteGuest(IOrderItemGuestModel guestModel, ILockedObjectsToken token)
        {
            if (guestModel == null)
            {
                throw new ArgumentNullException("guestModel");
            }

            if (!this.guests.Contains(guestModel))
            {
                throw new ArgumentException("Guest not in Guests collection", "guestModel");
            }

            token.VerifyLock(this);

            // The guest is removed from the builder first, then from the model collection and
            // disposed. The initial guest count is then set to the remaining count; for example 3
            // guests become 2.
            Services.Orders.RemoveGuest(this.Builder, guestModel.BaseOrderGuest, false);

            // действия с коллекцией
            this.RemoveGuest(guestModel, true);
            guestModel.Dispose();
            this.SetInitialGuestCount(this.guests.Count, token);
        }

        #endregion
        #region SelectedItem

        private static object OnSelectedItemCoerce(DependencyObject d, object baseValue)
        {
            // A null selection is replaced by the default item, so the selection is never left
            // empty by coercion.
            return baseValue ?? GetDefaultSelectedItem((OrderModel)d);
        }

        private static object GetDefaultSelectedItem(IOrderModel orderModel)
        {
            // Fast-food orders use the table-service rule regardless of the current routine.
            var routineSelectorKey = orderModel.IsFastFoodOrder ? CashServerRoutine.TableService : Routine;
            switch (routineSelectorKey)
            {
                case CashServerRoutine.TableService:
                    // Picks the last non-deleted compound, or the first guest when there is none.
                    // First throws if the order has no guests.
                    return orderModel.NotDeletedProductsWithCompounds.LastOrDefault() ?? (IOrderItemModel)orderModel.Guests.First();
                case CashServerRoutine.FastFood:
                    return orderModel.Guests.First();
                default:
                    // Any routine other than table service or fast food is rejected.
                    throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
            }
        }

        #endregion

        private bool CalculateCanCancelBill(IBaseOrder order)
        {
            // Allowed only when no payment item is Processed, no service items are included and no
            // product has an open-price conflict.
            return order.GetPaymentItems().All(p => p.Status.NotIn(PaymentItemStatus.Processed))
                && Services.Orders.GetIncludedItems(order).OfType<IServiceOrderItem>().IsEmpty()
                && !this.ProductsWithOpenPriceConflict.Any();
        }

        public void UpdateDiscountsAndTotalSum([CanBeNull] IOrderPrices orderPrices = null)
        {
            // Disposed orders and orders without a base order are left untouched.
            if (this.IsDisposed || BaseOrder == null)
            {
                return;
            }

            this.UpdateDiscountsAndTotalSum(this.BaseOrder, orderPrices);
        }

        private void UpdateDiscountsAndTotalSum([NotNull] IBaseOrder order, [CanBeNull] IOrderPrices orderPrices = null)
        {
            if (orderPrices == null)
            {
                // Prices are computed only when the caller did not supply them, so callers that
                // already hold prices avoid a second calculation.
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            }

            // Discounts are stored first because the tax and sum calculations below both read
            // discountsInternal.
            this.discountsInternal.Set(Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(order, orderPrices));

            var taxesInfo = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, this.discountsInternal);

            var sumWithoutVat = Services.Orders.GetResultSumWithoutExcludedVat(order, this.discountsInternal, orderPrices);

            var vatSum = Services.Orders.GetExcludedTaxSumForOrder(order, orderPrices, taxesInfo, true);
            this.TotalVatSum = vatSum;

            // The total adds the excluded VAT to the sum without it.
            this.TotalSum = sumWithoutVat + vatSum;

            var currentSum = this.Sum;
            // The difference between the current Sum and the sum after discounts is positive for a
            // discount and negative for an increase.
            var resultSumWithoutDiscountOrIncrease = currentSum - sumWithoutVat;
            // With Sum at zero and a non-zero difference, the stored average percents are left
            // unchanged.
            if (currentSum == 0 && resultSumWithoutDiscountOrIncrease != 0)
            {
                return;
            }

            var fullDiscountPercent = DiscountHelper.CalculateDiscountPercent(
                currentSum, 
                resultSumWithoutDiscountOrIncrease, 
                true);
            // The signed percent is split: for example 10 gives discount 10 and increase 0, while
            // -5 gives discount 0 and increase 5.
            this.AverageDiscountPercent = fullDiscountPercent > 0 ? fullDiscountPercent : 0;
            this.AverageIncreasePercent = fullDiscountPercent < 0 ? -fullDiscountPercent : 0;
        }

        public void UpdateGuestName(IOrderItemGuestModel guest, string newName)
        {
            // An empty or null name is replaced by a name generated by the builder.
            guest.SetName(string.IsNullOrEmpty(newName) ? this.Builder.GenerateNewGuestName() : newName);
        }

        public int GetNewIndexAfterGuestRemoving()
        {
            // Chooses which index to select after the selected guest is removed, based on the
            // selected item's position in the flat visible list.
            int currentIndex = this.CurrentVisibleOrderItemsLinear.IndexOf(this.SelectedItem);
            int itemsCount = this.CurrentVisibleOrderItemsLinear.Count;
            // When the selection is the last item, the index steps back one, or two if the
            // previous item is a modifier. For example, with 5 items, index 4 and a modifier at 3,
            // the result is 2.
            if (currentIndex + 1 == itemsCount)
            {
                if (currentIndex >= 2 && this.CurrentVisibleOrderItemsLinear[currentIndex - 1] is IOrderItemModifierModel)
                {
                    return currentIndex - 2;
                }

                return currentIndex - 1;
            }

            // Otherwise it moves forward one when the item two places ahead is a product, and else
            // keeps the current index.
            if (currentIndex + 2 < itemsCount && this.CurrentVisibleOrderItemsLinear[currentIndex + 2] is IOrderItemProductModel)
            {
                return currentIndex + 1;
            }

            return currentIndex;
        }

        public void MoveToTables(TableModelsList newTables, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace, IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary)
        {
            if (newTables == null)
            {
                throw new ArgumentNullException("newTables");
            }

            // If the tables are unchanged, the method returns before any lock check or delivery
            // check.
            if (newTables.Equals(this.tables)) //т.е. если столики не были изменены, смысла ничего менять нет
            {
                return;
            }

            if (this.IsDeliveryOrder)
            {
                throw new NotSupportedException("Moving order to another table is not supported for delivery orders.");
            }

            token.VerifyLock(this);

            // A linked reserve must also be locked by the same token before anything changes.
            var reserve = Services.FrontEntities.TryGet<IReserveEntity>(this.ReserveId);
            if (reserve != null)
            {
                token.VerifyLock(reserve);
            }

            // Tables are changed on the builder, the order may become a table-service order, and
            // only after saving are the reserve's tables updated.
            Services.Orders.ChangeOrderTables(this.Builder, newTables.ToTablesList(), cookingPlaceDictionary);
            Services.Orders.ConvertToTableServiceOrderIfNeed(Builder);
            Save(token);

            if (reserve != null)
            {
                Services.Reserves.SetTables(reserve, newTables.ToTablesList(), token);
            }
        }

        public void MoveProductsToAnotherGuest(IOrderItemGuestModel guest, ICollection<IOrderItemModel> orderItems, ILockedObjectsToken token)
        {
            if (guest == null)
            {
                throw new ArgumentNullException("guest");
            }

            if (orderItems == null)
            {
                throw new ArgumentNullException("orderItems");
            }

            if (orderItems.Count == 0)
            {
                throw new ArgumentException("Products collection is empty", "orderItems");
            }

            if (orderItems.Any(p => p == null))
            {
                throw new ArgumentException("Products collection contains null items", "orderItems");
            }

            token.VerifyLock(this);

            // Items are sorted by their current guest's rank, then within a guest by the guest
            // comparer. Each item then takes the next rank under the target guest, so the moved
            // items keep that relative order.
            var firstOrderItemPerGuest = orderItems.OrderBy(a => a.GetGuest().BaseOrderGuest.OrderRank).ThenBy(a => a, OrderItemGuestModel.GuestOrderItemsComparer);

            foreach (var orderItem in firstOrderItemPerGuest)
            {
                var rank = Services.Orders.GetNextOrderItemOrderRank(this.Builder, guest.Id);
                var rootOrderItem = orderItem as IOrderItemWithChildrenModelBase;
                if (rootOrderItem != null)
                {
                    rootOrderItem.BaseOrderItem.OrderRank = rank;
                    rootOrderItem.Guest = guest;
                }
                else
                {
                    var compoundItem = orderItem as IOrderItemCompoundModel;
                    if (compoundItem != null)
                    {
                        compoundItem.CompoundOrderItem.OrderRank = rank;
                        compoundItem.Guest = guest;
                    }
                    else
                    {
                        // Items that are neither root items nor compounds are assumed to be
                        // combos, and this cast throws for any other type.
                        var comboItem = (IOrderItemComboModel)orderItem;
                        comboItem.BaseOrderCombo.OrderRank = rank;
                        comboItem.Guest = guest;
                    }
                }
            }

            // A single save commits all rank and guest changes.
            Save(token);
        }

        public bool CheckSummaryGuestsCountAfterSelectedProductsMovedTo(IOrderModel order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // Counts the target order's guests that have products, plus the distinct guests of the
            // selected items. For example 48 + 3 = 51 fails the limit of 50.
            var currentOrderGuestsCount = order.Guests.Count(g => g.ProductsWithCompounds.Count != 0);
            var productsInMultipleSelection = this.ProductsInMultipleSelection().Select(p => p.Guest);
            var incomingProductsGuestsCount = productsInMultipleSelection.Distinct().Count();
            var guestes = currentOrderGuestsCount + incomingProductsGuestsCount;
            return guestes <= 50;
        }
    }
}
