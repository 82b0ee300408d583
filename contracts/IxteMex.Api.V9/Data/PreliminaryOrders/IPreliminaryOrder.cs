using System;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrder
    {
        Guid Id { get; }
    }
}
