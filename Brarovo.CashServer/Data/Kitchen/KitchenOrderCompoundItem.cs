/*
 * Represents a kitchen cooking item made of a primary component and an optional secondary one,
 * sharing a modifier schema and a list of common modifiers. The constructor hands every shared
 * cooking-item argument to KitchenOrderCookingItem, which validates them first, and then checks
 * and stores the compound-specific parts. GetCookingTime uses an explicit cooking time when there
 * is one. Otherwise it combines the times the helper computes for each component's dish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    [CashServerDataClass]
    public sealed class KitchenOrderCompoundItem : KitchenOrderCookingItem, IKitchenOrderCompoundItem
    {
        /// <summary>
        /// Skips all checks; commonModifiers falls back to its empty-array initializer while the
        /// schema and both components stay null.
        /// </summary>
        private KitchenOrderCompoundItem()
        {
        }

        /// <summary>
        /// secondaryComponent is the only compound-specific argument allowed to be null, and the
        /// base constructor's checks run before the ones here.
        /// </summary>
        public KitchenOrderCompoundItem(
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
            Dictionary<string, ExternalDataItem> externalData,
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
            IModifierSchema modifierSchema,
            IEnumerable<IKitchenOrderModifierItem> commonModifiers,
            IKitchenCompoundItemComponent primaryComponent,
            IKitchenCompoundItemComponent secondaryComponent
        )
            : base(id, baseOrderItemId, kitchen, cookingPlaceType, deleteTime, cookingTime, processingStatus,
                   processing1BeginTime, processing2BeginTime, processing3BeginTime, processing4BeginTime,
                   processingCompletedTime, serveTime, estimatedCookingBeginTime, externalData,
                   revision, course, comboInfo, fastCode, printTime, serveGroupNumber, orderRank, guestName,
                   cookingCompleteTimeByCourse, isCookingStarted, comment, productSize,
                   zeroAmountModifiersData, serviceCheques, earlyProcessingAmounts,
                   cookingStartedByWaiterStartAnimation)
        {
            if (modifierSchema == null) { throw new ArgumentNullException(nameof(modifierSchema)); }
            if (commonModifiers == null) { throw new ArgumentNullException(nameof(commonModifiers)); }
            if (primaryComponent == null) { throw new ArgumentNullException(nameof(primaryComponent)); }
            // Null elements are rejected here, so code walking CommonModifiers needs no null
            // checks; the sequence is enumerated here and again by ToList below.
            if (commonModifiers.Any(i => i == null)) { throw new ArgumentException("Collection contains null elements", nameof(commonModifiers)); }

            this.modifierSchema = modifierSchema;
            this.commonModifiers = commonModifiers.ToList();
            this.primaryComponent = primaryComponent;
            this.secondaryComponent = secondaryComponent;
        }

        /// <summary>
        /// An explicit CookingTime always wins over a computed value. Otherwise each present
        /// component's dish time is looked up for the same cooking place type and peak flag, and
        /// the longer one is returned. Example: no CookingTime, primary 8 minutes and secondary 12
        /// minutes give 12 minutes; with no secondary component the result is 8 minutes.
        /// </summary>
        public override TimeSpan GetCookingTime(bool isTimePeak)
        {
            if (CookingTime.HasValue)
            { return CookingTime.Value; }

            var primaryCookingTime = CookingTimeHelper.GetCookingRequiredTime(isTimePeak, PrimaryComponent.Dish, CookingPlaceType);
            // A missing secondary component is allowed by the constructor, so this branch avoids
            // dereferencing it.
            if (SecondaryComponent == null)
            { return primaryCookingTime; }

            var secondaryCookingTime = CookingTimeHelper.GetCookingRequiredTime(isTimePeak, SecondaryComponent.Dish, CookingPlaceType);

            return TimeSpanUtils.Max(primaryCookingTime, secondaryCookingTime);
        }

        public IModifierSchema ModifierSchema
            => modifierSchema;
        public IKitchenCompoundItemComponent PrimaryComponent
            => primaryComponent;
        public IKitchenCompoundItemComponent SecondaryComponent
            => secondaryComponent;
        public IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers
            => commonModifiers;

        [DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
        private readonly IReadOnlyList<IKitchenOrderModifierItem> commonModifiers = Array.Empty<IKitchenOrderModifierItem>();
        [DefaultType(typeof(ModifierSchema))]
        private readonly IModifierSchema modifierSchema;
        private readonly IKitchenCompoundItemComponent primaryComponent;
        private readonly IKitchenCompoundItemComponent secondaryComponent;
    }
}
