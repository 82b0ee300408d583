namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// OrderItemStatus: enum of plug-in API V4.
    /// </summary>
    public enum OrderItemStatus
    {
        Waiting,
        Printed,
        CookingStarted,
        CookingFinished,
        Served
    }
}
