namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        Default,
        None,
        Undefined,
    }
}
