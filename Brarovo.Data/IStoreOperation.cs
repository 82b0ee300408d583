namespace Brarovo.Data
{
    /// <summary>
    /// A server-side store operation that used a product; named in the store service's result whitelist.
    /// </summary>
    public interface IStoreOperation
    {
    }
}
