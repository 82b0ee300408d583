namespace IxteMex.Api.V5.Data.Orders
{
    public enum OrderStatus
    {
        Opened,
        Closed,
        WrittenOff,
        Processing
    }
}
