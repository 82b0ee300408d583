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
        Served,
        // The states under the names V4's amount check gives them (as V5's contract names them for its check).
        New = Waiting,
        PartiallyCooked = CookingStarted,
        FullyCooked = CookingFinished,
        Cooked = CookingFinished
    }
}
