namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        DISH,
        Dish,
        GOODS,
        MODIFIER,
        Modifier,
        OUTER,
        PETROL,
        PREPARED,
        RATE,
        SERTIFICATE,
        SERVICE,
        Set,
    }
}
