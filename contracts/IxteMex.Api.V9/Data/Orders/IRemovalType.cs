using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType
    {
        Guid Id { get; }
    }
}
