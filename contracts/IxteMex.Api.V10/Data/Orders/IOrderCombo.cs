using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo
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
