namespace Brarovo.Data
{
    /// <summary>
    /// Server-side accounting section data of a product usage; named in the store service's result whitelist.
    /// </summary>
    public class AccountingSectionInfo
    {
    }
}
