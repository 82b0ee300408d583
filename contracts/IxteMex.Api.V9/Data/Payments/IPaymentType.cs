using System;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType
    {
        Guid Id { get; }
    }
}
