using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IPriceCategory
    {
        Guid Id { get; }
    }
}
