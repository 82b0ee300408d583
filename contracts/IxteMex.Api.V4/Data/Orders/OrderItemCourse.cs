namespace IxteMex.Api.V4.Data.Orders
{
    public enum OrderItemCourse
    {
        AsAppearInMenu,
        First
    }
}
