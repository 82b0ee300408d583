namespace Brarovo.Data
{
    /// <summary>
    /// A server-side document kind that may use a product; named in the store service's result whitelist.
    /// </summary>
    public class InventoryDocument
    {
    }
}
