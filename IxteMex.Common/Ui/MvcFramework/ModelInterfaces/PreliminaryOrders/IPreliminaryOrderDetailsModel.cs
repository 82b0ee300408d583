using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders
{
    /// <summary>
    /// Детали информации о резерве ресторана
    /// </summary> 
    public interface IPreliminaryOrderDetailsModel : IDisposable
    {
        /// <summary>
        /// Время создания резерва
        /// </summary>
        DateTime CreateTime { get; }

        /// <summary>
        /// Предварительный заказ
        /// </summary>
        IPreliminaryOrder PreliminaryOrder { get; }

        /// <summary>
        /// Список позиций резерва
        /// </summary> 
        IReadOnlyObservableCollection<IPreliminaryOrderItemModel> ItemsLinear { get; }

        /// <summary>
        /// Номер резерва
        /// </summary>
        String Number { get; }

        /// <summary>
        /// Удален ли резерв из базы
        /// </summary>
        Boolean Deleted { get; }
    }
}
