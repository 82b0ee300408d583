namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        DISH,
        Dish,
        Dummy,
        GOODS,
        MODIFIER,
        Modification,
        Modifier,
        OUTER,
        PETROL,
        PREPARED,
        RATE,
        SERVICE,
        NotIn,
        Goods,
        Service,
        Rate,
        GiftCert,
        Product,
        ReadyToEat,
        Programmable,
        Petrol,
        Purchase,
    }
}
