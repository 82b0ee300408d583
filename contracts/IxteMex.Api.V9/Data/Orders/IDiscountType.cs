using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountType
    {
        Guid? Id { get; }
        string Name { get; }
    }
}
