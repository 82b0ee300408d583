namespace IxteMex.Api.Data.Orders
{
    public enum ProductsSellingPossibility
    {
        ImpossibleForAllProducts,
        ImpossibleForCompleteOverdrafts,
        NotEnoughPermissions,
        Possible,
        RestrictableByPermissions,
        Unrestricted,
    }
}
