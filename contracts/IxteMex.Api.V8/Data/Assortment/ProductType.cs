namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        AceComboCluster,
        DISH,
        DeliverySupplierItem,
        Dish,
        GOODS,
        Goods,
        MODIFIER,
        Modifier,
        Outer,
        PRODUCT_SET,
        Petrol,
        Prepared,
        Rate,
        Service,
    }
}
