namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        Unset,
        Default
    }
}
