using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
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
