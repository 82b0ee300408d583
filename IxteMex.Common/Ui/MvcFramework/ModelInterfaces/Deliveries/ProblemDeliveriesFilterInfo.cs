using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    /// <summary>
    /// Информация об условиях фильтрации заказов доставок,
    /// которые отображаются на гриде проблемных доставок.
    /// </summary>
    public sealed class ProblemDeliveriesFilterInfo
    {
        /// <summary>
        /// No checks: the order of the two times and a null statuses collection are accepted as
        /// given.
        /// </summary>
        public ProblemDeliveriesFilterInfo(
            DateTime maxDateTime,
            DateTime minDateTime,
            IReadOnlyCollection<DeliveryOrderStatus> statuses)
        {
            this.maxDateTime = maxDateTime;
            this.minDateTime = minDateTime;
            this.statuses = statuses;
        }

        private readonly DateTime maxDateTime;
        private readonly DateTime minDateTime;
        /// <summary>
        /// The collection reference is kept, not copied, so later changes by the caller show
        /// through Statuses.
        /// </summary>
        private readonly IReadOnlyCollection<DeliveryOrderStatus> statuses;

        /// <summary>
        /// Максимально допустимое время.
        /// </summary>
        public DateTime MaxDateTime { get { return maxDateTime; } }

        /// <summary>
        /// Минимально допустимое время.
        /// </summary>
        public DateTime MinDateTime { get { return minDateTime; } }

        /// <summary>
        /// Список статусов определенного состояния. Например: Неподвержденные, Новые и др.
        /// </summary>
        public IReadOnlyCollection<DeliveryOrderStatus> Statuses { get { return statuses; } }
    }
}
