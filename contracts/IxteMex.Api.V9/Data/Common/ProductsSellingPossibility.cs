namespace IxteMex.Api.Data.Common
{
    public enum ProductsSellingPossibility
    {
        CanSell,
        CanSellWithAutoFix,
        CanNotSell,
        Possible,
        Impossible,
        PossibleWithPermission
    }
}
