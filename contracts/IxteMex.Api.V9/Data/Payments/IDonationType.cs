using System;

namespace IxteMex.Api.Data.Payments
{
    public interface IDonationType
    {
        Guid Id { get; }
    }
}
