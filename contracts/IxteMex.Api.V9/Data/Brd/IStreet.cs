using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IStreet
    {
        Guid Id { get; }
    }
}
