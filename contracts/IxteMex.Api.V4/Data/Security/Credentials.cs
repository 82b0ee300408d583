using System;

namespace IxteMex.Api.V4.Data.Security
{
    [Serializable]
    public sealed class Credentials : ICredentials
    {

    }
}
