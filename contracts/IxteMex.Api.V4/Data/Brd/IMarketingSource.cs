using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// MarketingSource as plug-in API V4 shows it.
    /// </summary>
    public interface IMarketingSource : IEntity
    {
        string Name { get; }
    }
}
