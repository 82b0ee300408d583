namespace Brarovo.Framework.Pr1Soft.Storage.DataAccess.LinqToSql
{
    /// <summary>
    /// A product of the server's storage layer; named in the store service's result whitelists.
    /// </summary>
    public interface IProduct
    {
    }
}
