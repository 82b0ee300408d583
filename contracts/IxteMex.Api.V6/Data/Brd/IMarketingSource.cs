using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// MarketingSource as plug-in API V6 shows it.
    /// </summary>
    public interface IMarketingSource : IEntity
    {
        string Name { get; }
    }
}
