namespace IxteMex.Api.Data.Security
{
    // Flags: the implementation's ToApiUserType combines the roles a user holds with |=.
    [System.Flags]
    public enum UserType
    {
        NULL = 0,
        CASHIER = 1,
        WAITER = 2,
        MANAGER = 4,
    }
}
