namespace IxteMex.Api.V5.Data.Assortment
{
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
