using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo : IEntity, IOrderComboStub
    {
        string Name { get; set; }
        Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }

        Guid SourceActionId { get; }
        Guid ProgramId { get; }
        int Amount { get; }
        decimal Price { get; }
        Guid GuestId { get; }
        IProductSize Size { get; }
    }
}
