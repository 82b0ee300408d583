using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IStreet : IEntity, IStreetStub
    {
        ICity City { get; }
        string ExternalId { get; }
        bool IsActive { get; }
        String Name { get; }
        int Revision { get; }
    }
}
