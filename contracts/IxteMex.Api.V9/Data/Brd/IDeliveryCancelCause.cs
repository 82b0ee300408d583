using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IDeliveryCancelCause
    {
        Guid Id { get; }
    }
}
