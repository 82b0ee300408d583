using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface ICity : IEntity
    {
        string Name { get; }
        bool IsActive { get; }
    }
}
