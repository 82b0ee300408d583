using System;

namespace IxteMex.Api.Common
{
    /// <summary>
    /// Credentials AuthenticationService gives a plug-in: only the id of the session they stand for.
    /// </summary>
    [Serializable]
    internal sealed class Credentials : ICredentials
    {
        public Credentials(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}
