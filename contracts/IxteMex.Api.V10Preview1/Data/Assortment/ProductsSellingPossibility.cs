namespace IxteMex.Api.Data.Assortment
{
    public enum ProductsSellingPossibility
    {
        Allowed,
        AllowedForPrivileged,
        Promotability,
        NeedPermission,
        NeedConfirmation,
        Possible,
        NeedsConfirmation,
        NotAllowedToMakeOperation,
    }
}
