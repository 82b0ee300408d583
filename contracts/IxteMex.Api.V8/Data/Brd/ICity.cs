using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface ICity : IEntity
    {
        Boolean IsActive { get; }
        String Name { get; }
    }
}
