using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IRegion
    {
        Guid Id { get; }
    }
}
