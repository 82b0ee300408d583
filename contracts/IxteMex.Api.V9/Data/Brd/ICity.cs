using System;

namespace IxteMex.Api.Data.Brd
{
    public interface ICity
    {
        Guid Id { get; }
    }
}
