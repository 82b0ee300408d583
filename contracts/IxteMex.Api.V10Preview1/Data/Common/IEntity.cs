using System;

namespace IxteMex.Api.Data.Common
{
    public interface IEntity
    {
        Guid Id { get; }
    }
}
