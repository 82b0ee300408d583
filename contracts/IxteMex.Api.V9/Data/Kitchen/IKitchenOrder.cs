using System;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrder
    {
        Guid Id { get; }
    }
}
