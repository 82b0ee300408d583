namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        Notset,
        Unset,
        Default,
        DefaultCourse
    }
}
