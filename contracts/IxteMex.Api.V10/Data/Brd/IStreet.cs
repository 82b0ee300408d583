using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface IStreet : IEntity
    {
        string Name { get; }
        bool IsActive { get; }
        ICity City { get; }
        string ExternalId { get; }
        int Revision { get; }
    }
}
