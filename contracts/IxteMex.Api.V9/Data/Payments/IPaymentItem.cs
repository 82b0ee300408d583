using System;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentItem
    {
        Guid Id { get; }
    }
}
