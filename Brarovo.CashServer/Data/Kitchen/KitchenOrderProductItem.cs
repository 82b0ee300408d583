/*
 * Represents a dish position on a kitchen order: the dish, its sale and cooking event identifiers,
 * the CanChangeCookedDishAmount and CookedDishAmountChanged flags, the displayed amount and its
 * list of modifiers. The constructor forwards all shared and cooking-related values to its base.
 * It then rejects a null dish, a null modifier sequence or one with null elements, and keeps its
 * own copy of the modifiers. The peak-aware cooking time prefers a stored time and otherwise
 * computes one from the dish and cooking place type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
                                 
namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Sealed; unlike the modifier type, the peak-aware cooking time here has no separateness check
    /// and always returns a value.
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenOrderProductItem : KitchenOrderCookingItem, IKitchenOrderProductItem
    {
        #region Fields

        /// <summary>
        /// Блюдо
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly IProduct dish;

        /// <summary>
        /// Идентификатор события продажи элемента
        /// </summary>
        private readonly Guid itemSaleEventId;

        /// <summary>
        /// Идентификатор события приготовления элемента
        /// </summary>
        private readonly Guid itemCookingEventId;

        [DontSerializeIfDefaultValue]
        private readonly bool canChangeCookedDishAmount;

        [DontSerializeIfDefaultValue]
        private readonly bool cookedDishAmountChanged;

        /// <summary>
        /// Количество (Используется для отображения даже если позиция - модификатор)
        /// </summary>
        private readonly decimal amount;

        /// <summary>
        /// Модификаторы
        /// </summary>
        [DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
        private readonly IReadOnlyList<IKitchenOrderModifierItem> modifiers = Array.Empty<IKitchenOrderModifierItem>();        

        #endregion

        #region Public methods

        /// <summary>
        /// With a CookingTime of 12 minutes the result is 12 minutes whether isTimePeak is true or
        /// false. With CookingTime null, CookingTimeHelper computes the required time from
        /// isTimePeak, Dish and CookingPlaceType.
        /// </summary>
        [PublicAPI]
        public override TimeSpan GetCookingTime(bool isTimePeak)
        {
            return CookingTime ?? Services.Helpers.CookingTimeHelper.GetCookingRequiredTime(isTimePeak, Dish, CookingPlaceType);
        }
        #endregion

        #region IKitchenOrderProductItem

        public IProduct Dish { get { return dish; } }

        public Guid ItemSaleEventId { get { return itemSaleEventId; } }

        public Guid ItemCookingEventId { get { return itemCookingEventId; } }

        public bool CanChangeCookedDishAmount { get { return canChangeCookedDishAmount; } }

        public bool CookedDishAmountChanged { get { return cookedDishAmountChanged; } }

        /// <summary>
        /// Kept as a decimal; the constructor applies no range check, so zero or negative amounts
        /// pass.
        /// </summary>
        public decimal Amount { get { return amount; } }

        /// <summary>
        /// Returns the list built in the constructor, so it never reflects later changes to the
        /// sequence the caller passed.
        /// </summary>
        public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get { return modifiers; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Bypasses the checks; Modifiers still starts as an empty array from the field
        /// initializer, so it is empty rather than null, while Dish is null.
        /// </summary>
        private KitchenOrderProductItem() { }

        /// <summary>
        /// The base constructor runs first with the shared values, so any checks it makes fire
        /// before the ones in this body.
        /// </summary>
        public KitchenOrderProductItem(
            Guid id,
            Guid baseOrderItemId,
            IRestaurantSection kitchen,
            ICookingPlaceType cookingPlaceType,
            DateTime? deleteTime,
            TimeSpan? cookingTime,
            ProductProcessingStatus processingStatus,
            DateTime? processing1BeginTime,
            DateTime? processing2BeginTime,
            DateTime? processing3BeginTime,
            DateTime? processing4BeginTime,
            DateTime? processingCompletedTime,
            DateTime? serveTime,
            DateTime? estimatedCookingBeginTime,
            [NotNull] Dictionary<string, ExternalDataItem> externalData,
            int revision,
            int course,
            IKitchenOrderCombo comboInfo,
            string fastCode,
            DateTime printTime,
            int serveGroupNumber,
            int orderRank,
            string guestName,
            DateTime? cookingCompleteTimeByCourse,
            bool isCookingStarted,
            IKitchenOrderProductItemComment comment,
            IProductSize productSize,
            IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData,
            IEnumerable<int> serviceCheques,
            IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts,
            bool cookingStartedByWaiterStartAnimation,
            [NotNull] IEnumerable<IKitchenOrderModifierItem> modifiers,
            [NotNull] IProduct dish,
            Guid itemSaleEventId,
            Guid itemCookingEventId,
            bool canChangeCookedDishAmount,
            bool cookedDishAmountChanged,
            decimal amount)
            : base(
                id,
                baseOrderItemId,
                kitchen,
                cookingPlaceType,
                deleteTime,
                cookingTime,
                processingStatus,
                processing1BeginTime,
                processing2BeginTime,
                processing3BeginTime,
                processing4BeginTime,
                processingCompletedTime,
                serveTime,
                estimatedCookingBeginTime,
                externalData,
                revision,
                course,
                comboInfo,
                fastCode,
                printTime,
                serveGroupNumber,
                orderRank,
                guestName,
                cookingCompleteTimeByCourse,
                isCookingStarted,
                comment,
                productSize,
                zeroAmountModifiersData,
                serviceCheques,
                earlyProcessingAmounts,
                cookingStartedByWaiterStartAnimation)
        {
            // Checks run in the order modifiers, dish, then null elements, so with a null sequence
            // and a null dish the exception names modifiers. A sequence such as [m1, null] throws
            // ArgumentException.
            if (modifiers == null)
                throw new ArgumentNullException(nameof(modifiers));
            if (dish == null)
                throw new ArgumentNullException(nameof(dish));
            if (modifiers.Any(i => i == null))
                throw new ArgumentException("Collection contains null elements", nameof(modifiers));

            // ToList copies the sequence into a new list. A lazy sequence is enumerated twice,
            // once by Any above and once here, and the stored list comes from the second pass.
            this.modifiers = modifiers.ToList();
            this.dish = dish;
            this.itemSaleEventId = itemSaleEventId;
            this.itemCookingEventId = itemCookingEventId;
            this.canChangeCookedDishAmount = canChangeCookedDishAmount;
            this.cookedDishAmountChanged = cookedDishAmountChanged;
            // amount is stored unchecked, and the modifier amounts are not compared against it.
            this.amount = amount;
        }

        #endregion
    }
}
