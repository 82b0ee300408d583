namespace IxteMex.Api.V4.Data.Orders
{
    public enum OrderItemStatus
    {
        Waiting,
        Printed,
        CookingStarted,
        CookingFinished,
        Served
    }
}
