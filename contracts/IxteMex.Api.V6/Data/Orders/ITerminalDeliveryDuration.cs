using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// ITerminalDeliveryDuration of plug-in API V6 (implemented by TerminalDeliveryDuration).
    /// </summary>
    public interface ITerminalDeliveryDuration : IEntity
    {
        long? CourierDeliveryTime { get; }
        long? SelfServiceDeliveryTime { get; }
    }
}
