using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IStreet : IEntity, IStreetStub
    {
        string Name { get; }
        bool IsActive { get; }
        ICity City { get; }
        string ExternalId { get; }
        int Revision { get; }
    }
}
