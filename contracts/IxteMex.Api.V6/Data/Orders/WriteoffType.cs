namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// WriteoffType of plug-in API V6: the members the implementation's Extensions/WriteoffTypeExtensions converts to.
    /// </summary>
    [System.Flags]
    public enum WriteoffType
    {
        Unknown = 0,
        AsSubstitution = 1,
        OverCook = 2,
        OutOfAdditionalIngredients = 4
    }
}
