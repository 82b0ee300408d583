/*
 * Writable form of a fast-food order, used to set the owner terminal.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders
{
    /// <summary>
    /// Конструктор заказов быстрого питания 
    /// </summary>
    public interface IFastFoodOrderBuilder : IBaseOrderBuilder, IFastFoodOrder
    {
        /// <summary>
        /// Replaces the inherited read-only property with a settable one.
        /// </summary>
        new Guid OwnerTerminalId { get; set; }
    }
}
