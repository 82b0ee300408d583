using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        Guid Id { get; }
    }
}
