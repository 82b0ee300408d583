namespace Brarovo.Deployment
{
    /// <summary>
    /// The installable parts of the product.
    /// </summary>
    public enum RmsComponentType
    {
        Front,
        CashServer
    }
}
