namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        Cash,
        Courier,
        None,
        Waiter,
        System,
        Personal,
        External,
        CashDesk,
        Front,
        BackForNetworkOffice,
    }
}
