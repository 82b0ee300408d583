namespace IxteMex.Api.Data.Orders
{
    public enum ProductsSellingPossibility
    {
        Allowed,
        AllowedWithRoleCheck,
        Banned,
        NotPossible,
        Possible,
        PossibleWithOverdraft,
    }
}
