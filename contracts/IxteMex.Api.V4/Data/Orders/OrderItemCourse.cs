namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// OrderItemCourse: enum of plug-in API V4.
    /// </summary>
    public enum OrderItemCourse
    {
        AsAppearInMenu,
        First
    }
}
