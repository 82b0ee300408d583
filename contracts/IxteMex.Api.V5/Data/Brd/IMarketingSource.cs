using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// MarketingSource as plug-in API V5 shows it.
    /// </summary>
    public interface IMarketingSource : IEntity
    {
        string Name { get; }
    }
}
