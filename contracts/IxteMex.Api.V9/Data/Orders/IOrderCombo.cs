using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo
    {
        Guid Id { get; }
        int Amount { get; }
    }
}
