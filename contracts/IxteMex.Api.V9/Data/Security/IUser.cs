using System;

namespace IxteMex.Api.Data.Security
{
    public interface IUser
    {
        Guid Id { get; }
    }
}
