using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IUser : IEntity
    {
        Guid? Id { get; }
        void MustNotBeNull(string value0);
    }
}
