/*
 * Keeps an order model in step with its cash-server order by copying items into the order,
 * changing its reserve and rebuilding the model from a new base order entity. Item copies are
 * built through Services.Orders and Services.Combo, added to the current Builder, and only then
 * wrapped in item models. A combo copy first copies each child item and then links the new
 * children to the combo's groups. Update swaps in a new BaseOrder and Builder and refreshes every
 * derived property from them, with dependency tracking of this model suspended and IsUpdating set
 * while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;

namespace IxteMex.Model
{
    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel
    {
        #region public methods

        /// <summary>
        /// Adds a copy of a compound item to the order and returns its model, or null when
        /// actionBeforeAdd rejects it. The copy is added to Builder before the callback runs, so a
        /// rejection removes it from Builder again. Discounts and copied-from ids are handled only
        /// after the model is built and added.
        /// </summary>
        public IOrderItemCompoundModel CreateItemCopy(IOrderItemCompoundModel oldItem, decimal amount, ILockedObjectsToken token,
            Func<ICompoundOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, OrderStatus? orderStatus = null,
            Guid selectedGuestId = default(Guid))
        {
            token.VerifyLock(this);
            ICompoundOrderItemBuilder copy;
            if (copySelectedOnly)
            {
                // The last argument is true only when the item has a comment that is not selected;
                // with no comment at all it is false.
                copy = Services.Orders.GetCopyOfSelectedOrderItem(
                    oldItem.CompoundOrderItem.ToCompoundOrderItem(),
                    oldItem.Modifiers.Where(modifier => modifier.InMultipleSelection).Select(modifier => modifier.Id),
                    true, oldItem.Comment?.InMultipleSelection == false);
                // An unselected mix is dropped from a selected-only copy.
                if (oldItem.Mix is IOrderItemMixModel oldMix && !oldMix.InMultipleSelection)
                    copy.HasMix = false;
            }
            else
            {
                // The flag is true only for an explicit NEW status, so a null orderStatus passes
                // false.
                copy = Services.Orders.GetCopyOfOrderItem(oldItem.CompoundOrderItem.ToCompoundOrderItem(), orderStatus == OrderStatus.NEW);
            }

            // The default Guid means the copy keeps the guest it was copied with.
            if (selectedGuestId != default(Guid))
                copy.GuestId = selectedGuestId;

            Services.Orders.ChangeCookingItemAmount(copy, amount);
            Services.Orders.AddItem(Builder, copy);

            // Only an explicit false rejects the copy; a null callback gives null, which is not
            // equal to false, so the copy is kept.
            if (actionBeforeAdd?.Invoke(copy) == false)
            {
                Services.Orders.RemoveItem(Builder, copy, false);
                return null;
            }
            var orderItemCompoundModel = new OrderItemCompoundModel(copy.Id, copy, this);
            // Without an explicit status the model is updated with the order's current Builder
            // status.
            orderItemCompoundModel.Update(copy, orderStatus ?? Builder.Status, this.OrderPrices);
            AddCompound(orderItemCompoundModel, token);

            // Discounts are carried over using the source item's amount, not the new amount.
            Services.Orders.CopySelectivelyAppliedDiscounts(Builder, copy, oldItem.Amount);

            // Copied-from ids are cleared only when the copy has no print time.
            if (!copy.PrintTime.HasValue)
            {
                copy.ResetCopiedFromIds();
            }

            return orderItemCompoundModel;
        }

        /// <summary>
        /// Copies a combo by copying each child into the order, mapping each old child's group key
        /// to the new child's id, and adding the combo only after every child copy succeeds.
        /// </summary>
        public IOrderItemComboModel CreateItemCopy(IOrderItemComboModel oldItem, ILockedObjectsToken token, Func<IProductOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, Guid selectedGuestId = default(Guid))
        {
            var orderComboBuilder = Services.DataFactory.CreateBuilder(Services.Orders.GetNewComboBasedOnExisting(oldItem.BaseOrderCombo), null);

            var orderRootItemsByGroups = new Dictionary<ComboGroupIdAndName, Guid>();
            var newChildren = new List<IOrderItemModel>();
            // Cast throws InvalidCastException for a child that is not a cooking item.
            foreach (var child in oldItem.Children.Cast<IOrderItemCookingModel>())
            {
                if (copySelectedOnly && !child.InMultipleSelection)
                    continue;

                IOrderItemModel newChild;
                // Child amounts are capped at 1: an amount of 0.5 is copied as 0.5, while 3 is
                // copied as 1. Compound children get a callback that always returns true, so
                // actionBeforeAdd is only passed on to product children.
                if (child is IOrderItemProductModel iopm)
                    newChild = CreateItemCopy(iopm, iopm.Amount < 1 ? iopm.Amount : 1, false, true, token, actionBeforeAdd, copySelectedOnly, OrderStatus.NEW, selectedGuestId);
                else if (child is IOrderItemCompoundModel iocm)
                    newChild = CreateItemCopy(iocm, iocm.Amount < 1 ? iocm.Amount : 1, token, _ => true, copySelectedOnly, OrderStatus.NEW, selectedGuestId);
                else
                    throw new NotSupportedException();
                // If any child copy is declined, the children copied before it are removed again
                // and null is returned before the combo is built or added, so no combo is created.
                if (newChild == null)
                {
                    // Copies are removed the same way they were added: compound copies through
                    // RemoveCompound, all others as products.
                    foreach (var copied in newChildren)
                    {
                        if (copied is IOrderItemCompoundModel copiedCompound)
                            RemoveCompound(copiedCompound, false);
                        else
                            RemoveProduct((IOrderItemWithChildrenModelBase)copied, false);
                        copied.Dispose();
                    }
                    return null;
                }
                newChildren.Add(newChild);
                // Single throws unless exactly one group holds the old child, and Add throws if
                // two children map to the same group.
                orderRootItemsByGroups.Add(oldItem.BaseOrderCombo.OrderRootItemsByGroups.Single(kvp => kvp.Value == child.Id).Key, newChild.Id);
            }

            if (selectedGuestId != default(Guid))
                orderComboBuilder.GuestId = selectedGuestId;

            // The group mapping is set on the combo builder before the combo is added to the
            // order.
            orderComboBuilder.OrderRootItemsByGroups.Set(orderRootItemsByGroups);

            Services.Combo.AddCombo(Builder, orderComboBuilder);

            var comboItemModel = new OrderItemComboModel(orderComboBuilder.Id, this);
            comboItemModel.Update(orderComboBuilder);

            return comboItemModel;
        }

        /// <summary>
        /// Changes the reserve of a non-delivery order and saves it with the caller's token. An
        /// empty id is rejected, and an unchanged id neither saves nor logs.
        /// </summary>
        public void SetReserveId(Guid reserveId, ILockedObjectsToken token)
        {
            if (reserveId == Guid.Empty)
                throw new ArgumentException("reserverId cannot be empty", "reserveId");
            if (IsDeliveryOrder)
                throw new NotSupportedException("SetReserveId is not supported for deliveryOrder");
            if (ReserveId != reserveId)
            {
                var oldReserveId = Builder.ReserveId;
                // The model property and Builder are set together so that both hold the same
                // reserve before the save.
                ReserveId = Builder.ReserveId = reserveId;
                Save(token);
                Log.Trace($"Reserve for order {Id} changed from {oldReserveId} to {ReserveId}");
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the model from a new base order for the same order. The new order must match
        /// the model's delivery kind and be NEW or BILL. Errors are logged and rethrown, and
        /// IsUpdating is reset in every case.
        /// </summary>
        public void Update(IBaseOrderEntity newBaseOrder)
        {
            if (newBaseOrder == null)
                throw new ArgumentNullException("newBaseOrder");
            if (newBaseOrder.Id != Id)
                throw new ArgumentException("Wrong CashServer order id");
            if (IsDeliveryOrder && !(newBaseOrder is IDeliveryOrder))
                throw new ArgumentException("newBaseOrder should be DeliveryOrder");
            if (!IsDeliveryOrder && newBaseOrder is IDeliveryOrder)
                throw new ArgumentException("newBaseOrder cannot be DeliveryOrder");

            if (newBaseOrder.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                throw new ArgumentException("newBaseOrder is not in new or billed status");

            // Only the same instance is skipped; a different instance with the same content still
            // rebuilds everything.
            if (ReferenceEquals(BaseOrder, newBaseOrder))
                return;
            
            try
            {
                IsUpdating = true;
                using (Tracker.WithoutTrackingOf(this))
                {
                    BaseOrder = newBaseOrder;
                    // Every Builder read below uses the builder of the new order.
                    Builder = newBaseOrder.CreateBuilder();

                    IsCopyOfStorned = newBaseOrder.SourceOrderInfo != null;
                    OrderType = newBaseOrder.OrderType;
                    tables.Set(Builder.Tables.Select(ModelFactory.GetTable));

                    UpdateSection();
                    Number = Builder.Number;
                    OpenTime = Builder.OpenTime;
                    UpdateWaiterOrPosition();
                    InitialGuestCount = Builder.InitialGuestsAmount;
                    ReserveId = Builder.ReserveId;

                    IsBill = Builder.Status == OrderStatus.BILL;
                    IsTopCookingPriority = Builder.IsTopCookingPriority;

                    UpdateTableServiceCardBinding();

                    // OrderPrices is read once so that the same price object is used for guests,
                    // discounts and the string view.
                    var orderPrices = OrderPrices;
                    UpdateGuestsAndProducts(orderPrices);

                    var priceCategory = newBaseOrder.GetCustomPriceCategory();
                    PriceCategory = priceCategory == null ? null : ModelFactory.AllPriceCategories.PriceCategories.TryGetById(priceCategory.Id);
                    DefaultPriceCategory = newBaseOrder.DefaultPriceCategory == null ? null : ModelFactory.AllPriceCategories.PriceCategories.TryGetById(newBaseOrder.DefaultPriceCategory.Id);

                    UpdateDiscountsAndTotalSum(orderPrices);
                    UpdateStringView(orderPrices);

                    PrepaySum = newBaseOrder.GetPrepaySum();
                    IsDonated = Services.Orders.IsDonated(newBaseOrder);

                    // The selection is checked after guests and products are refreshed, and it is
                    // cleared when it is neither a guest nor a course.
                    if (!linearGuests.Contains(SelectedItem) && !linearCourses.Contains(SelectedItem))
                        SelectedItem = null;

                    CanCancelBill = CalculateCanCancelBill(newBaseOrder);

                    PrechequeTime = newBaseOrder.PrechequeTime;
                    TabName = newBaseOrder.TabName;
                    ExternalNumber = newBaseOrder.ExternalNumber;
                    SourceKey = newBaseOrder.OriginName;

                    IsEditable = CalculateIsEditable();

                    AreTaxesIncluded = newBaseOrder.IsTaxIncluded(OrderTaxTypeIncluded.Any);
                    // The reprint button is shown only for delivery orders with at least one
                    // printed item that is not deleted.
                    ShowRePrintButton = IsDeliveryOrder && newBaseOrder.Items.Any(x => x.Printed() && !x.IsDeleted());

                    this.UpdateCourseView();
                }

                // This is set after the WithoutTrackingOf scope has ended, unlike the assignments
                // above.
                CustomerBinded = newBaseOrder.CustomerIds.Any();
            }
            catch (Exception e)
            {
                Log.Error($"OrderModel.Update failed for order with id {Id}", e);
                throw;
            }
            finally
            {
                IsUpdating = false;
            }
        }

        private void UpdateStringView(IOrderPrices orderPrices)
        {
            // The Id join keeps only items that are both not deleted and currently visible, in
            // Builder's item order.
            ProductListStringView = Builder.Items.Where(i => !i.IsDeleted())
                .Join(CurrentVisibleOrderItemsLinear, i => i.Id, i => i.Id, (i, _) => i)
                .GetLinearStringView(Builder.Guests, orderPrices);
        }

        private void UpdateSection()
        {
            // The section is fetched again only when none is held or its id differs; a missing
            // section gives IdOrDefault's default id.
            if (Section == null ||
                Section.Id != Builder.RestaurantSection.IdOrDefault())
            {
                Section = ModelFactory.GetSection(Builder.RestaurantSection);
            }

            if (!IsDeliveryOrder)
            {
                // For delivery orders DisplayGuests is left unchanged.
                DisplayGuests = Section.RestaurantSection.ShowGuestsInOrder &&
                                Builder.IsTableServiceOrder();
            }
        }

        private void UpdateCourseView()
        {
            // The course view is switched once, on the first update after opening. If the order is
            // a delivery or fast-food order, or the section groups items by guest, the flag stays
            // set.
            if (!isUpdatingOnOpening 
                || IsDeliveryOrder 
                || IsFastFoodOrder
                || Section.RestaurantSection.OrderItemsGrouping == OrderItemsGroupingType.GUESTS)
                return;

            ChangeCourseView();
            isUpdatingOnOpening = false;
        }

        private void UpdateWaiterOrPosition()
        {
            // The waiter is looked up again only when it changed, but the position is always
            // copied.
            if (Waiter == null ||
                Waiter.Id != Builder.Waiter.IdOrDefault())
            {
                Waiter = ModelFactory.GetWaiterById(Builder.Waiter.IdOrDefault());
            }

            PositionInWaiterOrders = Builder.PositionInWaiterOrders;
        }
    }
}
