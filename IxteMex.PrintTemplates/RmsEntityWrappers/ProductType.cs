namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Product type.</summary>
    public enum ProductType
    {
        Dish,
        Goods,
        Modifier,
        Prepared,
        Rate,
        Service
    }
}
