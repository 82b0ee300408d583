namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        DISH,
        GOODS,
        MODIFIER,
        OUTER,
        PETROL,
        PREPARED,
        RATE,
        SERTIFICATE,
        SERVICE,
        Set,
    }
}
