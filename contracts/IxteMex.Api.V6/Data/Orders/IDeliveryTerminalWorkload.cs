using System.Collections.Generic;
using IxteMex.Api.Data.Orders;

namespace Orders
{
    /// <summary>
    /// IDeliveryTerminalWorkload of plug-in API V6 (implemented by DeliveryTerminalWorkload).
    /// </summary>
    public interface IDeliveryTerminalWorkload
    {
        IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; }
        IReadOnlyList<ICourierWorkload> CourierWorkload { get; }
        bool IsTimePeak { get; }
    }
}
