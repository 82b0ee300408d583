namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        Dish,
        Goods,
        Modifier,
        Service,
        Rate,
        Semifinished,
        ExternalMenuItem,
        Fuel,
        Package,
    }
}
