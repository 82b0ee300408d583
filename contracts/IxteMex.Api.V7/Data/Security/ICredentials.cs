using System;

namespace IxteMex.Api.Data.Security
{
    public interface ICredentials
    {
        Guid Id { get; }
    }
}
