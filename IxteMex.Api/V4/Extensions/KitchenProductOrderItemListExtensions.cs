/*
 * Presents kitchen cooking items to a caller that only understands single-product items.
 * ToApiProductOrderItems walks the input lazily. Product items pass through as they are, while
 * each compound item is split into a primary ApiSingleProductItem and, when present, a secondary
 * one. Each wrapper copies the compound item's shared cooking state once in its constructor and
 * takes the dish, amount, event ids and modifiers from one component. Nothing is cached between
 * enumerations, so results reflect the source values read at the moment each element is produced.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;

namespace IxteMex.Api.V4.Extensions
{
    /// <summary>
    /// Flattens kitchen cooking items into single-product items for the older interface, which has
    /// no compound items.
    /// </summary>
    internal static class KitchenProductOrderItemListExtensions
    {
        /// <summary>
        /// Lazy sequence: each item is converted while it is enumerated, so repeated enumeration
        /// builds new wrappers. An item that is neither a product nor a compound item causes an
        /// invalid-cast error.
        /// </summary>
        public static IEnumerable<IKitchenOrderProductItem> ToApiProductOrderItems(
            this IEnumerable<IKitchenOrderCookingItem> items)
        {
            // Output order follows input order. A compound item's halves appear one after the
            // other, primary first, in the position the compound item held.
            foreach (var item in items)
            {
                // A product item is yielded as the same instance, not wrapped, so its values stay
                // live rather than being snapshotted.
                var productItem = item as IKitchenOrderProductItem;
                if (null != productItem)
                {
                    yield return productItem;
                    continue;
                }

                // A null element fails the type test, casts to null, and then throws a
                // NullReferenceException when CommonModifiers is read.
                var compoundItem = (IKitchenOrderCompoundItem) item;
                // The compound item's common modifiers are attached only to the primary half,
                // ahead of its own modifiers, so they are not counted twice.
                var modifiers =
                    compoundItem.CommonModifiers.Concat(compoundItem.PrimaryComponent.Modifiers).ToList();

                // Both halves keep the compound item's Id and BaseOrderItemId, so two results of
                // one compound item share an Id.
                var primaryItem = new ApiSingleProductItem(
                    item,
                    compoundItem.PrimaryComponent.Dish,
                    modifiers.AsReadOnly(),
                    compoundItem.PrimaryComponent.ZeroAmountModifiersData,
                    compoundItem.PrimaryComponent.ItemSaleEventId,
                    compoundItem.PrimaryComponent.ItemCookingEventId,
                    compoundItem.PrimaryComponent.Amount
                    );
                // The ToList above fixes the primary modifier list when this element is produced.
                // For example, 2 common plus 3 primary modifiers give a five-entry list with the
                // common ones first.
                yield return primaryItem;

                // A compound item without a secondary component yields only the primary item.
                if (null != compoundItem.SecondaryComponent)
                {
                    // Unlike the primary half, the secondary half receives its component's
                    // Modifiers list directly, with no common modifiers added and no new list
                    // built.
                    var secondaryItem = new ApiSingleProductItem(
                        item,
                        compoundItem.SecondaryComponent.Dish,
                        compoundItem.SecondaryComponent.Modifiers,
                        compoundItem.SecondaryComponent.ZeroAmountModifiersData,
                        compoundItem.SecondaryComponent.ItemSaleEventId,
                        compoundItem.SecondaryComponent.ItemCookingEventId,
                        compoundItem.SecondaryComponent.Amount
                        );
                    // When a secondary component exists, one compound item contributes two
                    // elements, so the output can be longer than the input. For example, three
                    // inputs, one of them a two-part compound item, give four results.
                    yield return secondaryItem;
                }
            }
        }

        /// <summary>
        /// Immutable snapshot that combines the shared cooking state of the compound item with the
        /// dish, amount, modifiers and sale event of one component.
        /// </summary>
        private sealed class ApiSingleProductItem : IKitchenOrderProductItem
        {
            /// <summary>
            /// The cooking item supplies every shared field, and the remaining parameters come from
            /// one component. Values are read once here, so later status or time changes on the
            /// source item are not seen through this wrapper.
            /// </summary>
            public ApiSingleProductItem(
                IKitchenOrderCookingItem cookingItem,
                IProduct dish,
                IReadOnlyList<IKitchenOrderModifierItem> modifiers,
                IReadOnlyList<IZeroAmountModifierData> zeroAmountModifiersData,
                System.Guid itemSaleEventId,
                System.Guid itemCookingEventId,
                decimal amount
                )
            {
                // Identity comes from the cooking item rather than the component, which is why
                // both halves carry the same Id.
                this.Id = cookingItem.Id;
                this.BaseOrderItemId = cookingItem.BaseOrderItemId;
                this.ItemSaleEventId = itemSaleEventId;
                this.ItemCookingEventId = itemCookingEventId;
                this.Amount = amount;
                this.Dish = dish;
                // Processing status, kitchen and every processing timestamp are shared by both
                // halves, so the two halves always report the same cooking progress as the
                // compound item had when they were built.
                this.ProcessingStatus = cookingItem.ProcessingStatus;
                this.Kitchen = cookingItem.Kitchen;
                this.DeleteTime = cookingItem.DeleteTime;
                this.Processing1BeginTime = cookingItem.Processing1BeginTime;
                this.Processing2BeginTime = cookingItem.Processing2BeginTime;
                this.Processing3BeginTime = cookingItem.Processing3BeginTime;
                this.Processing4BeginTime = cookingItem.Processing4BeginTime;
                this.ProcessingCompletedTime = cookingItem.ProcessingCompletedTime;
                this.ServeTime = cookingItem.ServeTime;
                this.IsSeparate = cookingItem.IsSeparate;
                this.CookingTime = cookingItem.CookingTime;
                this.CookingPlaceType = cookingItem.CookingPlaceType;
                this.EstimatedCookingBeginTime = cookingItem.EstimatedCookingBeginTime;
                this.Revision = cookingItem.Revision;

                this.Course = cookingItem.Course;
                this.PrintTime = cookingItem.PrintTime;
                this.IsCookingStarted = cookingItem.IsCookingStarted;
                this.ServeGroupNumber = cookingItem.ServeGroupNumber;
                this.OrderRank = cookingItem.OrderRank;
                this.GuestName = cookingItem.GuestName;
                this.ProductSize = cookingItem.ProductSize;
                this.CookingCompleteTimeByCourse = cookingItem.CookingCompleteTimeByCourse;
                this.Comment = cookingItem.Comment;
                this.ComboInfo = cookingItem.ComboInfo;
                this.FastCode = cookingItem.FastCode;
                // These three values are references assigned as is, so the wrapper shares the
                // collections with the source item. ExternalData is a mutable Dictionary, and an
                // edit made through either object is visible through both.
                this.ServiceCheques = cookingItem.ServiceCheques;
                this.EarlyProcessingAmounts = cookingItem.EarlyProcessingAmounts;
                this.CookingStartedByWaiterStartAnimation = cookingItem.CookingStartedByWaiterStartAnimation;
                this.ExternalData = cookingItem.ExternalData;
                // A half of a compound item is never allowed a changed cooked amount.
                this.CanChangeCookedDishAmount = false;

                this.Modifiers = modifiers;
                this.ZeroAmountModifiersData = zeroAmountModifiersData;
                this.CookingTime = cookingItem.CookingTime;
            }

            /// <summary>
            /// Every property has a private setter and is assigned only in the constructor, so the
            /// wrapper's own values do not change after construction.
            /// </summary>
            public Guid Id { get; private set; }

            public Guid BaseOrderItemId { get; private set; }

            public Guid ItemSaleEventId { get; private set; }

            public Guid ItemCookingEventId { get; private set; }

            /// <summary>
            /// Holds the component's own amount, not a total for the compound item.
            /// </summary>
            public decimal Amount { get; private set; }

            public IProduct Dish { get; private set; }

            public ProductProcessingStatus ProcessingStatus { get; private set; }

            public IRestaurantSection Kitchen { get; private set; }

            public DateTime? DeleteTime { get; private set; }

            public DateTime? Processing1BeginTime { get; private set; }

            public DateTime? Processing2BeginTime { get; private set; }

            public DateTime? Processing3BeginTime { get; private set; }

            public DateTime? Processing4BeginTime { get; private set; }

            public DateTime? ProcessingCompletedTime { get; private set; }

            public DateTime? ServeTime { get; private set; }

            public bool IsSeparate { get; private set; }

            public TimeSpan? CookingTime { get; private set; }

            public ICookingPlaceType CookingPlaceType { get; private set; }

            public DateTime? EstimatedCookingBeginTime { get; private set; }

            public int Revision { get; private set; }

            #region better not use

            /// <summary>
            /// Derived rather than stored: true exactly when DeleteTime has a value.
            /// </summary>
            public bool Deleted
            {
                get { return this.DeleteTime != null; }
            }

            /// <summary>
            /// Returns the stored value with no fallback, so unlike the overload below it can
            /// return null.
            /// </summary>
            public TimeSpan? GetCookingTime()
            {
                return this.CookingTime;
            }

            /// <summary>
            /// When no cooking time is set, falls back to the computed time required for this dish
            /// and cooking place.
            /// </summary>
            public TimeSpan GetCookingTime(bool isTimePeak)
            {
                // For example, with a stored CookingTime of 5 minutes that value is returned and
                // isTimePeak is ignored. With null, the helper computes the time from the dish and
                // cooking place.
                return this.CookingTime ?? CookingTimeHelper.GetCookingRequiredTime(isTimePeak, this.Dish, this.CookingPlaceType);
            }
            #endregion

            public int Course { get; private set; }

            public DateTime PrintTime { get; private set; }

            public bool IsCookingStarted { get; private set; }

            public int ServeGroupNumber { get; private set; }

            public int OrderRank { get; private set; }

            public string GuestName { get; private set; }

            public IProductSize ProductSize { get; private set; }

            public DateTime? CookingCompleteTimeByCourse { get; private set; }

            public IKitchenOrderProductItemComment Comment { get; private set; }

            public bool CanChangeCookedDishAmount { get; private set; }

            /// <summary>
            /// Always false, matching CanChangeCookedDishAmount, which is fixed to false in the
            /// constructor.
            /// </summary>
            public bool CookedDishAmountChanged { get { return false; } }

            public IKitchenOrderCombo ComboInfo { get; private set; }

            public string FastCode { get; private set; }

            public IReadOnlyList<int> ServiceCheques { get; private set; }

            public IReadOnlyDictionary<ProductProcessingStatus, decimal> EarlyProcessingAmounts { get; private set; }

            public bool CookingStartedByWaiterStartAnimation { get; private set; }

            public Dictionary<string, ExternalDataItem> ExternalData { get; private set; }

            /// <summary>
            /// For a primary half this holds the common modifiers followed by the component's own.
            /// For a secondary half it holds only that component's modifiers.
            /// </summary>
            public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; private set; }
            /// <summary>
            /// Taken from the component as passed, without merging any data from the compound item.
            /// </summary>
            public IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData { get; private set; }
        }
    }
}
