namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffOptions
    {
        Cafe,
        ChargeToAccount,
        ChargeToAccountWithoutCategoryIncome,
        ChargeToAccountWithoutProductSum,
        ChargeToPersonalSession,
        Current,
        NoWriteoff,
        None,
        PreAuto,
        RemovalType,
        Type,
        User,
        WriteoffType,
    }
}
