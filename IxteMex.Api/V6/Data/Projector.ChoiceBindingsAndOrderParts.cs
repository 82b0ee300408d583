/*
 * Converts cash-server entities into V6 API objects: choice bindings become modifiers, and the
 * file also handles removal types, deletion methods, item comments, guests, combos, card order
 * info and root order items. Removal types, guests, combos and root items go through the shared
 * `cache` keyed by Id. A hit returns the existing projection. On a miss, the new object is
 * registered before its properties are filled, so a nested conversion that reaches the same Id
 * gets that instance rather than a second one. Root items need the source order, its price table
 * and its applied discounts, which are passed down to nested item conversions.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V6.Data {
    internal sealed partial class Projector {
        #region Entities

        /// <summary>
        /// Not cached, so each call builds a new modifier. Its items come from
        /// `Services.Products.GetChildBindings`, and each returned binding is projected through a
        /// `CreateFrom` overload chosen by its type. A null source yields null.
        /// </summary>
        internal IGroupModifier CreateFrom(IGroupChoiceBinding source) {
            if(source == null) {
                return null;
            }

            return new GroupModifier {
                ProductGroup = CreateFrom(source.ProductGroup),
                Items = Services.Products.GetChildBindings(source, null, null, null, false).Select(item => CreateFrom(item)).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount
            };
        }

        /// <summary>
        /// The amount-independence flag is read from the bound product, not the binding. The amount
        /// limits and the default amount are copied from the binding itself.
        /// </summary>
        internal IChildModifier CreateFrom(IChildChoiceBinding source) {
            if(source == null) {
                return null;
            }

            return new ChildModifier {
                AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
                Product = CreateFrom(source.Product),
                DefaultAmount = source.DefaultAmount,
                HideIfDefaultAmount = source.HideIfDefaultAmount,
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount
            };
        }

        /// <summary>
        /// The server's `ReasonRequired` becomes the API's `CommentRequired`. The write-off type is
        /// mapped by `ToApiWriteoffType`.
        /// </summary>
        internal IxteMexApiV6::IxteMex.Api.Data.Orders.IRemovalType CreateFrom(Brarovo.CashServer.Services.Data.IRemovalType source) {
            if(source == null) {
                return null;
            }

            Entity result;
            // A cache hit is cast to the API removal type. If a different entity type were cached
            // under the same Id, the cast would throw `InvalidCastException`.
            if(cache.TryGetValue(source.Id, out result)) {
                return (IxteMexApiV6::IxteMex.Api.Data.Orders.IRemovalType)result;
            }

            var target = new RemovalType(source.Id);
            cache.Add(target.Id, target);
            target.Name = source.Name;
            target.WriteoffType = source.WriteoffType.ToApiWriteoffType();
            target.CommentRequired = source.ReasonRequired;
            return target;
        }

        /// <summary>
        /// The deletion method itself is built fresh on every call. Its removal type goes through
        /// the cached conversion, so two deletion methods with the same removal type share one
        /// `RemovalType` object.
        /// </summary>
        internal IDeletionMethod CreateFrom(IOrderDeletionMethod source) {
            if(source == null) {
                return null;
            }

            return new DeletionMethod {
                Id = source.Id,
                RemovalType = CreateFrom(source.RemovalType),
                Comment = source.Comment
            };
        }

        /// <summary>
        /// Copies the text and the `Deleted` flag as they are, so deleted comments still reach the
        /// API.
        /// </summary>
        internal IOrderCookingItemComment CreateFrom(IProductOrderItemComment source) {
            if(source == null) {
                return null;
            }

            return new OrderCookingItemComment {
                Comment = source.Comment,
                Deleted = source.Deleted
            };
        }

        /// <summary>
        /// The guest's `OrderRank` is exposed as `Rank`. Caching means every item of one guest
        /// points at the same `OrderGuestItem`.
        /// </summary>
        internal IOrderGuestItem CreateFrom(IBaseOrderGuest source) {
            if(source == null) {
                return null;
            }

            Entity result;
            if(cache.TryGetValue(source.Id, out result)) {
                return (IOrderGuestItem)result;
            }

            var target = new OrderGuestItem(source.Id);
            cache.Add(target.Id, target);
            target.Name = source.Name;
            target.Rank = source.OrderRank;
            return target;
        }

        internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source) {
            if(source == null) {
                return null;
            }

            Entity result;
            if(cache.TryGetValue(source.Id, out result)) {
                return (IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCombo)result;
            }

            var target = new OrderCombo(source.Id);
            cache.Add(target.Id, target);
            target.SourceActionId = source.SourceActionId;
            target.ProgramId = source.ProgramId;
            target.Name = source.Name;
            target.Amount = source.Amount;
            target.Price = source.Price;
            target.GuestId = source.GuestId;
            // The keys are reduced to each group's `GroupId`, and the values are passed through
            // unchanged. If two groups share a `GroupId`, `ToDictionary` throws
            // `ArgumentException`.
            target.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary(k => k.Key.GroupId, v => v.Value);
            return target;
        }

        /// <summary>
        /// When the order has no coupons, `FirstOrDefault` returns null and `?.` leaves `Coupon`
        /// null instead of throwing.
        /// </summary>
        internal IBraratroCard51OrderInfo CreateFrom(ICard51OrderInfo source) {
            if(source == null) {
                return null;
            }
            return new BraratroCard51OrderInfo {
                // The server keeps a list of coupons; V6 shows one, the order's first.
                Coupon = source.Coupons.FirstOrDefault()?.Number,
                AppliedManualConditions = source.AppliedManualConditions
            };
        }

        #region OrderItems

        /// <summary>
        /// Projects one root order item. `sourceOrder`, `orderPrices` and `orderDiscounts` supply
        /// the guest list, the per-item price and cost, and the discounts used for result sums and
        /// tax.
        /// </summary>
        internal IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts) {
            if(source == null) {
                return null;
            }

            Entity result;
            if(cache.TryGetValue(source.Id, out result)) {
                return (IOrderRootItem)result;
            }

            // Type checks run in order: product, then compound, then the service cast. An item
            // that matched both of the first two interfaces would take the product branch.
            if(source is IProductOrderItem) {
                var orderProductItem = (IProductOrderItem)source;
                var target = new OrderProductItem(orderProductItem.Id);
                cache.Add(target.Id, target);
                target.Product = CreateFrom(orderProductItem.Dish);
                // `orderPrices` is indexed by the item itself. Both `Price` and `Cost` come from
                // that entry.
                target.Price = orderPrices[orderProductItem].Price;
                target.Cost = orderPrices[orderProductItem].Cost;
                target.OpenPrice = orderProductItem.OpenPrice;
                // The price counts as predefined when either a predefined price or an open price
                // is set. For example, `OpenPrice` null and `PredefinedPrice` 150 gives true.
                target.PricePredefined = orderProductItem.PredefinedPrice.HasValue || orderProductItem.OpenPrice.HasValue;
                target.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
                // Tax infos are requested for the whole order on each item and then looked up by
                // this item. A missing tax category leaves `TaxPercent` null instead of throwing.
                target.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[orderProductItem].TaxCategory?.VatPercent;
                // Assigned modifiers receive the same order, prices and discounts, so their own
                // prices and sums come from the same tables as the parent's.
                target.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                target.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                target.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => CreateFrom(item)).ToList();
                target.Amount = orderProductItem.GetAmount();
                target.CookingStartTime = orderProductItem.CookingStartTime;
                target.CookingFinishTime = orderProductItem.CookingFinishTime;
                target.CookingTime = orderProductItem.CookingRequiredTime;
                target.ServeTime = orderProductItem.ServeTime;
                target.Comment = CreateFrom(orderProductItem.Comment);
                target.Course = orderProductItem.GetCourse();
                target.Size = CreateFrom(orderProductItem.ProductSize);
                target.Kitchen = CreateFrom(orderProductItem.CookingPlace);
                // `Single` requires exactly one order guest with the item's `GuestId`. Zero
                // matches or a duplicate Id throws `InvalidOperationException`.
                target.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                target.PrintTime = orderProductItem.PrintTime;
                target.Status = orderProductItem.CalculateOrderItemStatus();
                target.Deleted = orderProductItem.IsDeleted();
                target.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
                target.Waiter = CreateFrom(orderProductItem.Waiter);
                return target;
            }
            // A compound item holds two components plus modifiers shared by both. The `Fixed`
            // modifier lists describe which modifiers are available, and they are projected
            // without prices.
            if(source is ICompoundOrderItem) {
                var orderCompoundItem = (ICompoundOrderItem)source;
                var target = new OrderCompoundItem(orderCompoundItem.Id);
                cache.Add(target.Id, target);
                target.Template = CreateFrom(orderCompoundItem.ModifierSchema);
                // Both components are converted with the same order context, so each component
                // gets its own price, sum and tax through the same steps.
                target.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
                target.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
                target.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                target.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                target.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => CreateFrom(item)).ToList();
                // The server's "splittable" modifier lists appear in the API as the modifiers
                // available per component.
                target.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                target.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => CreateFrom(item)).ToList();
                target.Amount = orderCompoundItem.GetAmount();
                target.CookingStartTime = orderCompoundItem.CookingStartTime;
                target.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                target.CookingTime = orderCompoundItem.CookingRequiredTime;
                target.ServeTime = orderCompoundItem.ServeTime;
                target.Comment = CreateFrom(orderCompoundItem.Comment);
                target.Course = orderCompoundItem.GetCourse();
                target.Size = CreateFrom(orderCompoundItem.ProductSize);
                target.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
                // As with product items, this needs exactly one guest matching `GuestId`.
                target.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                target.PrintTime = orderCompoundItem.PrintTime;
                target.Status = orderCompoundItem.CalculateOrderItemStatus();
                target.Deleted = orderCompoundItem.IsDeleted();
                target.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
                target.Waiter = CreateFrom(orderCompoundItem.Waiter);
                return target;
            }

            // Anything that is neither a product nor a compound item is cast to a time-pay service
            // item. Any other type throws `InvalidCastException`.
            var orderServiceItem = (ITimePayServiceOrderItem)source;
            var serviceTarget = new OrderServiceItem(orderServiceItem.Id);
            cache.Add(serviceTarget.Id, serviceTarget);
            serviceTarget.Service = CreateFrom(orderServiceItem.Dish);
            // `Price` is the rate per duration step, and `Cost` includes child items.
            // `RemainingLimitCost` is only the item's own price-table cost.
            serviceTarget.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
            serviceTarget.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
            serviceTarget.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
            serviceTarget.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            serviceTarget.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[orderServiceItem].TaxCategory?.VatPercent;
            serviceTarget.TimeLimit = orderServiceItem.TimeLimit;
            serviceTarget.IsStarted = orderServiceItem.IsStarted();
            // Passing `this` lets the rate schedule conversion use the same projector and its
            // cache.
            serviceTarget.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
            // Each schedule period is projected with the price table only, without the order or
            // its discounts.
            serviceTarget.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
            // This needs exactly one guest matching `GuestId`, as in the other branches.
            serviceTarget.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
            serviceTarget.PrintTime = orderServiceItem.PrintTime;
            serviceTarget.Status = orderServiceItem.CalculateOrderItemStatus();
            serviceTarget.Deleted = orderServiceItem.IsDeleted();
            serviceTarget.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
            serviceTarget.Waiter = CreateFrom(orderServiceItem.Waiter);
            return serviceTarget;
        }

        #endregion

        #endregion
    }
}
