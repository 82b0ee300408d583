using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    using Brarovo.CashServer.EntityBuilders.Kitchen;
    using Brarovo.CashServer.Services.Data.Kitchen;

    /// <summary> Данные об обработке позиции заказа </summary>
    public sealed class KitchenItemProcessingData
    {
        /// <summary> Статус обработки </summary>
        private readonly ProductProcessingStatus status;

        /// <summary> Время предварительного начала готовки </summary>
        [CanBeNull]
        private readonly DateTime? estimatedCookingBeginTime;

        /// <summary> Время начала обработки 1 </summary>
        [CanBeNull]
        private readonly DateTime? processing1BeginTime;

        /// <summary> Время начала обработки 2 </summary>
        [CanBeNull]
        private readonly DateTime? processing2BeginTime;

        /// <summary> Время начала обработки 3 </summary>
        [CanBeNull]
        private readonly DateTime? processing3BeginTime;

        /// <summary> Время начала обработки 4 </summary>
        [CanBeNull]
        private readonly DateTime? processing4BeginTime;

        /// <summary> Время завершения обработки </summary>
        [CanBeNull]
        private readonly DateTime? processingCompletedTime;

        /// <summary> Время сдачи блюда </summary>
        [CanBeNull]
        private readonly DateTime? serveTime;

        /// <summary> Значения данных по умолчанию </summary>
        [NotNull]
        private static readonly KitchenItemProcessingData defaultInstance =
            new KitchenItemProcessingData();

        /// <summary> Значения данных по умолчанию </summary>
        [NotNull]
        public static KitchenItemProcessingData Default =>
            defaultInstance;

        /// <summary>
        /// Used only for Default, where the status has its default value and every time is null.
        /// </summary>
        private KitchenItemProcessingData()
        {
        }

        /// <summary> Конструктор </summary>
        public KitchenItemProcessingData([NotNull] KitchenOrderItemBuilder kitchenOrderItem)
        {
            // All values are copied at construction; later changes to the builder do not affect
            // this snapshot.
            if (kitchenOrderItem == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrderItem));
            }

            status = kitchenOrderItem.ProcessingStatus;
            estimatedCookingBeginTime = kitchenOrderItem.EstimatedCookingBeginTime;
            processing1BeginTime = kitchenOrderItem.Processing1BeginTime;
            processing2BeginTime = kitchenOrderItem.Processing2BeginTime;
            processing3BeginTime = kitchenOrderItem.Processing3BeginTime;
            processing4BeginTime = kitchenOrderItem.Processing4BeginTime;
            processingCompletedTime = kitchenOrderItem.ProcessingCompletedTime;
            serveTime = kitchenOrderItem.ServeTime;
        }

        /// <summary> Статус обработки </summary>
        public ProductProcessingStatus Status =>
            status;

        /// <summary> Время предварительного начала готовки </summary>
        [CanBeNull]
        public DateTime? EstimatedCookingBeginTime =>
            estimatedCookingBeginTime;

        /// <summary> Время начала обработки 1 </summary>
        [CanBeNull]
        public DateTime? Processing1BeginTime =>
            processing1BeginTime;

        /// <summary> Время начала обработки 2 </summary>
        [CanBeNull]
        public DateTime? Processing2BeginTime =>
            processing2BeginTime;

        /// <summary> Время начала обработки 3 </summary>
        [CanBeNull]
        public DateTime? Processing3BeginTime =>
            processing3BeginTime;

        /// <summary> Время начала обработки 4 </summary>
        [CanBeNull]
        public DateTime? Processing4BeginTime =>
            processing4BeginTime;

        /// <summary> Время завершения обработки </summary>
        [CanBeNull]
        public DateTime? ProcessingCompletedTime =>
            processingCompletedTime;

        /// <summary> Время сдачи блюда </summary>
        [CanBeNull]
        public DateTime? ServeTime =>
            serveTime;
    }
}
