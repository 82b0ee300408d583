using System.Collections.Generic;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IDeliveryTerminalWorkload of plug-in API V4 (implemented by DeliveryTerminalWorkload).
    /// </summary>
    public interface IDeliveryTerminalWorkload
    {
        List<IKitchenWorkload> KitchenWorkload { get; }
        int CouriersCount { get; }
        bool IsTimePeak { get; }
    }
}
