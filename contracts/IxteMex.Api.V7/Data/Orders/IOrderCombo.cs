using System;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo : IOrderComboStub
    {
        Int32 Amount { get; }
        Guid GuestId { get; }
        String Name { get; }
        System.Collections.Generic.Dictionary<Guid, Guid> OrderRootItemsByGroups { get; }
        Decimal Price { get; }
        Guid ProgramId { get; }
        Guid SourceActionId { get; }
    }
}
