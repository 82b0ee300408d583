namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemIdentifierCodeFlags
    {
        MarkingCode,
        Supplementable,
    }
}
