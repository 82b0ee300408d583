namespace IxteMex.Api.V5.Data.Orders
{
    public enum OrderItemCourse
    {
        Main,
        Hot
    }
}
