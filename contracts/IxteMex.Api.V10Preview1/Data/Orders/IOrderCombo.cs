using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo : IOrderComboStub
    {
        Guid SourceActionId { get; }
        Guid ProgramId { get; }
        string Name { get; }
        int Amount { get; }
        decimal Price { get; }
        Guid GuestId { get; }
        Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; }
        IProductSize Size { get; }
    }
}
