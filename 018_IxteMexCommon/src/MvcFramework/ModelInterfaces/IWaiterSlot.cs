/*
 * One slot at a fixed Position among a waiter's orders, holding a settable order and a carry-over
 * flag.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWaiterSlot : IDisposable
    {
        int Position { get; }

        IOpenedOrderInfoModel Order { get; set; }

        IWaiterModel Waiter { get; }

        bool IsCarryingOver { get; }
    }
}
