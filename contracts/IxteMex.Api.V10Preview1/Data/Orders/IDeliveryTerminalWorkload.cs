using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryTerminalWorkload
    {
        IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; }
        IReadOnlyList<ICourierWorkload> CourierWorkload { get; }
        bool IsTimePeak { get; }
    }
}
