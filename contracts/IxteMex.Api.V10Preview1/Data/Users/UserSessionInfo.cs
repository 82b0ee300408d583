using System;

namespace IxteMex.Api.Data.Users
{
    [Serializable]
    public class UserSessionInfo
    {
    }
}
