namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffType
    {
        EXPIRE,
        NULL,
        PACKED,
        WASTE,
    }
}
