/*
 * Abstract base for kitchen order items that are cooked as separate items. It adds course, combo,
 * serve-group, guest, comment, size and modifier data to the timing and status fields kept by
 * KitchenOrderItem. The protected constructor forwards the timing and status arguments to
 * KitchenOrderItem, validates its own collections and stores copies of them. Every field is
 * readonly and exposed through a plain getter. Both overrides are sealed, so derived types such as
 * the compound item cannot change whether the item is separate or what the parameterless
 * GetCookingTime returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    [CashServerDataClass]
    public abstract class KitchenOrderCookingItem : KitchenOrderItem, IKitchenOrderCookingItem
    {
        /// <summary>
        /// Leaves the two lists at their empty-array initializers and every other field at its
        /// default, with no validation.
        /// </summary>
        protected KitchenOrderCookingItem()
        {
        }

        /// <summary>
        /// zeroAmountModifiersData and serviceCheques must not be null; comboInfo, comment,
        /// productSize, the strings and earlyProcessingAmounts may be.
        /// </summary>
        protected KitchenOrderCookingItem(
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
            bool cookingStartedByWaiterStartAnimation)
            : base(id, baseOrderItemId, kitchen, cookingPlaceType, deleteTime, cookingTime, processingStatus,
                   processing1BeginTime, processing2BeginTime, processing3BeginTime, processing4BeginTime,
                   processingCompletedTime, serveTime, estimatedCookingBeginTime, externalData, revision)
        {
            // The null-collection checks come before the null-element check, giving
            // ArgumentNullException for a missing list and ArgumentException for a list that holds
            // a null.
            if (zeroAmountModifiersData == null) { throw new ArgumentNullException(nameof(zeroAmountModifiersData)); }
            if (serviceCheques == null) { throw new ArgumentNullException(nameof(serviceCheques)); }
            if (zeroAmountModifiersData.Any(i => i == null))
            {
                throw new ArgumentException("Collection contains null elements", nameof(zeroAmountModifiersData));
            }

            if (serviceCheques.Any(i => false))
            {
                throw new ArgumentException("Collection contains null elements", nameof(serviceCheques));
            }

            this.course = course;
            this.comboInfo = comboInfo;
            this.fastCode = fastCode;
            this.printTime = printTime;
            this.serveGroupNumber = serveGroupNumber;
            this.orderRank = orderRank;
            this.guestName = guestName;
            this.cookingCompleteTimeByCourse = cookingCompleteTimeByCourse;
            this.isCookingStarted = isCookingStarted;
            this.comment = comment;
            this.productSize = productSize;
            // ToList copies both sequences, so later changes to the caller's collections are not
            // seen by this item.
            this.zeroAmountModifiersData = zeroAmountModifiersData.ToList();
            this.serviceCheques = serviceCheques.ToList();
            // Copied into a new dictionary when given, but a null argument stays null. So
            // EarlyProcessingAmounts can be null, while the two lists never are after this
            // constructor.
            this.earlyProcessingAmounts = earlyProcessingAmounts?.ToDictionary(p => p.Key, p => p.Value);
            this.cookingStartedByWaiterStartAnimation = cookingStartedByWaiterStartAnimation;
        }
        /// <summary>
        /// Sealed to true, so every cooking item reports itself as separate whatever its subclass.
        /// </summary>
        public sealed override bool IsSeparate
            => true;
        /// <summary>
        /// Returns only the stored CookingTime, which is null when none was given. Derived types
        /// cannot override this; the compound item computes its fallback in its
        /// GetCookingTime(bool) overload instead.
        /// </summary>
        public sealed override TimeSpan? GetCookingTime()
            => CookingTime;
        public int Course
            => course;
        public IKitchenOrderCombo ComboInfo
            => comboInfo;
        public string FastCode
            => fastCode;
        public DateTime PrintTime
            => printTime;
        public int ServeGroupNumber
            => serveGroupNumber;
        public int OrderRank
            => orderRank;
        public string GuestName
            => guestName;
        public DateTime? CookingCompleteTimeByCourse
            => cookingCompleteTimeByCourse;
        public bool IsCookingStarted
            => isCookingStarted;
        public IKitchenOrderProductItemComment Comment
            => comment;
        public IProductSize ProductSize
            => productSize;
        public IReadOnlyDictionary<ProductProcessingStatus, decimal> EarlyProcessingAmounts
            => earlyProcessingAmounts;
        public bool CookingStartedByWaiterStartAnimation
            => cookingStartedByWaiterStartAnimation;
        public IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData
            => zeroAmountModifiersData;
        public IReadOnlyList<int> ServiceCheques
            => serviceCheques;

        private readonly int course;
        private readonly IKitchenOrderCombo comboInfo;
        private readonly string fastCode;
        private readonly DateTime printTime;
        private readonly int serveGroupNumber;
        private readonly int orderRank;
        private readonly string guestName;
        private readonly DateTime? cookingCompleteTimeByCourse;
        private readonly bool isCookingStarted;
        [DefaultType(typeof(KitchenOrderProductItemComment))]
        private readonly IKitchenOrderProductItemComment comment;
        [DefaultType(typeof(ProductSize))]
        private readonly IProductSize productSize;
        /// <summary>
        /// Unlike the two lists below, this field has no initializer, so it is null after the
        /// private constructor or after a null argument.
        /// </summary>
        private readonly IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts;
        private readonly bool cookingStartedByWaiterStartAnimation;
        [DefaultCollectionItemType(typeof(ZeroAmountModifierData))]
        private readonly IReadOnlyList<IZeroAmountModifierData> zeroAmountModifiersData = Array.Empty<IZeroAmountModifierData>();
        private readonly IReadOnlyList<int> serviceCheques = Array.Empty<int>();
    }
}
