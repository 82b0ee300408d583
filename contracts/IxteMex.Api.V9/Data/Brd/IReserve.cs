using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IReserve
    {
        Guid Id { get; }
    }
}
