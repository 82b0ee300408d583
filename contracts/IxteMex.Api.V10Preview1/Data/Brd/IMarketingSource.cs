using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface IMarketingSource : IEntity
    {
        string Name { get; }
    }
}
