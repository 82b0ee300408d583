using System;

namespace IxteMex.Api.Data.Common
{
    public interface IVersionedEntity : IEntity
    {
        Guid Id { get; }
        int Revision { get; set; }
    }
}
