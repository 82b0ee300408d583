using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryTerminalWorkload
    {
        IReadOnlyList<ICourierWorkload> CourierWorkload { get; }
        bool IsTimePeak { get; }
        IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; }
    }
}
