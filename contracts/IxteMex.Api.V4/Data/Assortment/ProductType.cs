namespace IxteMex.Api.V4.Data.Assortment
{
    public enum ProductType
    {
        Dish,
        Modifier,
        Unspecified
    }
}
