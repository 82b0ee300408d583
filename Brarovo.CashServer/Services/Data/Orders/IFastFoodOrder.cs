/*
 * Fast-food order: a base order that also names its owner terminal.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public interface IFastFoodOrder : IBaseOrder
    {
        Guid OwnerTerminalId { get; }
    }
}
