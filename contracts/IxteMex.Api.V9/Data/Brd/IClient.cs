using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IClient
    {
        Guid Id { get; }
    }
}
