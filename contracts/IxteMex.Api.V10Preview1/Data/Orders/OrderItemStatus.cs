namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        Added,
        Printed,
        Cooking,
        Cooked,
        Served,
    }
}
