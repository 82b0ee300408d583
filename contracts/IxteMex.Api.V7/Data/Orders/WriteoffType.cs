namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffType
    {
        BACK,
        Demand,
        EXPIRE,
        FRONT,
        ForCurrentOperDay,
        ForOpenShift,
        NULL,
        None,
        PACKED,
        WASTE,
    }
}
