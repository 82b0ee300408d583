namespace Brarovo.Data
{
    /// <summary>
    /// A server-side supplier of a price list; named in the price-list service's result whitelist.
    /// </summary>
    public class Supplier
    {
    }
}
