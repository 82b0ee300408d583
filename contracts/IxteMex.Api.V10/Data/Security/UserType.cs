namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        Cash,
        Courier,
        None,
        Waiter,
    }
}
