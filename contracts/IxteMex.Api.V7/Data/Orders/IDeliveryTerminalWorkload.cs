namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryTerminalWorkload
    {
        System.Collections.Generic.IReadOnlyList<ICourierWorkload> CourierWorkload { get; }
        bool IsTimePeak { get; }
        System.Collections.Generic.IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; }
    }
}
