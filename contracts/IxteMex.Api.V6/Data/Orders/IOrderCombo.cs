using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IOrderCombo of plug-in API V6 (implemented by OrderCombo).
    /// </summary>
    public interface IOrderCombo : IEntity
    {
        Guid SourceActionId { get; }
        Guid ProgramId { get; }
        string Name { get; }
        int Amount { get; }
        decimal Price { get; }
        Guid GuestId { get; }
        Dictionary<Guid, Guid> OrderRootItemsByGroups { get; }
    }
}
