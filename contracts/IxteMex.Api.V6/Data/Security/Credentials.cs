using System;

namespace IxteMex.Api.Data.Security
{
    /// <summary>
    /// Credentials sent to a plug-in: only the id of the session they stand for.
    /// </summary>
    [Serializable]
    public sealed class Credentials : ICredentials
    {
        public Credentials(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
    }
}
