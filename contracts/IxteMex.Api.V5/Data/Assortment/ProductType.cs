namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// ProductType: enum of plug-in API V5.
    /// </summary>
    public enum ProductType
    {
        Goods,
        Dish,
        Nonmarkable,
        Modifier,
        Discount,
        Service,
        Rate,
        Event
    }
}
