namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// Whether products may be sold given the stop list.
    /// </summary>
    public enum ProductsSellingPossibility
    {
        Possible,
        PossibleOverStopList,
        NotPossible
    }
}
