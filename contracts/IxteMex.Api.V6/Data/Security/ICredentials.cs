using System;

namespace IxteMex.Api.Data.Security
{
    /// <summary>
    /// Credentials handed out on authentication and passed back with each guarded operation.
    /// </summary>
    public interface ICredentials
    {
        Guid Id { get; }
    }
}
