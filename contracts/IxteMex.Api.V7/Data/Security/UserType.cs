namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        CASHIER,
        MANAGER,
        NULL,
        WAITER,
    }
}
