namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// ProductType: enum of plug-in API V4.
    /// </summary>
    public enum ProductType
    {
        Dish,
        Modifier,
        Unspecified
    }
}
