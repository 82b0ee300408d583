using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderCombo of plug-in API V5 (implemented by OrderCombo).
    /// </summary>
    public interface IOrderCombo : IEntity, IOrderComboStub
    {
        Guid SourceActionId { get; }
        string Name { get; }
        int Amount { get; }
        decimal Price { get; }
        Guid GuestId { get; }
        Dictionary<Guid, Guid> OrderRootItemsByGroups { get; }
    }
}
