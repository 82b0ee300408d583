namespace IxteMex.Api.Data.Assortment
{
    public enum ProductType
    {
        AceComboCluster,
        DeliverySupplierItem,
        Dish,
        Goods,
        Modifier,
        Outer,
        PRODUCT_SET,
        Petrol,
        Prepared,
        Rate,
        Service,
    }
}
