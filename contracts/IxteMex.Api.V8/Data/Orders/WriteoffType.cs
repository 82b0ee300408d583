namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffType
    {
        AsSubstitution,
        Cafe,
        ChargeToAccount,
        ChargeToAccountWithoutCategoryIncome,
        ChargeToAccountWithoutProductSum,
        ChargeToPersonalSession,
        None,
        OutOfAdditionalIngredients,
        OverCook,
        Unknown,
        User,
    }
}
