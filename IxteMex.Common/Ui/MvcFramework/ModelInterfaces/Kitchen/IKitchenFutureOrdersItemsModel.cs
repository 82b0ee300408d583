using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.FutureOrderItem;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Представляет собой информацию о заказах, которые будут открыты в будущем.
    /// Позволяет просматривать отчты о готовке заказов, которые будут в будущем и не пересекаются во времени.
    /// </summary>
    public interface IKitchenFutureOrdersItemsModel : IDisposable
    {
        /// <summary>
        /// Сводная информация об открываемых в будущем заказах
        /// </summary>
        IReadOnlyCollection<IFutureOrderItemSummaryInfo> FutureItemsSummaryInfo { get; }
        
        /// <summary>
        /// Интервалы в которых текущие заказы не пересекаются с будущими
        /// </summary>
        IReadOnlyCollection<DateInterval> CookingIntervals { get; }
        
        /// <summary>
        /// Настройки экрана кухни
        /// </summary>
        KitchenScreenSettings ScreenSettings { get; }
    }
}
