namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// Whether products may be sold given the stop list.
    /// </summary>
    public enum ProductsSellingPossibility
    {
        Possible,
        RequestingPermissionIsGranted,
        RequestingPermissionIsDenied
    }
}
