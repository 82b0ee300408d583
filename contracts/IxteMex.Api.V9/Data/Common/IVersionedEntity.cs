using System;

namespace IxteMex.Api.Data.Common
{
    public interface IVersionedEntity
    {
        Guid Id { get; }
        int Revision { get; }
    }
}
