using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Data.Payments
{
    public interface IDonationType : IEntity
    {
        string Name { get; }
        OrderServiceTypes OrderServiceTypes { get; }
        IReadOnlyList<IPaymentType> PaymentTypes { get; }
    }
}
