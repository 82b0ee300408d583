namespace Brarovo.Data
{
    /// <summary>
    /// A server-side product balance of one store; named in the store service's result whitelists.
    /// </summary>
    public interface IStoreProductsBalance<TProduct>
    {
    }
}
