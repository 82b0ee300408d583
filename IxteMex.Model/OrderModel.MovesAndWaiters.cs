/*
 * Handles moving selected products between orders, copying discounts in proportion to split items,
 * reassigning an order's waiter or its position in a waiter's list, and turning an order into a
 * named tab. Most mutating methods first check through the lock token that the orders involved are
 * locked. They then apply the change to the Builder through Services.Orders and persist it.
 * MoveSelectedProductsToOrder runs both orders in batch updates, saves both base orders in one
 * call and refreshes both models before raising front events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Discounts.Coupons;
using Brarovo.CashServer.Services.Data.Discounts.DiscountDetails;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.ItemsMarkTypes;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Data.LogInfo;
using Brarovo.CashServer.Data.LogInfo.Enums;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.OrderProcessing;
using Brarovo.CashServer.Services.ReadonlyData;
using Brarovo.Common.Ui;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using Brarovo.Framework.Common;
using static IxteMex.Common.Ui.MvcFramework.View;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.ProcessStatuses;
using IxteMex.Common.Ui.InputDevices.Scanners;
using Brarovo.CashServer.Services.Data.TablesLayout;
using Brarovo.Common;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Data.Commands;
using Brarovo.CashServer.Services.ExternalPayment;
using Brarovo.Common.ListOfValues;
using Brarovo.CashServer.Services.Extensions;
using System.Reactive.Disposables;

namespace IxteMex.Model
{
    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel
    {
        #region Methods

        /// <summary>
        /// Moves the products selected in this order, compounds included, into targetOrder. Each
        /// source guest's products go onto a separate empty guest of the target.
        /// </summary>
        public void MoveSelectedProductsToOrder(IOrderModel targetOrder, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace, IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary)
        {
            // Delivery orders are rejected before any lock check or change.
            if (IsDeliveryOrder)
                throw new NotSupportedException("Moving products to another order is not supported for delivery orders.");

            // Both this order and the target must be locked under the same token.
            token.VerifyLock(this, targetOrder);

            var productsToMove = this.ProductsWithCompoundsInMultipleSelection().ToArray();

            // Taken before anything changes so the events at the end can report the selected
            // items.
            IList<BaseOrderEntryForEvent> selectedItemsForEvent = this.GetSelectedItemsForEvent();

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            // The mark-code limit is checked only when a default cash register exists and reports
            // OFD 1.2 or higher. The first count covers the items being moved and the second
            // covers the target order. For example, 100 + 28 = 128 throws before any change is
            // made.
            if (cashRegister != null && cashRegister.IsOfdVersion12OrHigher)
            {
                // Picks this order's base items whose Id matches a selected model.
                var toMoveForThisOrder = BaseOrder.Items.Where(orderItem => productsToMove.Any(orderItemModel => orderItem.Id == orderItemModel.Id));
                var potentialTargetMarkCodeCount = BaseOrder.CountPotentialOrExistNotDeletedCodes(toMoveForThisOrder) + targetOrder.Builder.ToBaseOrder().CountPotentialOrExistNotDeletedCodes(null);
                if (potentialTargetMarkCodeCount >= 128)
                    throw new OrderMarkLimitReachedException();
            }

            using (InBatchUpdate(token))
            using (targetOrder.InBatchUpdate(token))
            {
                // Groups the moved root items (items with children and compounds) by the guest
                // they belong to, giving one list per source guest.
                var guestsToProducts = productsToMove.OfType<IOrderItemWithChildrenModelBase>()
                    .Select(i => Tuples.Pair(i.Guest, (IOrderItemModel)i))
                    .Concat(productsToMove.OfType<IOrderItemCompoundModel>()
                        .Select(i => Tuples.Pair(i.Guest, (IOrderItemModel)i)))
                    .GroupBy(i => i.First).ToDictionary(g => g.Key, g => g.Select(i => i.Second).ToList());

                // Reuses target guests that have no products and creates new ones until there is
                // at least one per source guest. For example, 3 source guests and 1 empty target
                // guest means 2 new guests are created.
                var targetGuests = targetOrder.Guests.Where(g => g.ProductsWithCompounds.Count == 0).ToList();
                while (targetGuests.Count < guestsToProducts.Count)
                    targetGuests.Add(targetOrder.CreateGuest(token));

                var newRootItems = productsToMove.OfType<IOrderItemWithChildrenModelBase>().Select(p => p.BaseOrderItem)
                    .Concat(productsToMove.OfType<IOrderItemCompoundModel>().Select(p => p.CompoundOrderItem))
                    .ToList();

                // For a bill cancelled without confirmation, the moved items' confirmed result
                // sums are reset before the move. Each affected order is recalculated afterwards.
                if (Builder.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.ResetConfirmedResultSums(newRootItems);
                }
                Services.Orders.MoveProductsToAnotherOrder(Builder, targetOrder.Builder, newRootItems, targetGuests.Select(g => g.BaseOrderGuest).ToList(), cookingPlaceDictionary);
                if (Builder.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(Builder);
                }
                if (targetOrder.Builder.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(targetOrder.Builder);
                }

                // Snapshots are taken after the move so that both orders are saved in one call and
                // the same data is pushed into both models.
                var baseOrder = Builder.ToBaseOrder();
                var targetBaseOrder = targetOrder.Builder.ToBaseOrder();

                Services.FrontEntities.Save(true, token, baseOrder, targetBaseOrder);

                Update(baseOrder);
                targetOrder.Update(targetBaseOrder);
            }

            // The waiter-change event fires only when the target's waiter differs. The move event
            // always fires, and both fire after the batch updates have closed.
            if (!targetOrder.Waiter.Equals(Waiter))
                Services.FrontEvents.FireDishMovedToNewWaiter(Builder, targetOrder.Waiter.User, selectedItemsForEvent);

            Services.FrontEvents.FireDishMovedBetweenOrders(Builder, targetOrder.Builder, selectedItemsForEvent);
        }

        /// <summary>
        /// Copies discounts from sourceOrder into this order using the share of split items in the
        /// combined sums.
        /// </summary>
        public void CopyAndSplitDiscounts(IOrderModel sourceOrder, bool moveFliers, ILockedObjectsToken token, IEnumerable<IDiscountItem> discountItemsToCopy)
        {
            // An order cannot copy discounts from itself.
            if (sourceOrder.Equals(this))
                throw new ArgumentException("Invalid source order", nameof(sourceOrder));

            token.VerifyLock(this);

            // Подсчет частей скидок
            var orderInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder.Builder);
            var targetPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(Builder);
            var fullSum = Services.Orders.GetFullSum(Builder, targetPrices);
            var (splittedItemsDiscounts, splittedItemsFinalPrice) = Services.Orders.GetSplitOrderItemsProportions(sourceOrder.Builder, fullSum, orderInfo);

            // Share = split final price / (split final + split discounts + this order's full sum).
            // For example, 300 / (300 + 100 + 600) = 0.3. When the sum is zero or less, the share
            // falls back to 1.
            var summ = splittedItemsFinalPrice + splittedItemsDiscounts + fullSum;
            var result = summ > decimal.Zero
                ? splittedItemsFinalPrice / summ
                : decimal.One;

            Services.Orders.CopyAndSplitDiscounts(sourceOrder.Builder, Builder, moveFliers, token, discountItemsToCopy, result);

            // The source is saved only when the share is not 1, using this order's token. Both
            // orders then refresh their discounts and totals.
            if (result != decimal.One)
                sourceOrder.Builder.ToBaseOrder().Save(token);

            sourceOrder.UpdateDiscountsAndTotalSum();
            UpdateDiscountsAndTotalSum();
        }

        /// <summary>
        /// Assigns a new waiter. When resetItemWaiters is true, the flag is passed on to
        /// Services.Orders.ChangeWaiter.
        /// </summary>
        public void ChangeWaiter(IWaiterModel newWaiter, ILockedObjectsToken token, bool resetItemWaiters = false)
        {
            if (newWaiter == null)
                throw new ArgumentNullException(nameof(newWaiter));
            if (token == null)
                throw new ArgumentNullException(nameof(token));

            token.VerifyLock(this);

            // True when the current waiter is the NullWaiter placeholder (reference comparison).
            // In that case the order is pushed into ModelFactory.AllOrders after saving.
            var isWaiterSetBeforeChange = Waiter == ModelFactory.NullWaiter;

            Services.Orders.ChangeWaiter(Builder, newWaiter.User, resetItemWaiters);

            Save(token);

            if (isWaiterSetBeforeChange)
                ModelFactory.AllOrders.AddOrUpdateOrder(Builder.ToBaseOrder());
        }

        /// <summary>
        /// Same as the other overload, but also sets the position and requires newWaiter.User. It
        /// never passes resetItemWaiters and never updates AllOrders.
        /// </summary>
        public void ChangeWaiter(IWaiterModel newWaiter, int newPosition, ILockedObjectsToken token)
        {
            if (newWaiter == null)
                throw new ArgumentNullException(nameof(newWaiter));
            if (newWaiter.User == null)
                throw new InvalidOperationException("User property of newWaiter variable is null");
            if (token == null)
                throw new ArgumentNullException(nameof(token));

            token.VerifyLock(this);

            // The waiter is changed before the position, and both changes go into one save.
            Services.Orders.ChangeWaiter(Builder, newWaiter.User, false);
            Services.Orders.ChangeOrderPosition(Builder, newPosition);

            Save(token);
        }

        public void ChangePosition(int newPosition, ILockedObjectsToken token)
        {
            token.VerifyLock(this);

            // The model property and the Builder are both set so that they agree before saving.
            PositionInWaiterOrders = newPosition;
            Builder.PositionInWaiterOrders = newPosition;

            Save(token);
        }

        /// <summary>
        /// Returns true when the combined guest count is at most 50. For example, 30 + 20 gives
        /// true and 30 + 21 gives false. No lock is involved.
        /// </summary>
        public bool CheckSummaryGuestsCountAfterMergeWith(IOrderModel order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var summaryGuests = order.Guests.Count + Guests.Count;

            return summaryGuests <= 50;
        }

        /// <summary>
        /// Prompts for a tab name, marks the order as a tab and, if needed, moves it to
        /// targetTables.
        /// </summary>
        public void SetOrderAsTabAndMoveToDefaultTableIfNeed(ILockedObjectsToken token, TablesList targetTables, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace, IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary)
        {
            // The prompt is prefilled with the existing tab name, else the bound customer's name,
            // else an empty string.
            var currentName = Builder.TabName ?? Builder.TryGetBoundCustomerName() ?? string.Empty;
            var newTabName = ViewManager.MessageBox.ShowKeyboardWithCancel(
                OrderScreenLocalResources.GuestName,
                false,
                currentName,
                CommonConstants.MaxGuestNameLength);

            // Пользователь нажал кнопку Cancel, ничего не изменилось
            if (newTabName == null)
                return;

            // A blank or whitespace name is replaced by the order number formatted with the
            // localized order-number format.
            Services.Orders.SetOrderAsTab(Builder,
                newTabName.IsNullOrWhiteSpace()
                    ? string.Format(ReportLocalResources.OrderNumberFormat, Number)
                    : newTabName);

            // Tables change only when targetTables is given and differs from the current ones. The
            // cookingPlaceDictionary is passed on for the preparation places.
            if (targetTables != null && !targetTables.Equals(Builder.Tables))
                Services.Orders.ChangeOrderTables(Builder, targetTables, cookingPlaceDictionary);


            // Save runs only when a name was entered, because cancel returns above without saving.
            Save(token);
        }

        #endregion
    }
}
