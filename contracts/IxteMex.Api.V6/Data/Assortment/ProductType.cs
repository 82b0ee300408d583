namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ProductType as plug-in API V6 names it (None as the V6 code uses it; the rest as Extensions/ProductExtensions converts the server's types).
    /// </summary>
    public enum ProductType
    {
        None,
        Dish,
        Goods,
        Modifier,
        Prepared,
        Outer,
        Service,
        Rate,
        Petrol,
        DeliverySupplierItem
    }
}
