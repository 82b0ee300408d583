using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface IRegion : IEntity
    {
        string Name { get; }
    }
}
