namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderItemCourse as plug-in API V6 names it.
    /// </summary>
    public enum OrderItemCourse
    {
        DIFFERENT_COURSES
    }
}
