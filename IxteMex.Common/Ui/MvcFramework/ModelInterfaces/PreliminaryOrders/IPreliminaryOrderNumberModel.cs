/*
 * Lightweight entry that pairs a preliminary order with its number and Guid id;
 * IPreliminaryOrdersListModel lists these rather than the fuller order models.
 */
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Data;
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders
{
    public interface IPreliminaryOrderNumberModel : IWithId<Guid>
    {
        /// <summary>
        /// Предварительный заказ
        /// </summary>
        IPreliminaryOrder PreliminaryOrder { get; }

        /// <summary>
        /// Номер резерва
        /// </summary>
        String Number { get; }
    }
}
