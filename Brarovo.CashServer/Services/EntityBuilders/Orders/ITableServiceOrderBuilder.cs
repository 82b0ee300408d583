/*
 * Writable form of a table-service order, used to set card and limit.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders
{
    /// <summary>
    /// Конструктор заказов на услугу
    /// </summary>
    public interface ITableServiceOrderBuilder : IBaseOrderBuilder, ITableServiceOrder
    {
        /// <summary>
        /// May be null or empty, because nothing here checks the value.
        /// </summary>
        new string ClientCardNumber { get; set; }

        /// <summary>
        /// Null leaves the payment limit unset.
        /// </summary>
        new decimal? ClientPaymentsLimit { get; set; }
    }
}
