using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo : IEntity, IOrderComboStub
    {
        int Amount { get; }
        Guid SourceActionId { get; }
        Guid ProgramId { get; }
        string Name { get; }
        decimal Price { get; }
        Guid GuestId { get; }
        Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; }
        IProductSize Size { get; }
    }
}
