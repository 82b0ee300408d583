namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemCourse
    {
        Default,
        NoCours,
        UNKNOWN,
        Unspecified,
    }
}
