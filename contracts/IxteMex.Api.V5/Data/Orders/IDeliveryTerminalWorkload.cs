using System.Collections.Generic;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IDeliveryTerminalWorkload of plug-in API V5 (implemented by DeliveryTerminalWorkload).
    /// </summary>
    public interface IDeliveryTerminalWorkload
    {
        IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; }
        IReadOnlyList<ICourierWorkload> CourierWorkload { get; }
        bool IsTimePeak { get; }
    }
}
