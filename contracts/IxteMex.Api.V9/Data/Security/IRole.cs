using System;

namespace IxteMex.Api.Data.Security
{
    public interface IRole
    {
        Guid Id { get; }
    }
}
