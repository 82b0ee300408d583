namespace Brarovo.Data
{
    /// <summary>
    /// A server-side item paired with its cost; named in the store service's result whitelist.
    /// </summary>
    public class WithCost<T>
    {
    }
}
