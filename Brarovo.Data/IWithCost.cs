namespace Brarovo.Data
{
    /// <summary>
    /// A server-side item paired with its cost or supply state; named in the store service's result whitelists.
    /// </summary>
    public interface IWithCost<TItem, TCost>
    {
    }
}
