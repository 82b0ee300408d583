/*
 * Holds the immutable state shared by kitchen order positions: identity, kitchen and cooking
 * place, deletion and per-stage processing times, estimated timings, extra data and the revision
 * of the last change. Subclasses decide whether the position is separate and how its cooking time
 * is obtained. They call the protected constructor, which checks the three required references and
 * copies the extra data before storing everything in readonly fields. Equality and hashing use
 * only Id, so two revisions of one position compare as the same entity.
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
    /// Abstract base that KitchenOrderModifierItem derives from; every value is fixed at
    /// construction, since no member has a setter.
    /// </summary>
    [CashServerDataClass]
    public abstract class KitchenOrderItem : IKitchenOrderItem
    {
        #region Fields

        /// <summary>
        /// Идентификатор пункта заказа
        /// </summary>
        private readonly Guid id;

        /// <summary>
        /// Идентификатор базового пункта заказа
        /// </summary>
        private readonly Guid baseOrderItemId;

        /// <summary>
        /// Кухня
        /// </summary>
        [DefaultType(typeof(RestaurantSection))]
        private readonly IRestaurantSection kitchen;

        /// <summary>
        /// Тип места готовки
        /// </summary>
        [DefaultType(typeof(CookingPlaceType))]
        private readonly ICookingPlaceType cookingPlaceType;

        /// <summary>
        /// Время удаления (null если пункт не удален)
        /// </summary>
        private readonly DateTime? deleteTime;

        /// <summary>
        /// Требуемое время приготовления (null если приготовление ещё не расчитало время)
        /// </summary>
        private readonly TimeSpan? cookingTime;

        /// <summary>
        /// Статус приготовления
        /// </summary>
        private readonly ProductProcessingStatus processingStatus;

        /// <summary>
        /// Время начала первой процедуры приготовления в указанный промежуток
        /// </summary>
        private readonly DateTime? processing1BeginTime;

        /// <summary>
        /// Время начала второй процедуры приготовления в указанный промежуток
        /// </summary>
        private readonly DateTime? processing2BeginTime;

        /// <summary>
        /// Время начала третей процедуры приготовления в указанный промежуток
        /// </summary>
        private readonly DateTime? processing3BeginTime;

        /// <summary>
        /// Время начала четвертой процедуры приготовления в указанный промежуток
        /// </summary>
        private readonly DateTime? processing4BeginTime;

        /// <summary>
        /// Время, когда блюдо приготовлено целиком
        /// </summary>
        private readonly DateTime? processingCompletedTime;

        /// <summary>
        /// Время, когда подается блюдо.
        /// </summary>
        private readonly DateTime? serveTime;

        /// <summary>
        /// Ожидаемое время начала приготовления (null если приготовление ещё не расчитало время)
        /// </summary>
        private readonly DateTime? estimatedCookingBeginTime;

        /// <summary>
        /// Дополнительные данные
        /// </summary>
        private readonly Dictionary<string, ExternalDataItem> externalData;

        /// <summary>
        /// Ревизия, в которой позиция была изменена последний раз.
        /// </summary>
        private readonly int revision;

        #endregion

        #region Public properties

        /// <summary>
        /// Decides whether the position has a cooking time of its own; the modifier subclass
        /// refuses both GetCookingTime overloads when this is false.
        /// </summary>
        [PublicAPI]
        public abstract bool IsSeparate { get; }

        /// <summary>
        /// Derived from DeleteTime rather than stored, so a position counts as deleted exactly when
        /// a delete time is present, with no second flag to keep in sync.
        /// </summary>
        public bool Deleted => DeleteTime.HasValue;

        #endregion

        #region Public methods

        /// <summary>
        /// Has no fallback: in the modifier implementation a null result means no cooking time has
        /// been calculated yet.
        /// </summary>
        [PublicAPI]
        public abstract TimeSpan? GetCookingTime();

        /// <summary>
        /// Returns a value even when nothing is stored: the implementations shown return
        /// CookingTime when set and otherwise compute one from the peak flag, dish and cooking
        /// place type.
        /// </summary>
        [PublicAPI]
        public abstract TimeSpan GetCookingTime(bool isTimePeak);

        #endregion

        #region object overrides

        /// <summary>
        /// Uses only Id, to stay consistent with Equals, so a position is still found in a hash set
        /// or dictionary when every other field differs, such as a newer revision of the same item.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Equal when the other object is a KitchenOrderItem with the same Id; revision, status and
        /// times are ignored. Because the cast is to the base class, instances of different
        /// subclasses with the same Id also compare equal, and null gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var kitchenOrderItem = obj as KitchenOrderItem;
            return kitchenOrderItem != null && Id.Equals(kitchenOrderItem.Id);
        }

        #endregion

        #region IKitchenOrderItem

        public Guid Id { get { return id; } }

        public Guid BaseOrderItemId { get { return baseOrderItemId; } }

        public IRestaurantSection Kitchen { get { return kitchen; } }

        public ICookingPlaceType CookingPlaceType { get { return cookingPlaceType; } }

        public DateTime? DeleteTime { get { return deleteTime; } }

        public TimeSpan? CookingTime { get { return cookingTime; } }

        public ProductProcessingStatus ProcessingStatus { get { return processingStatus; } }

        public DateTime? Processing1BeginTime { get { return processing1BeginTime; } }

        public DateTime? Processing2BeginTime { get { return processing2BeginTime; } }

        public DateTime? Processing3BeginTime { get { return processing3BeginTime; } }

        public DateTime? Processing4BeginTime { get { return processing4BeginTime; } }

        public DateTime? ProcessingCompletedTime { get { return processingCompletedTime; } }

        public DateTime? ServeTime { get { return serveTime; } }

        public DateTime? EstimatedCookingBeginTime { get { return estimatedCookingBeginTime; } }

        /// <summary>
        /// Returns the stored dictionary itself, not a copy, so changes made through this property
        /// are seen by every holder of the position.
        /// </summary>
        public Dictionary<string, ExternalDataItem> ExternalData { get { return externalData; } }

        public int Revision { get { return revision; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Runs none of the checks and leaves every field at its default: Kitchen, CookingPlaceType
        /// and ExternalData are null and Id is Guid.Empty.
        /// </summary>
        protected KitchenOrderItem() { }

        protected KitchenOrderItem(
            Guid id,
            Guid baseOrderItemId,
            [NotNull] IRestaurantSection kitchen,
            [NotNull] ICookingPlaceType cookingPlaceType,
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
            int revision)
        {
            // The three references are checked before any field is set; Id and BaseOrderItemId are
            // not checked, so Guid.Empty is accepted.
            if (kitchen == null)
                throw new ArgumentNullException(nameof(kitchen));
            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));
            if (externalData == null)
                throw new ArgumentNullException(nameof(externalData));

            this.id = id;
            this.baseOrderItemId = baseOrderItemId;
            this.kitchen = kitchen;
            this.cookingPlaceType = cookingPlaceType;
            this.deleteTime = deleteTime;
            this.cookingTime = cookingTime;
            this.processingStatus = processingStatus;
            this.processing1BeginTime = processing1BeginTime;
            this.processing2BeginTime = processing2BeginTime;
            this.processing3BeginTime = processing3BeginTime;
            this.processing4BeginTime = processing4BeginTime;
            this.processingCompletedTime = processingCompletedTime;
            this.serveTime = serveTime;
            this.estimatedCookingBeginTime = estimatedCookingBeginTime;
            // Copies the entries into a new dictionary, so later changes to the caller's
            // dictionary do not reach this position; the copy uses the default string comparer,
            // whatever comparer the source used.
            this.externalData = externalData.ToDictionary(p => p.Key, p => p.Value);
            this.revision = revision;
        }

        #endregion
    }
}
