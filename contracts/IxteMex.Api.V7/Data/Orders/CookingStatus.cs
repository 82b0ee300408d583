namespace IxteMex.Api.Data.Orders
{
    public enum CookingStatus
    {
        Pending,
    }
}
