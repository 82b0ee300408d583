namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ProductType as plug-in API V6 names it.
    /// </summary>
    public enum ProductType
    {
        None,
        Dish,
        Goods,
        Modifier
    }
}
