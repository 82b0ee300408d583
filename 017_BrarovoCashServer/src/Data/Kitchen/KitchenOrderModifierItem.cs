/*
 * Represents one modifier of a kitchen order position. It adds to the shared base state its
 * separateness, its rank within a compound item, amounts, hiding flags, sale and cooking event
 * identifiers, and the dish it refers to. The constructor passes the shared values to the base
 * constructor, which checks them first, and then checks the modifier's own required references.
 * Cooking time exists only for separate modifiers: both GetCookingTime overloads throw for a
 * dependent one. The peak-aware overload falls back to a computed time when none is stored.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Helpers;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Sealed, so IsSeparate and the cooking-time rules below are final for modifiers.
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenOrderModifierItem : KitchenOrderItem, IKitchenOrderModifierItem
    {
        #region Fields

        /// <summary>
        /// Является ли модификатор отдельным элементом
        /// </summary>
        private readonly bool isSeparate;

        /// <summary>
        /// Ранг блюда/модификатора в элементе
        /// </summary>
        private readonly CompoundOrderRank orderRank;

        /// <summary>
        /// Не зависит ли количество от количества блюда
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool amountIndependentOfParentAmount;

        /// <summary>
        /// Скрывается ли модификатор при чеке.
        /// Может быть в случае известного модификатора, если его порция (задается в XFront) больше, чем количество модификатора
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool isHidden;

        /// <summary>
        /// Идентификатор события продажи элемента
        /// </summary>
        private readonly Guid itemSaleEventId;

        /// <summary>
        /// Идентификатор дополнительного события продажи элемента
        /// </summary>
        private readonly Guid? itemSaleEventIdSecondary;

        /// <summary>
        /// Идентификатор события приготовления элемента
        /// </summary>
        private readonly Guid itemCookingEventId;

        /// <summary>
        /// Идентификатор дополнительного события приготовления элемента
        /// </summary>
        private readonly Guid? itemCookingEventIdSecondary;

        /// <summary>
        /// Блюдо
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly IProduct dish;

        /// <summary>
        /// Количество
        /// </summary>
        private readonly decimal amount;

        /// <summary>
        /// Количество модификатора по умолчанию для его блюда
        /// </summary>
        private readonly int defaultAmount;

        /// <summary>
        /// Скрывать ли модификатор если его количество равно количеству по умолчанию
        /// </summary>
        private readonly bool hideIfDefaultAmount;

        #endregion

        #region Public methods

        /// <summary>
        /// The separateness check comes before CookingTime is read, so a dependent modifier throws
        /// even when a time is stored. A separate modifier with no calculated time returns null.
        /// </summary>
        [PublicAPI]
        public override TimeSpan? GetCookingTime()
        {
            if (!IsSeparate)
                throw new InvalidOperationException("Cooking time isn't defined for dependent modifier.");
            return CookingTime;
        }

        /// <summary>
        /// A stored time wins over the peak flag: a CookingTime of 5 minutes returns 5 minutes for
        /// both true and false. Only when it is null does CookingTimeHelper compute the required
        /// time from isTimePeak, Dish and CookingPlaceType.
        /// </summary>
        [PublicAPI]
        public override TimeSpan GetCookingTime(bool isTimePeak)
        {
            if (!IsSeparate)
                throw new InvalidOperationException("Cooking time isn't defined for dependent modifier.");
            return CookingTime ?? CookingTimeHelper.GetCookingRequiredTime(isTimePeak, Dish, CookingPlaceType);
        }

        #endregion

        #region IKitchenOrderModifierItem

        /// <summary>
        /// Backed by the constructor argument, so separateness is fixed for the life of the
        /// instance.
        /// </summary>
        public override bool IsSeparate { get { return isSeparate; } }

        public CompoundOrderRank OrderRank { get { return orderRank; } }

        public bool AmountIndependentOfParentAmount { get { return amountIndependentOfParentAmount; } }

        public bool IsHidden { get { return isHidden; } }

        public Guid ItemSaleEventId { get { return itemSaleEventId; } }

        public Guid? ItemSaleEventIdSecondary { get { return itemSaleEventIdSecondary; } }

        public Guid ItemCookingEventId { get { return itemCookingEventId; } }

        public Guid? ItemCookingEventIdSecondary { get { return itemCookingEventIdSecondary; } }

        public IProduct Dish { get { return dish; } }

        /// <summary>
        /// Amount is a decimal but DefaultAmount an int; comparing them, such as 2.0 against 2,
        /// goes through the implicit int-to-decimal conversion.
        /// </summary>
        public decimal Amount { get { return amount; } }

        public int DefaultAmount { get { return defaultAmount; } }

        public bool HideIfDefaultAmount { get { return hideIfDefaultAmount; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Skips every check, leaving Dish and OrderRank null and all flags false.
        /// </summary>
        private KitchenOrderModifierItem() { }

        /// <summary>
        /// kitchen and cookingPlaceType carry no NotNull mark here, but passing null still throws,
        /// because the base constructor rejects them.
        /// </summary>
        public KitchenOrderModifierItem(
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
            bool isSeparate,
            [NotNull] CompoundOrderRank orderRank,
            bool amountIndependentOfParentAmount,
            bool isHidden,
            Guid itemSaleEventId,
            Guid? itemSaleEventIdSecondary,
            Guid itemCookingEventId,
            Guid? itemCookingEventIdSecondary,
            [NotNull] IProduct dish,
            decimal amount,
            int defaultAmount,
            bool hideIfDefaultAmount)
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
                revision)
        {
            // Runs after the base constructor, so when both kitchen and dish are null the
            // exception names kitchen. orderRank is checked before dish.
            if (orderRank == null)
                throw new ArgumentNullException(nameof(orderRank));
            if (dish == null)
                throw new ArgumentNullException(nameof(dish));

            this.isSeparate = isSeparate;
            this.orderRank = orderRank;
            this.amountIndependentOfParentAmount = amountIndependentOfParentAmount;
            this.isHidden = isHidden;
            // Event identifiers are stored unchecked: the secondary ones may be null, and the
            // primary ones may be Guid.Empty.
            this.itemSaleEventId = itemSaleEventId;
            this.itemSaleEventIdSecondary = itemSaleEventIdSecondary;
            this.itemCookingEventId = itemCookingEventId;
            this.itemCookingEventIdSecondary = itemCookingEventIdSecondary;
            this.dish = dish;
            // Amount, defaultAmount and hideIfDefaultAmount are stored as given with no range or
            // sign check, so zero or negative values are accepted.
            this.amount = amount;
            this.defaultAmount = defaultAmount;
            this.hideIfDefaultAmount = hideIfDefaultAmount;
        }

        #endregion
    }
}
