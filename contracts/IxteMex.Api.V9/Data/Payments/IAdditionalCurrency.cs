using System;

namespace IxteMex.Api.Data.Payments
{
    public interface IAdditionalCurrency
    {
        Guid Id { get; }
        string IsoName { get; }
    }
}
