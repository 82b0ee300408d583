namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        Dish,
        Modifier,
        Goods
    }
}
