using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.FutureOrderItem;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    /// <summary>
    ///     Список бланков и ожидающих доставок, готовых к подаче
    /// </summary>
    public interface IFutureDeliveriesListModel
    {
        /// <summary>
        ///    Коллекция предварительных заказов
        /// </summary>
        IReadOnlyCollection<IFutureOrderItem> FutureOrdersItems { get; }

        /// <summary>
        ///     Есть новые заказы
        /// </summary>
        bool IsHasNewFutureOrdersItems { get; set; }
    }
}
