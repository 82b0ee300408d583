namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// ProductType: enum of plug-in API V4.
    /// </summary>
    public enum ProductType
    {
        Dish,
        Modifier,
        Unspecified,
        // The types V4's product type converter names (V5's table).
        Goods,
        Nonmarkable,
        Discount,
        Service,
        Rate,
        Event
    }
}
