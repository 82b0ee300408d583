namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// OrderItemCourse: enum of plug-in API V5.
    /// </summary>
    public enum OrderItemCourse
    {
        Main,
        Hot
    }
}
