using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// Настройки экранного фильтра для мониторинга доставок
    /// </summary>
    [Serializable]
    public sealed class DeliveriesScreenFilterConfig
    {
        public DeliveriesScreenFilterConfig()
        {
            // The defaults show all courier and self-service deliveries, with no order types
            // selected.
            SelectedOrderTypesInFilter = new List<Guid>();
            ShowAllCourierDeliveries = true;
            ShowAllSelfServiceDeliveries = true;
        }

        /// <summary>
        /// Выбранные пользователем типы заказов для включения в преднастроенный фильтр
        /// </summary>
        [DataMember]
        public List<Guid> SelectedOrderTypesInFilter { get; set; }

        /// <summary>
        /// Включать в конфигурацию фильтра все курьерские доставки
        /// </summary>
        [DataMember]
        public bool ShowAllCourierDeliveries { get; set; }

        /// <summary>
        /// Включать в конфигурацию фильтра все заказы на самовывоз
        /// </summary>
        [DataMember]
        public bool ShowAllSelfServiceDeliveries { get; set; }
    }
}
