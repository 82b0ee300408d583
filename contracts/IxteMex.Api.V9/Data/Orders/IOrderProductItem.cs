using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderProductItem
    {
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IProduct Product { get; }
        Guid Id { get; }
    }
}
