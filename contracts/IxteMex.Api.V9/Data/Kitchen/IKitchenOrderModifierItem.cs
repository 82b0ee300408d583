using System;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderModifierItem
    {
        Guid Id { get; }
    }
}
